/*
 * Flat model of a CLS_ClinicalSigns record for one case and patient. It has a list for its
 * ClinicalSignDetailsModel children. Both constructors create that list empty, and the details are
 * added afterwards by the caller.
 */
using System;
using System.Collections.Generic;

namespace JalneLia.DTO
{
    public class ClinicalSignsModel
    {
        public long Id { get; set; }
        public int CaseId { get; set; }
        public long PatientId { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? CreatedBy { get; set; }
        public Guid? UpdatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        /// <summary>
        /// Not set by the entity constructor, so it stays 0 unless the caller assigns it.
        /// </summary>
        public int VersionId { get; set; }
        public List<ClinicalSignDetailsModel> ClinicalSignDetailsList { get; set; }

        public ClinicalSignsModel()
        {
            // Starting with an empty list rather than null lets callers add details without a null
            // check.
            ClinicalSignDetailsList = new List<ClinicalSignDetailsModel>();
        }

        public ClinicalSignsModel(CLS_ClinicalSigns cls)
        {
            Id = cls.CLS_ID;
            CaseId = cls.CAS_ID;
            PatientId = cls.PAT_ID;
            CreatedOn = cls.CLS_CreatedOn;
            CreatedBy = cls.CLS_CreatedBy;
            UpdatedOn = cls.CLS_UpdatedOn;
            UpdatedBy = cls.CLS_UpdatedBy;
            // Children are not loaded from the entity; this list stays empty until the caller
            // fills it.
            ClinicalSignDetailsList = new List<ClinicalSignDetailsModel>();
        }
    }
}
