using System;
using System.Configuration;
using System.Data.SQLite;
using System.IO;

namespace JalneLia.Tests
{
    /// <summary>
    /// Does the host's part once per run: a fresh database file made from the shipped script, in
    /// the folder that |DataDirectory| names.
    /// </summary>
    public static class TestHost
    {
        private static readonly object Gate = new object();
        private static bool _ready;

        public static string BaseDirectory => AppDomain.CurrentDomain.BaseDirectory;

        public static void Init()
        {
            lock (Gate)
            {
                if (_ready) return;
                AppDomain.CurrentDomain.SetData("DataDirectory", BaseDirectory);
                string db = Path.Combine(BaseDirectory, "talvolix.db");
                if (File.Exists(db)) File.Delete(db);
                using (var connection = new SQLiteConnection("Data Source=" + db))
                {
                    connection.Open();
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = File.ReadAllText(Path.Combine(BaseDirectory, "TalvolixPatientDB.sql"));
                        command.ExecuteNonQuery();
                    }
                }
                _ready = true;
            }
        }
    }
}
