/*
 * Describes one appointment status by a text label and an integer value. The constructor starts
 * the appointment set empty, so it is never null on a new instance.
 */
using System.Collections.Generic;

namespace JalneLia
{
    public class AST_Appointment_Status
    {
        public AST_Appointment_Status()
        {
            this.APT_Appointments = new HashSet<APT_Appointments>();
        }
    
        public int AST_ID { get; set; }
        public string AST_StatusText { get; set; }
        public int AST_StatusValue { get; set; }
    
        public virtual ICollection<APT_Appointments> APT_Appointments { get; set; }
    }
}
