using System;

namespace JalneLia.DTO
{
    /// <summary>
    /// Class containing anamnesis foot model.
    /// </summary>
    public class AnamnesisFootModel
    {
        /// <summary>
        /// Leaves every property at its default, so strings and nullable values start as null.
        /// </summary>
        public AnamnesisFootModel()
        {
        }

        /// <summary>
        /// Id is the foot model's own AFM_ID and AnmId the anamnesis it belongs to.
        /// </summary>
        public AnamnesisFootModel(AFM_AnamnesisFootModel afm)
        {
            Id = afm.AFM_ID;
            AnmId = afm.ANM_ID;
            Type = afm.AFM_Type;
            // The Intuitim fields are copied as raw strings, with no parsing or checking here.
            IntuitimToken = afm.AFM_IntuitimToken;
            IntuitimComputed = afm.AFM_IntuitimComputed;
            UpdatedOn = afm.AFM_UpdatedOn;
            UpdatedBy = afm.AFM_UpdatedBy;
            // The unique id is copied as is; no value is generated when the entity has none.
            UniqueId = afm.AFM_UniqueId;
            CreatedBy = afm.AFM_CreatedBy;
            CreatedOn = afm.AFM_CreatedOn;
            IntuitimOutput = afm.AFM_IntuitimOutput;
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets the AnmId item identifier.
        /// </summary>
        public long AnmId { get; set; }

        /// <summary>
        /// Gets or sets the Type.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the IntuitimComputed.
        /// </summary>
        public string IntuitimComputed { get; set; }

        /// <summary>
        /// Gets or sets the UpdatedOn date.
        /// </summary>
        public DateTime? UpdatedOn { get; set; }

        /// <summary>
        /// Gets or sets the Updated By user.
        /// </summary>
        public Guid? UpdatedBy { get; set; }

        /// <summary>
        /// Gets or sets the IntuitimToken.
        /// </summary>
        public string IntuitimToken { get; set; }

        /// <summary>
        /// Gets or sets the UniqueId.
        /// </summary>
        public string UniqueId { get; set; }

        /// <summary>
        /// Gets or sets the CreatedBy.
        /// </summary>
        public Guid? CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the CreatedOn date.
        /// </summary>
        public DateTime? CreatedOn { get; set; }

        /// <summary>
        /// Gets or sets the IntuitimOutput.
        /// </summary>
        public string IntuitimOutput { get; set; }
    }
}
