/*
 * Copies one PRD_Prosthetic_Details row, a single value line of a prosthetic record, into a flat
 * model. It keeps the sign unique id, value unique id and value text as strings with the audit
 * fields.
 */
using System;

namespace JalneLia.DTO
{
    public class ProstheticDetailsModel
    {
        public long Id { get; set; }
        public string SignUniqueId { get; set; }
        public string SignValueUniqueId { get; set; }
        /// <summary>
        /// Kept as the stored string; nothing here converts it.
        /// </summary>
        public string ProstheticValue { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Guid? UpdatedBy { get; set; }

        /// <summary>
        /// Leaves Id at 0 and every other member null.
        /// </summary>
        public ProstheticDetailsModel()
        {

        }

        public ProstheticDetailsModel(PRD_Prosthetic_Details prostheticDetails)
        {
            Id = prostheticDetails.PRD_ID;
            SignUniqueId = prostheticDetails.SIG_UniqueID;
            SignValueUniqueId = prostheticDetails.SVA_UniqueID;
            ProstheticValue = prostheticDetails.PRD_Value;
            CreatedOn = prostheticDetails.PRD_CreatedOn;
            CreatedBy = prostheticDetails.PRD_CreatedBy;
            UpdatedOn = prostheticDetails.PRD_UpdatedOn;
            UpdatedBy = prostheticDetails.PRD_UpdatedBy;
        }
    }
}
