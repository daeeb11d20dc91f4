/*
 * Links one anamnesis to one treatment by ANM_ID and TRE_ID and their navigation objects, with
 * nullable creation and update stamps.
 */
using System;

namespace JalneLia
{
    public class ATR_Anamnesis_Treatment
    {
        public long ATR_ID { get; set; }
        public long ANM_ID { get; set; }
        public long TRE_ID { get; set; }
        /// <summary>
        /// Optional, and held as an int, unlike the long keys beside it.
        /// </summary>
        public Nullable<int> ATR_ParentEventID { get; set; }
        public Nullable<System.DateTime> ATR_CreatedOn { get; set; }
        public Nullable<System.Guid> ATR_CreatedBy { get; set; }
        public Nullable<System.DateTime> ATR_UpdatedOn { get; set; }
        public Nullable<System.Guid> ATR_UpdatedBy { get; set; }
    
        public virtual ANM_Anamnesis ANM_Anamnesis { get; set; }
        public virtual TRE_Treatment TRE_Treatment { get; set; }
    }
}
