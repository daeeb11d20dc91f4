using System;

namespace JalneLia.DTO
{
    /// <summary>
    /// Class containing anamnesis detail model.
    /// </summary>
    public class AnamnesisDetailsModel
    {
        public AnamnesisDetailsModel()
        {
        }

        /// <summary>
        /// Copies the entity's columns one to one; ValueId and Type are not set here and keep their
        /// defaults (null and 0).
        /// </summary>
        public AnamnesisDetailsModel(AND_Anamnesis_Details anmDetails)
        {
            Id = anmDetails.AND_ID;
            AnmId = anmDetails.ANM_ID;
            SignUniqueId = anmDetails.SIG_UniqueID;
            SemUniqueId = anmDetails.SEM_UniqueID;
            SignValueUniqueId = anmDetails.SVA_UniqueID;
            Value = anmDetails.AND_Value;
            CreatedOn = anmDetails.AND_CreatedOn;
            CreatedBy = anmDetails.AND_CreatedBy;
            UpdatedOn = anmDetails.AND_UpdatedOn;
            UpdatedBy = anmDetails.AND_UpdatedBy;
        }

        /// <summary>
        /// Gets or sets the anamnesis detail identifier.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets the anamnesis identifier.
        /// </summary>
        public long AnmId { get; set; }

        /// <summary>
        /// Gets or sets the semantic field unique identifier.
        /// </summary>
        public string SemUniqueId { get; set; }

        /// <summary>
        /// Gets or sets the sign unique identifier.
        /// </summary>
        public string SignUniqueId { get; set; }

        /// <summary>
        /// Gets or sets the sign value unique identifier.
        /// </summary>
        public string SignValueUniqueId { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the value identifier.
        /// </summary>
        public long? ValueId { get; set; }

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
        /// Stays 0 unless a caller sets it; 0 matches none of the values of EnumerationUtils.Type.
        /// </summary>
        public int Type { get; set; }
    }
}
