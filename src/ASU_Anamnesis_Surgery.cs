/*
 * Links one anamnesis to one surgery by ANM_ID and SUR_ID and their navigation objects, with
 * nullable creation and update stamps.
 */
using System;

namespace JalneLia
{
    public class ASU_Anamnesis_Surgery
    {
        public long ASU_ID { get; set; }
        public long ANM_ID { get; set; }
        public long SUR_ID { get; set; }
        /// <summary>
        /// Optional, and held as an int, unlike the long keys beside it.
        /// </summary>
        public Nullable<int> ASU_ParentEventID { get; set; }
        public Nullable<System.DateTime> ASU_CreatedOn { get; set; }
        public Nullable<System.Guid> ASU_CreatedBy { get; set; }
        public Nullable<System.DateTime> ASU_UpdatedOn { get; set; }
        public Nullable<System.Guid> ASU_UpdatedBy { get; set; }
    
        public virtual ANM_Anamnesis ANM_Anamnesis { get; set; }
        public virtual SUR_Surgery SUR_Surgery { get; set; }
    }
}
