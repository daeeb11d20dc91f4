/*
 * Copies one ASP_Anamnesis_Sprain row into an object that links an anamnesis (ANM_ID) to a sprain
 * entry (SPR_ID), along with its audit fields. The constructor never sets Sprain, so it stays null
 * until a caller attaches it.
 */
using System;

namespace JalneLia.DTO
{
    /// <summary>
    /// Class containing anamnesis sprain model.
    /// </summary>
    public class AnamnesisSprainModel
    {
        public AnamnesisSprainModel()
        {
        }

        public AnamnesisSprainModel(ASP_Anamnesis_Sprain sprain)
        {
            Id = sprain.ASP_ID;
            AnamnesisId = sprain.ANM_ID;
            SprainId = sprain.SPR_ID;
            CreatedOn = sprain.ASP_CreatedOn;
            CreatedBy = sprain.ASP_CreatedBy;
            UpdatedBy = sprain.ASP_UpdatedBy;
            UpdatedOn = sprain.ASP_UpdatedOn;
        }

        public long Id { get; set; }
        public long AnamnesisId { get; set; }
        public long SprainId { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Guid? UpdatedBy { get; set; }
        /// <summary>
        /// The detail object for SprainId; it is not filled from the row.
        /// </summary>
        public SprainModel Sprain { get; set; }
    }
}
