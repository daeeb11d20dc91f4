/*
 * Entity for one detail row under a SUR_Surgery, storing a string SUD_Value against a SIG_UniqueID
 * and SVA_UniqueID pair, with created and updated stamps.
 */
namespace JalneLia
{
    using System;
    
    public partial class SUD_Surgery_Details
    {
        public long SUD_ID { get; set; }
        /// <summary>
        /// Nullable parent key, so SUR_Surgery is null for a detail row with no parent.
        /// </summary>
        public Nullable<long> SUR_ID { get; set; }
        public string SIG_UniqueID { get; set; }
        public string SVA_UniqueID { get; set; }
        public string SUD_Value { get; set; }
        public Nullable<System.DateTime> SUD_CreatedOn { get; set; }
        public Nullable<System.Guid> SUD_CreatedBy { get; set; }
        public Nullable<System.DateTime> SUD_UpdatedOn { get; set; }
        public Nullable<System.Guid> SUD_UpdatedBy { get; set; }
    
        public virtual SUR_Surgery SUR_Surgery { get; set; }
    }
}
