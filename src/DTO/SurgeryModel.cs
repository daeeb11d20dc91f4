/*
 * Flat model of a SUR_Surgery row that may link to a sprain event, a fracture event, both or
 * neither, with a slot for its detail lines. The details are not loaded by the entity constructor.
 */
using System;
using System.Collections.Generic;

namespace JalneLia.DTO
{
    public class SurgeryModel
    {
        public long Id { get; set; }
        public string SignUniqueId { get; set; }
        /// <summary>
        /// Both links are nullable event ids copied straight from the row.
        /// </summary>
        public long? SprainId { get; set; }
        public long? FractureId { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Guid? UpdatedBy { get; set; }
        /// <summary>
        /// Null after either constructor until the caller assigns it.
        /// </summary>
        public List<SurgeryDetailsModel> SurgeryDetails { get; set; }

        public SurgeryModel()
        {

        }

        public SurgeryModel(SUR_Surgery surgery)
        {
            Id = surgery.SUR_ID;
            SignUniqueId = surgery.SIG_UniqueID;
            SprainId = surgery.SUR_SprainEventID;
            FractureId = surgery.SUR_FractureEventID;
            CreatedBy = surgery.SUR_CreatedBy;
            CreatedOn = surgery.SUR_CreatedOn;
            UpdatedBy = surgery.SUR_UpdatedBy;
            UpdatedOn = surgery.SUR_UpdatedOn;
        }
    }
}
