/*
 * Entity for one TRE_Treatment row with TRD_Treatment_Details children and ATR_Anamnesis_Treatment
 * link rows, both started as empty HashSets, plus an optional AFM_AnamnesisFootModel reference.
 */
namespace JalneLia
{
    using System;
    using System.Collections.Generic;
    
    public partial class TRE_Treatment
    {
        public TRE_Treatment()
        {
            this.ATR_Anamnesis_Treatment = new HashSet<ATR_Anamnesis_Treatment>();
            this.TRD_Treatment_Details = new HashSet<TRD_Treatment_Details>();
        }
    
        public long TRE_ID { get; set; }
        public string SIG_UniqueID { get; set; }
        /// <summary>
        /// The sprain and fracture event ids (nullable longs) and TRE_EventID (nullable int) have
        /// no navigation properties, so related rows must be queried by id.
        /// </summary>
        public Nullable<long> TRE_SprainEventID { get; set; }
        public Nullable<long> TRE_FractureEventID { get; set; }
        public Nullable<System.DateTime> TRE_CreatedOn { get; set; }
        public Nullable<System.Guid> TRE_CreatedBy { get; set; }
        public Nullable<System.DateTime> TRE_UpdatedOn { get; set; }
        public Nullable<System.Guid> TRE_UpdatedBy { get; set; }
        public Nullable<long> AFM_ID { get; set; }
        public Nullable<int> TRE_EventID { get; set; }
    
        public virtual ICollection<ATR_Anamnesis_Treatment> ATR_Anamnesis_Treatment { get; set; }
        public virtual ICollection<TRD_Treatment_Details> TRD_Treatment_Details { get; set; }
        /// <summary>
        /// A single reference that stays null until it is loaded or set; the constructor does not
        /// create it.
        /// </summary>
        public virtual AFM_AnamnesisFootModel AFM_AnamnesisFootModel { get; set; }
    }
}
