/*
 * Copies one AFR_Anamnesis_Fracture row into an object that links an anamnesis (ANM_ID) to a
 * fracture entry (FRA_ID), along with its audit fields. The constructor never sets Fracture, so it
 * stays null until a caller attaches the fracture details.
 */
using System;

namespace JalneLia.DTO
{
    public class AnamnesisFractureModel
    {
        public AnamnesisFractureModel()
        {
        }

        public AnamnesisFractureModel(AFR_Anamnesis_Fracture fracture)
        {
            Id = fracture.AFR_ID;
            AnamnesisId = fracture.ANM_ID;
            FractureId = fracture.FRA_ID;
            CreatedOn = fracture.AFR_CreatedOn;
            CreatedBy = fracture.AFR_CreatedBy;
            UpdatedBy = fracture.AFR_UpdatedBy;
            UpdatedOn = fracture.AFR_UpdatedOn;
        }

        public long Id { get; set; }
        public long AnamnesisId { get; set; }
        public long FractureId { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Guid? UpdatedBy { get; set; }
        /// <summary>
        /// The detail object for FractureId; callers fill it separately from the row mapping.
        /// </summary>
        public FractureModel Fracture { get; set; }
    }
}
