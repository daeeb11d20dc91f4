/*
 * Links one consent to one case by COS_ID and CAS_ID, stamped with the non-nullable COC_MovedOn
 * time.
 */
using System;

namespace JalneLia
{
    public class COC_Consent_Case
    {
        public int COC_ID { get; set; }
        public int COS_ID { get; set; }
        public int CAS_ID { get; set; }
        public System.DateTime COC_MovedOn { get; set; }
    
        public virtual COS_Consent COS_Consent { get; set; }
        public virtual CAS_Case CAS_Case { get; set; }
    }
}
