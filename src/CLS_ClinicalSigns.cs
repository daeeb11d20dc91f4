/*
 * Holds one clinical sign record for a case and a patient, versioned by VER_ID. It owns detail
 * values, consultation mappings, organ details and foot models, and the constructor starts all
 * four collections empty. Its shape mirrors ANM_Anamnesis, down to VER_ID and the COM and ORD
 * collections.
 */
using System;
using System.Collections.Generic;
namespace JalneLia
{
    public class CLS_ClinicalSigns
    {
        public CLS_ClinicalSigns()
        {
            this.CLD_ClinicalSign_Details = new HashSet<CLD_ClinicalSign_Details>();
            this.COM_ConsultationMapping = new HashSet<COM_ConsultationMapping>();
            this.ORD_OrganDetails = new HashSet<ORD_OrganDetails>();
            this.CFM_ClinicalSignFootModel = new HashSet<CFM_ClinicalSignFootModel>();
        }

        public long CLS_ID { get; set; }
        /// <summary>
        /// This is the case key, an int to match CAS_Case.CAS_Id, while the record keys here are
        /// long.
        /// </summary>
        public int CAS_ID { get; set; }
        public long PAT_ID { get; set; }
        public Nullable<System.DateTime> CLS_CreatedOn { get; set; }
        public Nullable<System.Guid> CLS_CreatedBy { get; set; }
        public Nullable<System.Guid> CLS_UpdatedBy { get; set; }
        public Nullable<System.DateTime> CLS_UpdatedOn { get; set; }
        /// <summary>
        /// This is a non-nullable int, so an unset version reads as 0.
        /// </summary>
        public int VER_ID { get; set; }
    
        public virtual ICollection<CLD_ClinicalSign_Details> CLD_ClinicalSign_Details { get; set; }
        public virtual ICollection<COM_ConsultationMapping> COM_ConsultationMapping { get; set; }
        public virtual CAS_Case CAS_Case { get; set; }
        public virtual ICollection<ORD_OrganDetails> ORD_OrganDetails { get; set; }
        public virtual ICollection<CFM_ClinicalSignFootModel> CFM_ClinicalSignFootModel { get; set; }
    }
}
