/*
 * Entity class for one FRA_Fracture row, holding a long key, a SIG_UniqueID string, nullable
 * created and updated stamps, and two child collections that Entity Framework fills from related
 * rows.
 */
namespace JalneLia
{
    using System;
    using System.Collections.Generic;
    
    public partial class FRA_Fracture
    {
        public FRA_Fracture()
        {
            // Both collections start as empty HashSets, so code can add children to a new instance
            // without a null check.
            this.FRD_Fracture_Details = new HashSet<FRD_Fracture_Details>();
            this.AFR_Anamnesis_Fracture = new HashSet<AFR_Anamnesis_Fracture>();
        }
    
        public long FRA_ID { get; set; }
        public string SIG_UniqueID { get; set; }
        public Nullable<System.DateTime> FRA_CreatedOn { get; set; }
        public Nullable<System.Guid> FRA_CreatedBy { get; set; }
        public Nullable<System.DateTime> FRA_UpdatedOn { get; set; }
        public Nullable<System.Guid> FRA_UpdatedBy { get; set; }
    
        /// <summary>
        /// Each FRD_Fracture_Details row points back here through its nullable FRA_ID.
        /// </summary>
        public virtual ICollection<FRD_Fracture_Details> FRD_Fracture_Details { get; set; }
        public virtual ICollection<AFR_Anamnesis_Fracture> AFR_Anamnesis_Fracture { get; set; }
    }
}
