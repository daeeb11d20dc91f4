/*
 * Copies one CLD_ClinicalSign_Details row into a flat model. Each detail hangs off a clinical sign
 * record through ClinicalSignId and carries three unique-id strings plus a free text value.
 * ClinicalSignsModel gathers these details in its ClinicalSignDetailsList.
 */
using System;

namespace JalneLia.DTO
{
    public class ClinicalSignDetailsModel
    {
        public long Id { get; set; }
        /// <summary>
        /// Same CLS_ID key that ClinicalSignsModel exposes as Id; this is how a detail is matched
        /// to its parent sign record.
        /// </summary>
        public long ClinicalSignId { get; set; }
        public string SemUniqueId { get; set; }
        public string SignUniqueId { get; set; }
        public string SignValueUniqueId { get; set; }
        /// <summary>
        /// Kept as a string whatever the sign's type; no parsing happens here.
        /// </summary>
        public string Value { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Guid? UpdatedBy { get; set; }

        /// <summary>
        /// Leaves every property at its default: the ids are 0 and the strings and nullable audit
        /// fields are null.
        /// </summary>
        public ClinicalSignDetailsModel()
        {

        }

        public ClinicalSignDetailsModel(CLD_ClinicalSign_Details clsDetails)
        {
            Id = clsDetails.CLD_ID;
            ClinicalSignId = clsDetails.CLS_ID;
            SemUniqueId = clsDetails.SEM_UniqueID;
            SignUniqueId = clsDetails.SIG_UniqueID;
            SignValueUniqueId = clsDetails.SVA_UniqueID;
            Value = clsDetails.CLD_Value;
            CreatedOn = clsDetails.CLD_CreatedOn;
            CreatedBy = clsDetails.CLD_CreatedBy;
            UpdatedOn = clsDetails.CLD_UpdatedOn;
            UpdatedBy = clsDetails.CLD_UpdatedBy;
        }
    }
}
