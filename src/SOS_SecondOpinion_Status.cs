/*
 * Lookup entity for second-opinion statuses, holding an id, display text and a separate int value,
 * with the SOP_Second_Opinion rows that reference it, started as an empty HashSet.
 */
namespace JalneLia
{
    using System.Collections.Generic;
    
    public partial class SOS_SecondOpinion_Status
    {
        public SOS_SecondOpinion_Status()
        {
            this.SOP_Second_Opinion = new HashSet<SOP_Second_Opinion>();
        }
    
        public int SOS_ID { get; set; }
        public string SOS_StatusText { get; set; }
        public int SOS_StatusValue { get; set; }
    
        public virtual ICollection<SOP_Second_Opinion> SOP_Second_Opinion { get; set; }
    }
}
