/*
 * Stores one string value for an anamnesis, addressed by three string identifiers, SEM_UniqueID,
 * SIG_UniqueID and SVA_UniqueID, with nullable creation and update stamps.
 */
using System;

namespace JalneLia
{
    public class AND_Anamnesis_Details
    {
        public long AND_ID { get; set; }
        public long ANM_ID { get; set; }
        public string SEM_UniqueID { get; set; }
        public string SIG_UniqueID { get; set; }
        public string SVA_UniqueID { get; set; }
        /// <summary>
        /// Held as text, so any numeric or date reading is left to the caller.
        /// </summary>
        public string AND_Value { get; set; }
        public Nullable<System.DateTime> AND_CreatedOn { get; set; }
        public Nullable<System.Guid> AND_CreatedBy { get; set; }
        public Nullable<System.DateTime> AND_UpdatedOn { get; set; }
        public Nullable<System.Guid> AND_UpdatedBy { get; set; }
    
        public virtual ANM_Anamnesis ANM_Anamnesis { get; set; }
    }
}
