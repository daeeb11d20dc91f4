/*
 * Flat model of a TRE_Treatment row for a conservative treatment. The row can point to a sprain
 * event, a fracture event, a foot model and a general event, and each of these links is nullable.
 * SprainModel and FractureModel hold lists of these models.
 */
using System;
using System.Collections.Generic;

namespace JalneLia.DTO
{
    public class ConservativeTreatmentModel
    {
        public long Id { get; set; }
        public string SignUniqueId { get; set; }
        /// <summary>
        /// Both come from nullable event-id columns, so either, both or neither may be set.
        /// </summary>
        public long? SprainId { get; set; }
        public long? FractureId { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Guid? UpdatedBy { get; set; }
        /// <summary>
        /// Neither constructor creates this list, so it is null until the caller assigns it.
        /// </summary>
        public List<ConservativeTreatmentDetailsModel> TreatmentDetails { get; set; }

        /// <summary>
        /// Taken from the row's AFM_ID.
        /// </summary>
        public long? FootModelId { get; set; }
        public int? EventID { get; set; }


        /// <summary>
        /// Leaves Id at 0, every link null and TreatmentDetails null.
        /// </summary>
        public ConservativeTreatmentModel()
        {

        }

        public ConservativeTreatmentModel(TRE_Treatment treatments)
        {
            Id = treatments.TRE_ID;
            SignUniqueId = treatments.SIG_UniqueID;
            SprainId = treatments.TRE_SprainEventID;
            FractureId = treatments.TRE_FractureEventID;
            CreatedBy = treatments.TRE_CreatedBy;
            CreatedOn = treatments.TRE_CreatedOn;
            UpdatedBy = treatments.TRE_UpdatedBy;
            UpdatedOn = treatments.TRE_UpdatedOn;
            FootModelId = treatments.AFM_ID;
            EventID = treatments.TRE_EventID;
        }

    }
}
