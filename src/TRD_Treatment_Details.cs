/*
 * Entity for one detail row under a TRE_Treatment, storing a string TRD_Value against a
 * SIG_UniqueID and SVA_UniqueID pair, with stamps and a nullable event id.
 */
namespace JalneLia
{
    using System;
    
    public partial class TRD_Treatment_Details
    {
        public long TRD_ID { get; set; }
        /// <summary>
        /// Non-nullable, unlike the parent keys of the fracture, sprain, surgery and prosthetic
        /// detail rows, so every treatment detail holds a parent id.
        /// </summary>
        public long TRE_ID { get; set; }
        public string SIG_UniqueID { get; set; }
        public string SVA_UniqueID { get; set; }
        public string TRD_Value { get; set; }
        public Nullable<System.DateTime> TRD_CreatedOn { get; set; }
        public Nullable<System.Guid> TRD_CreatedBy { get; set; }
        public Nullable<System.DateTime> TRD_UpdatedOn { get; set; }
        public Nullable<System.Guid> TRD_UpdatedBy { get; set; }
        public Nullable<int> TRD_EventID { get; set; }
    
        public virtual TRE_Treatment TRE_Treatment { get; set; }
    }
}
