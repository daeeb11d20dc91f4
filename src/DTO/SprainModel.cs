/*
 * Flat model of an SPR_Sprain row with slots for detail lines, surgeries and conservative
 * treatments. Only the id, sign unique id and audit columns are copied from the entity, so all
 * three lists stay null until the caller fills them.
 */
using System;
using System.Collections.Generic;

namespace JalneLia.DTO
{
    public class SprainModel
    {
        public long Id { get; set; }
        public string SignUniqueId { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Guid? UpdatedBy { get; set; }
        public List<SprainDetailsModel> SprainDetails { get; set; }
        /// <summary>
        /// SurgeryModel and ConservativeTreatmentModel carry a SprainId that links back to a sprain
        /// event.
        /// </summary>
        public List<SurgeryModel> Surgery { get; set; }
        public List<ConservativeTreatmentModel> ConservativeTreatment { get; set; }

        public SprainModel()
        {

        }

        /// <summary>
        /// Unlike FractureModel, this constructor does not build the details list.
        /// </summary>
        public SprainModel(SPR_Sprain sprain)
        {
            Id = sprain.SPR_ID;
            SignUniqueId = sprain.SIG_UniqueID;
            CreatedOn = sprain.SPR_CreatedOn;
            CreatedBy = sprain.SPR_CreatedBy;
            UpdatedOn = sprain.SPR_UpdatedOn;
            UpdatedBy = sprain.SPR_UpdatedBy;
        }
    }

}
