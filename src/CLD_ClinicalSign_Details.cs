/*
 * Stores one string value for a clinical sign record, addressed by SEM_UniqueID, SIG_UniqueID and
 * SVA_UniqueID. It has the same shape that AND_Anamnesis_Details uses for anamnesis values.
 */
using System;

namespace JalneLia
{
    public class CLD_ClinicalSign_Details
    {
        public long CLD_ID { get; set; }
        public long CLS_ID { get; set; }
        public string SEM_UniqueID { get; set; }
        public string SIG_UniqueID { get; set; }
        public string SVA_UniqueID { get; set; }
        /// <summary>
        /// Held as text only, so parsing it into numbers or dates is left to callers.
        /// </summary>
        public string CLD_Value { get; set; }
        public Nullable<System.DateTime> CLD_CreatedOn { get; set; }
        public Nullable<System.Guid> CLD_CreatedBy { get; set; }
        public Nullable<System.DateTime> CLD_UpdatedOn { get; set; }
        public Nullable<System.Guid> CLD_UpdatedBy { get; set; }
    
        public virtual CLS_ClinicalSigns CLS_ClinicalSigns { get; set; }
    }
}
