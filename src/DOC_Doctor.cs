/*
 * Holds one doctor with first and last names, a non-nullable USR_Id and a flag. It lists the
 * themes, consents, second opinions, appointments and cases tied to the doctor, and the
 * constructor starts all six collections empty so a new doctor can take links at once.
 */
using System;
using System.Collections.Generic;

namespace JalneLia
{
    public class DOC_Doctor
    {
        public DOC_Doctor()
        {
            this.THE_Theme = new HashSet<THE_Theme>();
            this.COS_Consent = new HashSet<COS_Consent>();
            // COS_Consent1 is a separate set from COS_Consent, so adding a consent to one does not
            // place it in the other.
            this.COS_Consent1 = new HashSet<COS_Consent>();
            this.SOP_Second_Opinion = new HashSet<SOP_Second_Opinion>();
            this.APT_Appointments = new HashSet<APT_Appointments>();
            this.CAS_Case = new HashSet<CAS_Case>();
        }
    
        public int DOC_Id { get; set; }
        public string DOC_FirstName { get; set; }
        public string DOC_LastName { get; set; }
        public Nullable<System.DateTime> DOC_UpdatedDate { get; set; }
        public Nullable<System.Guid> DOC_UpdatedBy { get; set; }
        /// <summary>
        /// A plain bool, so it is false unless set.
        /// </summary>
        public bool DOC_NoPreviousConnection { get; set; }
        public System.Guid USR_Id { get; set; }
    
        public virtual ICollection<THE_Theme> THE_Theme { get; set; }
        public virtual ICollection<COS_Consent> COS_Consent { get; set; }
        public virtual ICollection<COS_Consent> COS_Consent1 { get; set; }
        public virtual ICollection<SOP_Second_Opinion> SOP_Second_Opinion { get; set; }
        public virtual ICollection<APT_Appointments> APT_Appointments { get; set; }
        public virtual ICollection<CAS_Case> CAS_Case { get; set; }
    }
}
