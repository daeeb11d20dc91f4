/*
 * Entity for one SUR_Surgery row with SUD_Surgery_Details children and ASU_Anamnesis_Surgery link
 * rows, both started as empty HashSets so a new surgery can take children before saving.
 */
namespace JalneLia
{
    using System;
    using System.Collections.Generic;
    
    public partial class SUR_Surgery
    {
        public SUR_Surgery()
        {
            this.SUD_Surgery_Details = new HashSet<SUD_Surgery_Details>();
            this.ASU_Anamnesis_Surgery = new HashSet<ASU_Anamnesis_Surgery>();
        }
    
        public long SUR_ID { get; set; }
        public string SIG_UniqueID { get; set; }
        /// <summary>
        /// These two nullable longs have no navigation property here, so nothing loads a related
        /// row from them; callers must query by these ids themselves.
        /// </summary>
        public Nullable<long> SUR_SprainEventID { get; set; }
        public Nullable<long> SUR_FractureEventID { get; set; }
        public Nullable<System.DateTime> SUR_CreatedOn { get; set; }
        public Nullable<System.Guid> SUR_CreatedBy { get; set; }
        public Nullable<System.DateTime> SUR_UpdatedOn { get; set; }
        public Nullable<System.Guid> SUR_UpdatedBy { get; set; }
    
        public virtual ICollection<SUD_Surgery_Details> SUD_Surgery_Details { get; set; }
        public virtual ICollection<ASU_Anamnesis_Surgery> ASU_Anamnesis_Surgery { get; set; }
    }
}
