/*
 * Reads appointments and changes their status, updater and timestamp. Lookups go through the base
 * class's FindBy. The status methods load matching rows into a context the repository creates
 * itself, edit them in place and hand that context back, so nothing is persisted until the caller
 * saves it. GetAppointmentDetailList enriches an in-memory appointment list with doctor, status
 * text and patient data.
 */
using JalneLia.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using JalneLia.Common;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Appointments Repository
    /// </summary>
    public class AppointmentRepository : BaseRepository<APT_Appointments>,IAppointmentRepository
    {
        #region Properties

        /// <summary>
        /// Context created in the constructor; the update methods track their edits here, not in
        /// the context given to the base.
        /// </summary>
        protected TalvolixPatientDBEntities myContext;

        #endregion
        
        #region Constructors

        /// <summary>
        /// Deafult Constructor
        /// </summary>
        /// <param name="context">Unit of work</param>
        public AppointmentRepository(DbContext context) : base(context)
        {
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns one appointment of the patient, or null if there is none; when there are
        /// several, which one comes back is not fixed because no order is applied.
        /// </summary>
        public APT_Appointments GetByPatientId(int id)
        {
            return FindBy(x => x.PAT_ID == id).FirstOrDefault();
        }

        public APT_Appointments GetByAppointmentId(int id)
        {
            return FindBy(x => x.APT_ID == id).FirstOrDefault();
        }

        /// <summary>
        /// Cancels Appointment
        /// </summary>
        /// <param name="id">Appointment Id</param>
        /// <returns></returns>
        public DbContext CancelAppointment(int id, Guid usrId)
        {
            // Writes status 2 together with the user and the current UTC time. No matching id
            // leaves the context unchanged, and the caller must save the returned context to keep
            // the edit.
            myContext.APT_Appointments.Where(p => p.APT_ID == id).ToList().ForEach(x => { x.APT_Status = 2; x.APT_Updated_By = usrId;x.APT_UpdatedOn = DateTime.UtcNow; });
            return myContext;
        }

        public DbContext ConfirmAppointment(int id, Guid usrId)
        {
            myContext.APT_Appointments.Where(p => p.APT_ID == id).ToList().ForEach(x => { x.APT_Status = 1; x.APT_Updated_By = usrId; x.APT_UpdatedOn = DateTime.UtcNow; });
            return myContext;
        }

        public DbContext CompleteAppointment(int id, Guid usrId)
        {
            myContext.APT_Appointments.Where(p => p.APT_ID == id).ToList().ForEach(x => { x.APT_Status = 3; x.APT_Updated_By = usrId; x.APT_UpdatedOn = DateTime.UtcNow; });
            return myContext;
        }

        public DbContext RescheduleAppointment(int id, Guid usrId, int status, DateTime appointmentDate)
        {
            // Unlike the fixed-status methods, the caller supplies both the new status and the new
            // date.
            myContext.APT_Appointments.Where(p => p.APT_ID == id).ToList().ForEach(x => { x.APT_Status = status; x.APT_Updated_By = usrId; x.APT_UpdatedOn = DateTime.UtcNow; x.APT_Date = appointmentDate; });
            return myContext;
        }

        public IEnumerable<object> GetAppointmentDetailList(List<APT_Appointments> appointments)
        {
            // Because the source is a List, the joins run in memory and each of the doctor, status
            // and patient sets is read in full. Inner joins drop any appointment lacking a match,
            // and the anonymous results reach callers only as object.
            return (from appointment in appointments
                    join doctor in myContext.DOC_Doctor on appointment.DOC_ID equals doctor.DOC_Id
                    join status in myContext.AST_Appointment_Status on appointment.APT_Status equals status.AST_ID
                    join patient in myContext.PAT_Patient on appointment.PAT_ID equals patient.PAT_Id
                    select new
                    {
                        appointment.APT_ID,
                        appointment.APT_TOKEN,
                        appointment.INS_ID,
                        appointment.DOC_ID,
                        appointment.PAT_ID,
                        appointment.APT_Updated_By,
                        appointment.APT_Date,
                        appointment.APT_UpdatedOn,
                        appointment.APT_Status,
                        appointment.APT_CancelReason,
                        appointment.APT_Duration,
                        appointment.APT_Notes,
                        Doc_UserId = doctor.USR_Id,
                        APT_Status_Text = status.AST_StatusText,
                        patient.USR_ID
                    }
                    ).ToList();
        }

        #endregion
    }
}
