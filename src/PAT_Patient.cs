/*
 * Entity for a PAT_Patient row: identity, address and contact strings, a required update stamp,
 * and GEN_Id and CNT_Id keys next to the GEN_Gender and CNT_Country navigation properties. Five
 * child collections hold the patient's global-health attributes, scores, medical details, consents
 * and appointments. The constructor sets each collection to an empty HashSet, so a new patient can
 * collect children before it is saved. Navigation properties are virtual so Entity Framework can
 * lazy-load them through proxies.
 */
namespace JalneLia
{
    using System;
    using System.Collections.Generic;
    
    public partial class PAT_Patient
    {
        public PAT_Patient()
        {
            this.PGA_PatientGlobalHealthAttribute = new HashSet<PGA_PatientGlobalHealthAttribute>();
            this.PSA_PatientScoreAttribute = new HashSet<PSA_PatientScoreAttribute>();
            this.PMD_PatientMedicalDetails = new HashSet<PMD_PatientMedicalDetails>();
            this.COS_Consent = new HashSet<COS_Consent>();
            this.APT_Appointments = new HashSet<APT_Appointments>();
        }
    
        public int PAT_Id { get; set; }
        public string PAT_FirstName { get; set; }
        public string PAT_LastName { get; set; }
        public string PAT_BirthName { get; set; }
        public Nullable<System.DateTime> PAT_DateOfBirth { get; set; }
        public string PAT_SocialSecurity { get; set; }
        public string PAT_Address1 { get; set; }
        public string PAT_Address2 { get; set; }
        public string PAT_Address3 { get; set; }
        /// <summary>
        /// Held as a nullable int, so leading zeros are lost: a code typed as 01234 is stored and
        /// read back as 1234.
        /// </summary>
        public Nullable<int> PAT_ZipCode { get; set; }
        public string PAT_City { get; set; }
        public string PAT_Country { get; set; }
        public string PAT_Telephone { get; set; }
        public string PAT_Email { get; set; }
        public string PAT_Occupation { get; set; }
        /// <summary>
        /// Non-nullable, so every patient carries an update date and updater Guid; left unset they
        /// keep their type defaults rather than null.
        /// </summary>
        public System.DateTime PAT_UpdatedDate { get; set; }
        public System.Guid PAT_UpdatedBy { get; set; }
        /// <summary>
        /// Non-nullable ints, so a patient always holds a gender id and a country id; its links to
        /// those rows cannot be left empty.
        /// </summary>
        public int GEN_Id { get; set; }
        public int CNT_Id { get; set; }
        public int PAT_ShareId { get; set; }
        public System.Guid USR_ID { get; set; }
        public bool PAT_SignedUp { get; set; }
        public Nullable<System.Guid> PAT_CreatedBy { get; set; }
    
        public virtual CNT_Country CNT_Country { get; set; }
        public virtual GEN_Gender GEN_Gender { get; set; }
        public virtual ICollection<PGA_PatientGlobalHealthAttribute> PGA_PatientGlobalHealthAttribute { get; set; }
        public virtual ICollection<PSA_PatientScoreAttribute> PSA_PatientScoreAttribute { get; set; }
        public virtual ICollection<PMD_PatientMedicalDetails> PMD_PatientMedicalDetails { get; set; }
        public virtual ICollection<COS_Consent> COS_Consent { get; set; }
        public virtual ICollection<APT_Appointments> APT_Appointments { get; set; }
    }
}
