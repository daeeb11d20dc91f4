/*
 * Acts as the central case record, to which organ links, consent links, therapeutic entities,
 * clinical signs, medical details, consultations and second opinions are attached. Each shown
 * child type carries a case key back to it, and that key is nullable only on CON_Consultation. The
 * constructor fills all seven collections with empty HashSets, so children can be added to a new
 * case at once. PAT_Id is required, while STS_Id, ORG_Id, INS_Id and DOC_Id are nullable and may
 * be left unset.
 */
using System;
using System.Collections.Generic;

namespace JalneLia
{
    public class CAS_Case
    {
        public CAS_Case()
        {
            // These are reference-based sets, because the shown child classes do not override
            // Equals. Two distinct objects with the same IDs are both kept.
            this.CAO_CaseOrgan = new HashSet<CAO_CaseOrgan>();
            this.COC_Consent_Case = new HashSet<COC_Consent_Case>();
            this.CET_CaseTherapeuticEntity = new HashSet<CET_CaseTherapeuticEntity>();
            this.CLS_ClinicalSigns = new HashSet<CLS_ClinicalSigns>();
            this.CMD_CasePatientMedicalDetails = new HashSet<CMD_CasePatientMedicalDetails>();
            this.CON_Consultation = new HashSet<CON_Consultation>();
            this.SOP_Second_Opinion = new HashSet<SOP_Second_Opinion>();
        }
    
        public int CAS_Id { get; set; }
        public string CAS_Title { get; set; }
        public string CAS_Description { get; set; }
        public Nullable<System.DateTime> CAS_UpdatedDate { get; set; }
        public Nullable<System.Guid> CAS_UpdatedBy { get; set; }
        public Nullable<int> ORG_Id { get; set; }
        public int PAT_Id { get; set; }
        public Nullable<int> STS_Id { get; set; }
        public string CAS_IntuitimToken { get; set; }
        public string CAS_IntuitimComputed { get; set; }
        public Nullable<int> INS_Id { get; set; }
        public Nullable<int> DOC_Id { get; set; }
    
        public virtual ICollection<CAO_CaseOrgan> CAO_CaseOrgan { get; set; }
        /// <summary>
        /// Pairs with the nullable DOC_Id, so this may be null for a case with no doctor.
        /// </summary>
        public virtual DOC_Doctor DOC_Doctor { get; set; }
        public virtual STS_Status STS_Status { get; set; }
        public virtual ICollection<COC_Consent_Case> COC_Consent_Case { get; set; }
        public virtual ICollection<CET_CaseTherapeuticEntity> CET_CaseTherapeuticEntity { get; set; }
        public virtual ICollection<CLS_ClinicalSigns> CLS_ClinicalSigns { get; set; }
        public virtual ICollection<CMD_CasePatientMedicalDetails> CMD_CasePatientMedicalDetails { get; set; }
        public virtual ICollection<CON_Consultation> CON_Consultation { get; set; }
        public virtual ICollection<SOP_Second_Opinion> SOP_Second_Opinion { get; set; }
    }
}
