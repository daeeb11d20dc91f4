namespace JalneLia.DTO
{
    /// <summary>
    /// Class containing anamnesis blob details model.
    /// </summary>
    public class AnamnesisBlobDetails
    {
        public AnamnesisBlobDetails()
        {
        }

        /// <summary>
        /// Copies the entity's columns one to one; a null blob type stays null.
        /// </summary>
        public AnamnesisBlobDetails(ANB_Anamnesis_BlobDetails blobDetails)
        {
            Id = blobDetails.ANB_ID;
            AnmId = blobDetails.ANM_ID;
            SignUniqueId = blobDetails.SIG_UniqueID;
            BlobType = blobDetails.ANB_BlobType;
            BlobPath = blobDetails.ANB_BlobPath;
        }

        /// <summary>
        /// Gets or sets the blob details identifier.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets the anamnesis identifier.
        /// </summary>
        public long AnmId { get; set; }

        /// <summary>
        /// Gets or sets the sign unique identifier.
        /// </summary>
        public string SignUniqueId { get; set; }

        /// <summary>
        /// Gets or sets the blob type.
        /// </summary>
        public int? BlobType { get; set; }

        /// <summary>
        /// Gets or sets the blob path.
        /// </summary>
        public string BlobPath { get; set; }
    }
}
