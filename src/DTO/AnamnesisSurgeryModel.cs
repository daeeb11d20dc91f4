using System;

namespace JalneLia.DTO
{
    /// <summary>
    /// Class containing anamnesis surgery model.
    /// </summary>
    public class AnamnesisSurgeryModel
    {
        public AnamnesisSurgeryModel()
        {
        }

        /// <summary>
        /// Copies the entity's columns; Surgery stays null until a caller fills it.
        /// </summary>
        public AnamnesisSurgeryModel(ASU_Anamnesis_Surgery anamnesisSurgery)
        {
            Id = anamnesisSurgery.ASU_ID;
            AnmId = anamnesisSurgery.ANM_ID;
            SurgeryId = anamnesisSurgery.SUR_ID;
            // A null parent event id stays null.
            ParentEventId = anamnesisSurgery.ASU_ParentEventID;
            CreatedOn = anamnesisSurgery.ASU_CreatedOn;
            CreatedBy = anamnesisSurgery.ASU_CreatedBy;
            UpdatedOn = anamnesisSurgery.ASU_UpdatedOn;
            UpdatedBy = anamnesisSurgery.ASU_UpdatedBy;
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
        /// Gets or sets the SurgeryId item identifier.
        /// </summary>
        public long SurgeryId { get; set; }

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
        /// Details of the surgery
        /// </summary>
        public SurgeryModel Surgery { get; set; }
    }
}
