/*
 * Copies one AST_Appointment_Status row into a label and value pair, with Label taken from the
 * status text and Value from the numeric status value.
 */
namespace JalneLia.DTO
{
    public class AppointmentStatusModel
    {
        public AppointmentStatusModel() { }

        public AppointmentStatusModel(AST_Appointment_Status c)
        {
            AppointmentStatusId = c.AST_ID;
            Label = c.AST_StatusText;
            Value = c.AST_StatusValue;
        }

        public int AppointmentStatusId { get; set; }
        public string Label { get; set; }
        public int Value { get; set; }
    }
}
