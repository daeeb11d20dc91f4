/*
 * Holds one appointment that joins a doctor, a patient and a status, with an optional anamnesis
 * through the nullable ANM_ID. The appointment date, update time and updater are non-nullable, so
 * an instance built without setting them still carries default values such as DateTime.MinValue.
 */
using System;

namespace JalneLia
{
    public class APT_Appointments
    {
        public int APT_ID { get; set; }
        public string APT_TOKEN { get; set; }
        public int INS_ID { get; set; }
        public int DOC_ID { get; set; }
        public int PAT_ID { get; set; }
        public System.Guid APT_Updated_By { get; set; }
        public System.DateTime APT_Date { get; set; }
        public System.DateTime APT_UpdatedOn { get; set; }
        public int APT_Status { get; set; }
        public string APT_CancelReason { get; set; }
        /// <summary>
        /// Null when no duration is given.
        /// </summary>
        public Nullable<int> APT_Duration { get; set; }
        public string APT_Notes { get; set; }
        public string APT_TimeDifference { get; set; }
        public Nullable<long> ANM_ID { get; set; }
    
        public virtual ANM_Anamnesis ANM_Anamnesis { get; set; }
        public virtual AST_Appointment_Status AST_Appointment_Status { get; set; }
        public virtual DOC_Doctor DOC_Doctor { get; set; }
        public virtual PAT_Patient PAT_Patient { get; set; }
    }
}
