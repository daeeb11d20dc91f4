namespace JalneLia.DTO
{
    /// <summary>
    /// Request body that carries a list of user ids (Guids) to the back office.
    /// </summary>
    public class UserModelGuidList<T>
    {
        public UserModelGuidList(T ids)
        {
            Ids = ids;
        }

        public T Ids { get; set; }
    }
}
