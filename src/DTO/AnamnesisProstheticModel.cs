/*
 * Copies one APR_Anamnesis_Prosthetic row into an object that links an anamnesis (ANM_ID) to a
 * prosthetic entry (PRO_ID), along with its audit fields. The constructor never sets Prosthetic,
 * so it stays null until a caller attaches the prosthetic details.
 */
using System;

namespace JalneLia.DTO
{
    public class AnamnesisProstheticModel
    {
        public AnamnesisProstheticModel()
        {
        }

        public AnamnesisProstheticModel(APR_Anamnesis_Prosthetic anamnesisProsthetic)
        {
            Id = anamnesisProsthetic.APR_ID;
            AnamnesisId = anamnesisProsthetic.ANM_ID;
            ProstheticId = anamnesisProsthetic.PRO_ID;
            CreatedOn = anamnesisProsthetic.APR_CreatedOn;
            CreatedBy = anamnesisProsthetic.APR_CreatedBy;
            UpdatedBy = anamnesisProsthetic.APR_UpdatedBy;
            UpdatedOn = anamnesisProsthetic.APR_UpdatedOn;
        }

        public long Id { get; set; }
        public long AnamnesisId { get; set; }
        public long ProstheticId { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Guid? UpdatedBy { get; set; }
        /// <summary>
        /// The detail object for ProstheticId; callers fill it separately, and null means it was
        /// not loaded.
        /// </summary>
        public ProstheticModel Prosthetic { get; set; }
    }
}
