using System;
using System.Collections.Generic;

namespace JalneLia
{
    /// <summary>
    /// Records one therapeutic entity proposed for a case, keyed by CAS_Id and THE_Id, with an
    /// optional accepted flag and date. Chosen treatment methods hang off it through
    /// CTM_ChosenTreatmentMethod, which starts empty.
    /// </summary>
    public class CET_CaseTherapeuticEntity
    {
        public CET_CaseTherapeuticEntity()
        {
            this.CTM_ChosenTreatmentMethod = new HashSet<CTM_ChosenTreatmentMethod>();
        }

        public int CET_Id { get; set; }
        public int CAS_Id { get; set; }
        public int THE_Id { get; set; }
        /// <summary>
        /// Three states: null means no answer is recorded, false means not accepted and true means
        /// accepted.
        /// </summary>
        public Nullable<bool> CET_Accepted { get; set; }
        public Nullable<System.DateTime> CET_Date { get; set; }
        public Nullable<System.Guid> UpdatedBy { get; set; }
        public Nullable<System.DateTime> UpdateDate { get; set; }
    
        public virtual ICollection<CTM_ChosenTreatmentMethod> CTM_ChosenTreatmentMethod { get; set; }
        public virtual CAS_Case CAS_Case { get; set; }
    }
}
