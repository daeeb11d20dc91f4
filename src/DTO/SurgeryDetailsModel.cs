/*
 * Copies one SUD_Surgery_Details row into a flat model holding the sign unique id, the value text
 * and its unique id, with the audit fields.
 */
using System;

namespace JalneLia.DTO
{
    public class SurgeryDetailsModel
    {
        public long Id { get; set; }
        public string SignUniqueId { get; set; }
        public string SurgeryValue { get; set; }
        /// <summary>
        /// Filled from the row's SVA_UniqueID, which the sprain, fracture and prosthetic detail
        /// models name SignValueUniqueId.
        /// </summary>
        public string SurgeryValueUniqueId { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Guid? UpdatedBy { get; set; }

        /// <summary>
        /// Leaves Id at 0 and every other member null.
        /// </summary>
        public SurgeryDetailsModel()
        {

        }

        public SurgeryDetailsModel(SUD_Surgery_Details details)
        {
            Id = details.SUD_ID;
            SignUniqueId = details.SIG_UniqueID;
            SurgeryValue = details.SUD_Value;
            SurgeryValueUniqueId = details.SVA_UniqueID;
            CreatedBy = details.SUD_CreatedBy;
            CreatedOn = details.SUD_CreatedOn;
            UpdatedBy = details.SUD_UpdatedBy;
            UpdatedOn = details.SUD_UpdatedOn;
        }
    }
}
