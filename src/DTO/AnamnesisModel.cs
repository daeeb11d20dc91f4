using System;
using System.Collections.Generic;

namespace JalneLia.DTO
{
    /// <summary>
    /// Class containing anamnesis model.
    /// </summary>
    public class AnamnesisModel
    {
        /// <summary>
        /// Starts every child list empty rather than null, so callers can add to them straight
        /// away.
        /// </summary>
        public AnamnesisModel()
        {
            AnamnesisDetails = new List<AnamnesisDetailsModel>();
            AnamnesisSurgery = new List<AnamnesisSurgeryModel>();
            AnamnesisTreatment = new List<AnamnesisTreatmentModel>();
            AnamnesisProsthetics = new List<AnamnesisProstheticModel>();
            AnamnesisFracture = new List<AnamnesisFractureModel>();
            AnamnesisSprain = new List<AnamnesisSprainModel>();
        }

        /// <summary>
        /// Copies only the header columns, and every child list starts empty. The child rows have
        /// to be added by the caller.
        /// </summary>
        public AnamnesisModel(ANM_Anamnesis anm)
        {
            // caseId, VersionId and UpdatedByName are not filled from the entity and keep their
            // defaults.
            Id = anm.ANM_ID;
            PatientId = anm.PAT_ID;
            CreatedOn = anm.ANM_CreatedOn;
            CreatedBy = anm.ANM_CreatedBy;
            UpdatedOn = anm.ANM_UpdatedOn;
            UpdatedBy = anm.ANM_UpdatedBy;
            AnamnesisDetails = new List<AnamnesisDetailsModel>();
            AnamnesisSurgery = new List<AnamnesisSurgeryModel>();
            AnamnesisTreatment = new List<AnamnesisTreatmentModel>();
            AnamnesisProsthetics = new List<AnamnesisProstheticModel>();
            AnamnesisFracture = new List<AnamnesisFractureModel>();
            AnamnesisSprain = new List<AnamnesisSprainModel>();
        }

        /// <summary>
        /// Gets or sets the anamnesis identifier.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets the patientId identifier.
        /// </summary>
        public long? PatientId { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        public DateTime? CreatedOn { get; set; }

        /// <summary>
        /// Gets or sets the creator.
        /// </summary>
        public Guid? CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the update date.
        /// </summary>
        public DateTime? UpdatedOn { get; set; }

        /// <summary>
        /// Gets or sets the updater.
        /// </summary>
        public Guid? UpdatedBy { get; set; }

        /// <summary>
        /// Gets or sets the updated by name.
        /// </summary>
        public string UpdatedByName { get; set; }

        /// <summary>
        /// Gets or sets the caseId identifier.
        /// </summary>
        public int? caseId { get; set; }

        /// <summary>
        /// Gets or sets the anamnesis details.
        /// </summary>
        public List<AnamnesisDetailsModel> AnamnesisDetails { get; set; }

        /// <summary>
        /// Gets or sets the versionId identifier.
        /// </summary>
        public int VersionId { get; set; }

        /// <summary>
        /// Gets or sets the surgery treatments.
        /// </summary>
        public List<AnamnesisSurgeryModel> AnamnesisSurgery { get; set; }

        /// <summary>
        /// Gets or sets the treatments.
        /// </summary>
        public List<AnamnesisTreatmentModel> AnamnesisTreatment { get; set; }

        /// <summary>
        /// Gets or sets the prosthetics.
        /// </summary>
        public List<AnamnesisProstheticModel> AnamnesisProsthetics { get; set; }

        /// <summary>
        /// Gets or sets the fractures.
        /// </summary>
        public List<AnamnesisFractureModel> AnamnesisFracture { get; set; }

        /// <summary>
        /// Gets or sets the sprains.
        /// </summary>
        public List<AnamnesisSprainModel> AnamnesisSprain { get; set; }
    }
}
