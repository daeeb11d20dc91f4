namespace JalneLia.Utils
{
    public class AppGlobals
    {
        public AppGlobals()
        {
        }

        // For singleton
        public static AppGlobals Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        /// <summary>
        /// The logger is named after the runtime type of obj.
        /// </summary>
        public log4net.ILog getLogger(object obj)
        {
            return log4net.LogManager.GetLogger(obj.GetType());
        }

        private class Nested
        {
            // Explicit static constructor to tell C# compiler not to mark type as BeforeFieldInit
            static Nested()
            { }

            internal static readonly AppGlobals instance = new AppGlobals();
        }
    }
}
