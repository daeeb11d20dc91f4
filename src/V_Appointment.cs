/*
 * Holds one appointment row: its id, token, institution, doctor and patient ids, date, numeric
 * status with a status text, cancel reason, optional duration, and who last updated it and when.
 */
using System;

namespace JalneLia
{
    public class V_Appointment
    {
        public int APT_ID { get; set; }
        public string APT_TOKEN { get; set; }
        public int INS_ID { get; set; }
        public int DOC_ID { get; set; }
        public int PAT_ID { get; set; }
        public Guid APT_Updated_By { get; set; }
        public DateTime APT_Date { get; set; }
        public DateTime APT_UpdatedOn { get; set; }
        public int APT_Status { get; set; }
        public string APT_CancelReason { get; set; }
        public int? APT_Duration { get; set; }
        public string Appointment_Status { get; set; }
    }
}
