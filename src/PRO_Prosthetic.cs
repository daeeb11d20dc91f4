/*
 * Entity for one PRO_Prosthetic row, holding a long key, a SIG_UniqueID string, nullable created
 * and updated stamps, and two child collections of detail rows and APR_Anamnesis_Prosthetic link
 * rows.
 */
namespace JalneLia
{
    using System;
    using System.Collections.Generic;
    
    public partial class PRO_Prosthetic
    {
        public PRO_Prosthetic()
        {
            // Both collections start as empty HashSets, so details and links can be added to a new
            // instance before it is saved.
            this.PRD_Prosthetic_Details = new HashSet<PRD_Prosthetic_Details>();
            this.APR_Anamnesis_Prosthetic = new HashSet<APR_Anamnesis_Prosthetic>();
        }
    
        public long PRO_ID { get; set; }
        public string SIG_UniqueID { get; set; }
        public Nullable<System.DateTime> PRO_CreatedOn { get; set; }
        public Nullable<System.Guid> PRO_CreatedBy { get; set; }
        public Nullable<System.DateTime> PRO_UpdatedOn { get; set; }
        public Nullable<System.Guid> PRO_UpdatedBy { get; set; }
    
        /// <summary>
        /// Each PRD_Prosthetic_Details row points back here through its nullable PRO_ID.
        /// </summary>
        public virtual ICollection<PRD_Prosthetic_Details> PRD_Prosthetic_Details { get; set; }
        public virtual ICollection<APR_Anamnesis_Prosthetic> APR_Anamnesis_Prosthetic { get; set; }
    }
}
