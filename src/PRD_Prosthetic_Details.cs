/*
 * Entity for one detail row under a PRO_Prosthetic, storing a string PRD_Value against a
 * SIG_UniqueID and SVA_UniqueID pair, with created and updated stamps.
 */
namespace JalneLia
{
    using System;
    
    public partial class PRD_Prosthetic_Details
    {
        public long PRD_ID { get; set; }
        /// <summary>
        /// Nullable parent key, so PRO_Prosthetic is null for a detail row with no parent.
        /// </summary>
        public Nullable<long> PRO_ID { get; set; }
        public string SIG_UniqueID { get; set; }
        public string SVA_UniqueID { get; set; }
        public string PRD_Value { get; set; }
        public Nullable<System.DateTime> PRD_CreatedOn { get; set; }
        public Nullable<System.Guid> PRD_CreatedBy { get; set; }
        public Nullable<System.DateTime> PRD_UpdatedOn { get; set; }
        public Nullable<System.Guid> PRD_UpdatedBy { get; set; }
    
        public virtual PRO_Prosthetic PRO_Prosthetic { get; set; }
    }
}
