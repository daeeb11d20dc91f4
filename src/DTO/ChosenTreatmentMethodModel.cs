/*
 * Copies a CTM_ChosenTreatmentMethod row into a flat model. The model links one therapeutic
 * treatment to a case-therapeutic-entity row.
 */
using System;

namespace JalneLia.DTO
{
    public class ChosenTreatmentMethodModel
    {
        public ChosenTreatmentMethodModel() { }

        public ChosenTreatmentMethodModel(CTM_ChosenTreatmentMethod treat)
        {
            Id = treat.CTM_Id;
            // This holds the row's CET_Id, which is the same key that CaseTherapeuticEntityModel
            // exposes as Id, not its TherapeuticEntityId.
            TherapeuticEntityId = treat.CET_Id;
            TherapeuticTreatmentId = treat.THT_Id;
            UpdatedDate = treat.CTM_UpdatedDate;
            UpdatedBy = treat.CTM_UpdatedBy;
        }

        public int Id { get; set; }
        public int TherapeuticEntityId { get; set; }
        public int TherapeuticTreatmentId {get; set;}
        public Nullable<System.DateTime> UpdatedDate { get; set; }
        public Nullable<System.Guid> UpdatedBy { get; set; }
    }
}
