/*
 * Appointment repository with two id lookups, four status changes that each return a DbContext,
 * and a detail projection typed as dynamic.
 */
using JalneLia.Common;
using System;
using System.Collections.Generic;
using System.Data.Entity;

namespace JalneLia.Repositories.Interfaces
{
    public interface IAppointmentRepository : IBaseRepository<APT_Appointments>
    {
        APT_Appointments GetByPatientId(int id);

        APT_Appointments GetByAppointmentId(int id);

        DbContext CancelAppointment(int id, Guid usrId);

        DbContext ConfirmAppointment(int id, Guid usrId);

        DbContext CompleteAppointment(int id, Guid usrId);

        /// <summary>
        /// Unlike the other three status changes, this one takes the new status and the appointment
        /// date as well as the acting user's Guid.
        /// </summary>
        DbContext RescheduleAppointment(int id, Guid usrId, int status, DateTime appointmentDate);

        IEnumerable<dynamic> GetAppointmentDetailList(List<APT_Appointments> appointments);
    }
}
