using System.Collections.Generic;

namespace JalneLia
{
    /// <summary>
    /// Describes one consent status by a label and an integer value, and lists the consents that
    /// use it in a set that starts empty.
    /// </summary>
    public class CST_ConsentStatus
    {
        public CST_ConsentStatus()
        {
            this.COS_Consent = new HashSet<COS_Consent>();
        }

        public int CST_ID { get; set; }
        public string CST_Status_Label { get; set; }
        public int CST_Status_Value { get; set; }
    
        public virtual ICollection<COS_Consent> COS_Consent { get; set; }
    }
}
