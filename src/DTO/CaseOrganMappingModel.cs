namespace JalneLia.DTO
{
    /// <summary>
    /// Class containing case organ mapping model.
    /// </summary>
    public class CaseOrganMappingModel
    {
        public CaseOrganMappingModel() { }

        /// <summary>
        /// A null organ id or distance becomes 0, so 0 cannot be told apart from a missing value.
        /// </summary>
        public CaseOrganMappingModel(CAO_CaseOrgan c)
        {
            Id = c.CAO_Id;
            CaseId = c.CAS_Id;
            OrganId = c.ORG_Id ?? 0;
            Code = c.CAO_Code;
            Distance = c.CAO_Distance ?? 0;
        }

        /// <summary>
        /// Gets or sets the mapping identifier.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the caseId identifier.
        /// </summary>
        public int CaseId { get; set; }

        /// <summary>
        /// Gets or sets the organ identifier.
        /// </summary>
        public int OrganId { get; set; }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the distance.
        /// </summary>
        public int Distance { get; set; }
    }
}
