/*
 * Holds one consent with a patient, two doctor keys, a status, and an optional document path,
 * rejection reason and description. The case links hang off COC_Consent_Case, which starts empty.
 * Every foreign key here is nullable, so any of them may be left unset.
 */
using System;
using System.Collections.Generic;

namespace JalneLia
{
    public class COS_Consent
    {
        public COS_Consent()
        {
            this.COC_Consent_Case = new HashSet<COC_Consent_Case>();
        }

        public int COS_ID { get; set; }
        public Nullable<int> PAT_ID { get; set; }
        public Nullable<int> SOURCE_DOC_ID { get; set; }
        public Nullable<int> DES_DOC_ID { get; set; }
        public Nullable<System.DateTime> CON_CreatedOn { get; set; }
        public Nullable<System.Guid> CON_CreatedBy { get; set; }
        public Nullable<int> CST_ID { get; set; }
        public Nullable<System.DateTime> COS_StatusChangedOn { get; set; }
        public Nullable<System.Guid> COS_UpdatedBy { get; set; }
        public string COS_Document_Path { get; set; }
        public string COS_Rejected_Reason { get; set; }
        /// <summary>
        /// A three-state flag that can be null, false or true.
        /// </summary>
        public Nullable<bool> COS_Movement_Status { get; set; }
        public string COS_Description { get; set; }
        public Nullable<int> INS_ID { get; set; }
        public Nullable<System.DateTime> COS_UpdatedOn { get; set; }
    
        public virtual ICollection<COC_Consent_Case> COC_Consent_Case { get; set; }
        public virtual CST_ConsentStatus CST_ConsentStatus { get; set; }
        /// <summary>
        /// Two navigation properties of the same DOC_Doctor type, each a separate reference, so
        /// they may point to one doctor or to two different doctors.
        /// </summary>
        public virtual DOC_Doctor DOC_Doctor { get; set; }
        public virtual DOC_Doctor DOC_Doctor1 { get; set; }
        public virtual PAT_Patient PAT_Patient { get; set; }
    }
}
