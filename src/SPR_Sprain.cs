/*
 * Entity for one SPR_Sprain row, holding a long key, a SIG_UniqueID string and nullable created
 * and updated stamps, with a collection of SPD_Sprain_Details children.
 */
namespace JalneLia
{
    using System;
    using System.Collections.Generic;
    
    public partial class SPR_Sprain
    {
        public SPR_Sprain()
        {
            this.SPD_Sprain_Details = new HashSet<SPD_Sprain_Details>();
        }
    
        public long SPR_ID { get; set; }
        public string SIG_UniqueID { get; set; }
        public Nullable<System.DateTime> SPR_CreatedOn { get; set; }
        public Nullable<System.Guid> SPR_CreatedBy { get; set; }
        public Nullable<System.DateTime> SPR_UpdatedOn { get; set; }
        public Nullable<System.Guid> SPR_UpdatedBy { get; set; }
    
        public virtual ICollection<SPD_Sprain_Details> SPD_Sprain_Details { get; set; }
        /// <summary>
        /// A single reference rather than a collection; the constructor leaves it null until it is
        /// loaded or set.
        /// </summary>
        public virtual ASP_Anamnesis_Sprain ASP_Anamnesis_Sprain { get; set; }
    }
}
