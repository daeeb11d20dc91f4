namespace JalneLia.Enumerations
{
    /// <summary>
    /// The appointment workflow of AppointmentServices, numbered as EnumerationUtils.AppointmentStatus
    /// and the AST_Appointment_Status rows: a Pending appointment waits for confirmation (New, 1),
    /// and confirming makes it New in this workflow (Confirmed, 2).
    /// </summary>
    public static class Appointment
    {
        public enum Status
        {
            Pending = EnumerationUtils.AppointmentStatus.New,
            New = EnumerationUtils.AppointmentStatus.Confirmed,
            Cancel = EnumerationUtils.AppointmentStatus.Cancelled,
            Complete = EnumerationUtils.AppointmentStatus.Completed
        }
    }
}
