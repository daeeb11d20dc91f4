namespace JalneLia.DTO
{
    /// <summary>
    /// Request body that carries a list of integer ids to the back office.
    /// </summary>
    public class IntegerListModel<T>
    {
        public IntegerListModel(T ids)
        {
            Ids = ids;
        }

        public T Ids { get; set; }
    }
}
