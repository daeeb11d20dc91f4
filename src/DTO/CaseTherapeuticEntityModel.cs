/*
 * Turns a CET_CaseTherapeuticEntity row into a flat model. The row's Id, case, therapeutic entity,
 * acceptance flag, date and audit fields are copied one to one, and the list of selected treatment
 * ids is left for the caller to fill.
 */
using System;
using System.Collections.Generic;

namespace JalneLia.DTO
{
    public class CaseTherapeuticEntityModel
    {
        public CaseTherapeuticEntityModel() { }

        public CaseTherapeuticEntityModel(CET_CaseTherapeuticEntity entity)
        {
            Id = entity.CET_Id;
            CaseId = entity.CAS_Id;
            TherapeuticEntityId = entity.THE_Id;
            // A null CET_Accepted becomes false, so Accepted is never null.
            Accepted = entity.CET_Accepted ?? false;
            Date = entity.CET_Date;
            UpdatedBy = entity.UpdatedBy;
            UpdatedDate = entity.UpdateDate;
            // The list starts empty on this path; it is not loaded from the entity. The
            // parameterless constructor leaves it null, so callers using that constructor must
            // create the list before adding ids.
            SelectedTreatments = new List<int>();
        }

        public int Id { get; set; }
        public int CaseId { get; set; }
        public int TherapeuticEntityId { get; set; }
        public bool Accepted { get; set; }
        public Nullable<System.DateTime> Date { get; set; }
        public Nullable<System.Guid> UpdatedBy { get; set; }
        public Nullable<System.DateTime> UpdatedDate { get; set; }

        public List<int> SelectedTreatments { get; set; }
    }
}
