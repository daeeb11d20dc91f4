/*
 * Copies one TRD_Treatment_Details row, a single value line of a conservative treatment, into a
 * flat model. The value text and its unique id are kept as strings alongside audit fields and an
 * optional event id.
 */
using System;

namespace JalneLia.DTO
{
    public class ConservativeTreatmentDetailsModel
    {
        public long Id { get; set; }
        public string SignUniqueId { get; set; }
        public string TreatmentValue { get; set; }
        /// <summary>
        /// Filled from the row's SVA_UniqueID column, which the other detail models store as
        /// SignValueUniqueId.
        /// </summary>
        public string TreatmentValueUniqueId { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Guid? UpdatedBy { get; set; }
        /// <summary>
        /// Nullable; a row without TRD_EventID keeps null here.
        /// </summary>
        public int? EventID { get; set; }

        /// <summary>
        /// Leaves Id at 0 and all strings and nullable fields null.
        /// </summary>
        public ConservativeTreatmentDetailsModel()
        {

        }

        public ConservativeTreatmentDetailsModel(TRD_Treatment_Details details)
        {
            Id = details.TRD_ID;
            SignUniqueId = details.SIG_UniqueID;
            TreatmentValue = details.TRD_Value;
            TreatmentValueUniqueId = details.SVA_UniqueID;
            CreatedBy = details.TRD_CreatedBy;
            CreatedOn = details.TRD_CreatedOn;
            UpdatedBy = details.TRD_UpdatedBy;
            UpdatedOn = details.TRD_UpdatedOn;
            EventID = details.TRD_EventID;
        }

    }
}
