/*
 * Maps one APT_Appointments row into a flat appointment object. StatusName, AppointmentNotes,
 * PatientName, DoctorName and InstitutionName are not part of the row mapping and stay null until
 * a caller fills them, for example from name lookups.
 */
using System;

namespace JalneLia.DTO
{
    public class AppointmentModel
    {
        public AppointmentModel() { }

        public AppointmentModel(APT_Appointments c)
        {
            Id = c.APT_ID;
            Token = c.APT_TOKEN;
            InstitutionId = c.INS_ID;
            DoctorId = c.DOC_ID;
            PatientId = c.PAT_ID;
            UpdatedBy = c.APT_Updated_By;
            AppointmentDate = c.APT_Date;
            UpdatedOn = c.APT_UpdatedOn;
            Status = c.APT_Status;
            CancelReason = c.APT_CancelReason;
            Duration = c.APT_Duration;
            TimeDifference = c.APT_TimeDifference;
            AnamnesisID = c.ANM_ID;
        }

        public int Id { get; set; }
        public string Token { get; set; }
        public int InstitutionId { get; set; }
        public int DoctorId { get; set; }
        public int PatientId { get; set; }
        public Guid UpdatedBy { get; set; }
        public DateTime AppointmentDate { get; set; }
        public DateTime UpdatedOn { get; set; }
        /// <summary>
        /// Raw APT_Status number, copied without validation; the readable StatusName is set
        /// elsewhere.
        /// </summary>
        public int Status { get; set; }
        public string StatusName { get; set; }
        public string CancelReason { get; set; }
        public int? Duration { get; set; }
        public string AppointmentNotes { get; set; }
        public string PatientName { get; set; }
        public string DoctorName { get; set; }
        public string InstitutionName { get; set; }
        /// <summary>
        /// A string copied as stored from APT_TimeDifference; nothing here computes it from
        /// AppointmentDate.
        /// </summary>
        public string TimeDifference { get; set; }
        /// <summary>
        /// Nullable, so an appointment can exist with no anamnesis linked to it.
        /// </summary>
        public long? AnamnesisID { get; set; }
    }
}
