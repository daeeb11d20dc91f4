using System;

namespace JalneLia.DTO
{
    /// <summary>
    /// Class containing anamnesis treatment model.
    /// </summary>
    public class AnamnesisTreatmentModel
    {
        public AnamnesisTreatmentModel()
        {
        }

        /// <summary>
        /// Copies the entity's columns; ConservativeTreatment stays null until a caller fills it.
        /// </summary>
        public AnamnesisTreatmentModel(ATR_Anamnesis_Treatment anamnesisTreatment)
        {
            Id = anamnesisTreatment.ATR_ID;
            AnmId = anamnesisTreatment.ANM_ID;
            TreatmentId = anamnesisTreatment.TRE_ID;
            // A null parent event id stays null.
            ParentEventId = anamnesisTreatment.ATR_ParentEventID;
            CreatedOn = anamnesisTreatment.ATR_CreatedOn;
            CreatedBy = anamnesisTreatment.ATR_CreatedBy;
            UpdatedOn = anamnesisTreatment.ATR_UpdatedOn;
            UpdatedBy = anamnesisTreatment.ATR_UpdatedBy;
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
        /// Gets or sets the TreatmentId item identifier.
        /// </summary>
        public long TreatmentId { get; set; }

        /// <summary>
        /// Gets or sets the parent event identifier.
        /// </summary>
        public int? ParentEventId { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        public DateTime? CreatedOn { get; set; }

        /// <summary>
        /// Gets or sets the creator.
        /// </summary>
        public Guid? CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the UpdatedOn date.
        /// </summary>
        public DateTime? UpdatedOn { get; set; }

        /// <summary>
        /// Gets or sets the Updated By user.
        /// </summary>
        public Guid? UpdatedBy { get; set; }

        /// <summary>
        /// Details of the Conservative Treatment
        /// </summary>
        public ConservativeTreatmentModel ConservativeTreatment { get; set; }
    }
}
