/*
 * Copies one SPD_Sprain_Details row into a flat model. It keeps the sign unique id, value unique
 * id and value text as strings with the audit fields.
 */
using System;

namespace JalneLia.DTO
{
    public class SprainDetailsModel
    {
        public long Id { get; set; }
        public string SignUniqueId { get; set; }
        public string SignValueUniqueId { get; set; }
        /// <summary>
        /// Stored as text; no conversion happens here.
        /// </summary>
        public string SprainValue { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Guid? UpdatedBy { get; set; }

        /// <summary>
        /// Leaves Id at 0 and all strings and nullable fields null.
        /// </summary>
        public SprainDetailsModel()
        {

        }

        public SprainDetailsModel(SPD_Sprain_Details sprain)
        {
            Id = sprain.SPD_ID;
            SignUniqueId = sprain.SIG_UniqueID;
            SignValueUniqueId = sprain.SVA_UniqueID;
            SprainValue = sprain.SPD_Value;
            CreatedOn = sprain.SPD_CreatedOn;
            CreatedBy = sprain.SPD_CreatedBy;
            UpdatedOn = sprain.SPD_UpdatedOn;
            UpdatedBy = sprain.SPD_UpdatedBy;
        }
    }
}
