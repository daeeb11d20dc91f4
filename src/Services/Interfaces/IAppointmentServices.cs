/*
 * Declares the appointment operations: creating, searching, deleting, and moving an appointment
 * through cancel, confirm, complete or reschedule. Each method returns an
 * EnumerationUtils.ResponseCode as its status, and any data it produces comes back through out
 * parameters.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;

namespace JalneLia.Services.Interfaces
{
    internal interface IAppointmentServices
    {
        /// <summary>
        /// Creation hands back two identifiers from the same call, an int appointment id and a long
        /// anamnesis id.
        /// </summary>
        EnumerationUtils.ResponseCode CreateAppointment(AppointmentModel appointment, System.Guid token, out int appointmentId, out long anamnesisId);
        EnumerationUtils.ResponseCode FilterAppointment(SearchModel searchAppointment, System.Guid token, out System.Collections.Generic.List<AppointmentModel> resultAppointments);
        EnumerationUtils.ResponseCode DeleteAppointment(int appointmentId);
        /// <summary>
        /// Unlike DeleteAppointment, which takes only the id, cancelling also records a reason text
        /// and the acting user's id.
        /// </summary>
        EnumerationUtils.ResponseCode CancelAppointment(int appointmentId, string cancelReason, System.Guid userId);
        EnumerationUtils.ResponseCode ConfirmAppointment(int appointmentId, System.Guid userId);
        EnumerationUtils.ResponseCode CompleteAppointment(int appointmentId, System.Guid userId);
        EnumerationUtils.ResponseCode RescheduleAppointment(int appointmentId, AppointmentModel appointmentData);
    }
}
