/*
 * Books, edits, moves through statuses, reschedules, deletes and reads doctor appointments, all
 * through one unit of work held by the instance. Booking first checks that the doctor has no
 * overlapping active appointment. It then creates an anamnesis record and builds a token from the
 * institution's last token of that day. After saving the row it emails the patient a proposal.
 * Every read path fetches matching rows, runs them through the repository's
 * GetAppointmentDetailList, sorts them newest first, and passes them to a private mapper that
 * looks up institution, doctor and patient names in bulk. Status changes each require one or two
 * specific current statuses and return DataNotFound when the row is missing or in another status.
 */
using log4net;
using System;
using System.Text;
using System.Linq;
using Newtonsoft.Json;
using System.Reflection;
using RestSharp;
using System.Configuration;
using System.Security.Claims;
using System.Collections.Generic;
using JalneLia.Utils;
using JalneLia.DTO;
using JalneLia.UnitOfWork;
using Newtonsoft.Json.Serialization;
using JalneLia.Services;
using JalneLia.Services.TalvolixBackOffice;
using JalneLia.Enumerations;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using Newtonsoft.Json.Linq;
using JalneLia.Services.Interfaces;

namespace JalneLia.Services
{
    /// <summary>
    /// All methods of one instance work through the same unit of work and helper services created
    /// with the instance.
    /// </summary>
    public class AppointmentServices : IAppointmentServices
    {
        /// <summary>
        /// Every query and write in this class goes through this one unit of work, and each
        /// changing method calls Commit on it before returning Success.
        /// </summary>
        private UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();
        /// <summary>
        /// These three services are used only by the private mapper to turn ids into display names;
        /// the mail methods create their own instances per call.
        /// </summary>
        private PatientServices _patientServices = new PatientServices();
        private InstitutionServices _institutionServices = new InstitutionServices();
        private UserServices _userServices = new UserServices();

        public AppointmentServices()
        {
        }

        /// <summary>
        /// This method creates appointment
        /// </summary>
        /// <param name="appointment"></param>
        /// <param name="token"></param>
        /// <returns>Success or DataAlreadyExists</returns>
        public EnumerationUtils.ResponseCode CreateAppointment(AppointmentModel appointment, Guid token,out int appointmentId, out long anamnesisId)
        {
            // A new instance is made per call and used only when the slot is free.
            AnamnesisServices anamnesisServices = new AnamnesisServices();
            // anamnesisId and appointmentId both stay 0 when the slot clashes, so a caller can
            // tell that nothing was created.
            anamnesisId = 0;
            try
            {
                var response = EnumerationUtils.ResponseCode.DataNotFound;
                appointmentId = 0;
                var appointmentStartTime = appointment.AppointmentDate;
                // Duration is nullable and the cast needs it to have a value. With a 10:00 start
                // and 30 minutes the end is 10:30.
                var appointmentEndTime = appointment.AppointmentDate.AddMinutes((double)appointment.Duration);
                // Two intervals overlap when each starts before the other ends. A new 10:00–10:30
                // slot clashes with an existing 10:15 slot of 30 minutes, because 10:00 < 10:45
                // and 10:30 > 10:15. It does not clash with one starting at 10:30, since 10:30 >
                // 10:30 is false. Cancelled and completed appointments, and other doctors'
                // appointments, are ignored.
                var appointmentDetail = _unitOfWork.AppointmentRepository.FindBy(e => appointmentStartTime < EntityFunctions.AddMinutes(e.APT_Date, e.APT_Duration) && appointmentEndTime > e.APT_Date && e.APT_Status != (int)Appointment.Status.Cancel && e.APT_Status != (int)Appointment.Status.Complete && e.DOC_ID == appointment.DoctorId).FirstOrDefault();
                if (appointmentDetail != null)
                {
                    // Nothing is written on a clash, and the caller gets DataAlreadyExists.
                    response = EnumerationUtils.ResponseCode.DataAlreadyExists;
                }
                else
                {
                    // The anamnesis is created before the appointment because its id is stored in
                    // ANM_ID.
                    anamnesisId = anamnesisServices.CreateAnamnesis(appointment.PatientId, token, appointment.UpdatedBy);
                    // Only the calendar day is kept, to match TruncateTime in the next query.
                    var appointmentDate = Convert.ToDateTime(appointment.AppointmentDate).Date;

                    // The last appointment of the day is the one with the highest APT_ID at this
                    // institution on that calendar day, whatever its doctor, time or status, not
                    // the latest by time.
                    var lastAppointmentOfDay = _unitOfWork.AppointmentRepository.FindBy(e => e.INS_ID == appointment.InstitutionId && EntityFunctions.TruncateTime(e.APT_Date) == appointmentDate).OrderByDescending(e => e.APT_ID).FirstOrDefault();
                    string appointmentToken;
                    // An empty string is passed as the previous token when this is the
                    // institution's first appointment of the day.
                    if (lastAppointmentOfDay == null)
                        appointmentToken = "";
                    else
                        appointmentToken = lastAppointmentOfDay.APT_TOKEN;
                    // The new token is derived by AppointmentToken from the previous token, the
                    // institution, the caller token and the date.
                    string newToken = AppointmentToken.GenerateToken(appointmentToken, appointment.InstitutionId, token, appointment.AppointmentDate);
                    // The status is stored as the model gives it, and the update time is taken in
                    // UTC.
                    var appointmentRecord = new APT_Appointments
                    {
                        APT_TOKEN = newToken,
                        INS_ID = appointment.InstitutionId,
                        DOC_ID = appointment.DoctorId,
                        PAT_ID = appointment.PatientId,
                        APT_Updated_By = appointment.UpdatedBy,
                        APT_Date = appointment.AppointmentDate,
                        APT_UpdatedOn = DateTime.UtcNow,
                        APT_Status = appointment.Status,
                        APT_Duration = appointment.Duration,
                        APT_Notes = appointment.AppointmentNotes,
                        APT_TimeDifference = appointment.TimeDifference,
                        ANM_ID = anamnesisId
                    };
                    var record = _unitOfWork.AppointmentRepository.Add(appointmentRecord);
                    _unitOfWork.Commit();
                    // APT_ID is read from the added record only after Commit has saved it.
                    appointmentId = record.APT_ID;
                    // The mail is sent after the commit, so an exception from mailing reaches the
                    // caller while the appointment row already exists. With a TimeDifference, the
                    // overload that shifts the displayed time is used.
                    if (appointment.TimeDifference != null)
                        SendAppointmentCreationMail(appointment.PatientId, newToken, appointment.DoctorId, token, appointment.AppointmentDate, appointment.TimeDifference);
                    else
                        SendAppointmentCreationMail(appointment.PatientId, newToken, appointment.DoctorId, token, appointment.AppointmentDate);
                    // Success is reached only after both the save and the mail have returned.
                    response = EnumerationUtils.ResponseCode.Success;
                }
                return response;
                       
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Filter appointment
        /// </summary>
        /// <param name="searchAppointment"></param>
        /// <returns>Filtered appoitnments</returns>
        public EnumerationUtils.ResponseCode FilterAppointment(SearchModel searchAppointment, Guid token, out List<AppointmentModel> appointmentDetailList)
        {
            try
            {
                var dateFrom = Convert.ToDateTime(searchAppointment.FromDate).Date;
                var dateTo = Convert.ToDateTime(searchAppointment.ToDate).Date;
                // A null or zero id or status and a null date each switch that filter off. The date
                // bounds are inclusive and compare full date-times.
                System.Linq.Expressions.Expression<Func<APT_Appointments, bool>> searchConditions = c => (((searchAppointment.PatientId ?? 0) == 0 || (searchAppointment.PatientId > 0 && c.PAT_ID == searchAppointment.PatientId))
                                                        && ((searchAppointment.DoctorId ?? 0) == 0 || (searchAppointment.DoctorId > 0 && c.DOC_ID == searchAppointment.DoctorId))
                                                        &&((searchAppointment.InstitutionId ?? 0) == 0 || (searchAppointment.InstitutionId > 0 && c.INS_ID == searchAppointment.InstitutionId))
                                                        && (searchAppointment.FromDate == null || (searchAppointment.FromDate != null && c.APT_Date >= searchAppointment.FromDate))
                                                        && (searchAppointment.ToDate == null || (searchAppointment.ToDate != null && c.APT_Date <= searchAppointment.ToDate))
                                                        && ((searchAppointment.Status ?? 0) == 0 || (searchAppointment.Status > 0 && c.APT_Status == searchAppointment.Status)));
                // Assigned up front so the out parameter is set; the helper call below replaces
                // it.
                appointmentDetailList = new List<AppointmentModel>();
                // The filter runs in the query. The repository then builds detail rows from the
                // matches, and these are sorted by APT_Date, newest first, in memory.
                var appointmentList = _unitOfWork.AppointmentRepository.FindBy(searchConditions).ToList();
                var fetchSqlData = _unitOfWork.AppointmentRepository.GetAppointmentDetailList(appointmentList).ToList().OrderByDescending(e => e.APT_Date);
                return GetAppointmentDetailList(fetchSqlData, token, out appointmentDetailList);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Delete Appointment
        /// </summary>
        /// <param name="appointmentId"></param>
        /// <returns>Success</returns>
        public EnumerationUtils.ResponseCode DeleteAppointment(int appointmentId)
        {
            try
            {
                // The row is removed whatever its status; no existence check is made here, and
                // Success is returned once Commit returns.
                _unitOfWork.AppointmentRepository.DeleteWhere(e => e.APT_ID == appointmentId);
                _unitOfWork.Commit();
                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Cancel Appointment
        /// </summary>
        /// <param name="appointmentId"></param>
        /// <param name="cancelReason"></param>
        /// <param name="userId"></param>
        /// <returns>Success or DataNotFound</returns>
        public EnumerationUtils.ResponseCode CancelAppointment(int appointmentId, string cancelReason, Guid userId)
        {
            try
            {
                var response = EnumerationUtils.ResponseCode.DataNotFound;
                // Only an appointment in New status can be cancelled. A Pending, completed or
                // already cancelled one yields DataNotFound.
                var appointment = _unitOfWork.AppointmentRepository.FindBy(e => e.APT_ID == appointmentId && e.APT_Status == (int)Appointment.Status.New).FirstOrDefault();
                if (appointment != null)
                {
                    appointment.APT_Updated_By = userId;
                    appointment.APT_UpdatedOn = DateTime.UtcNow;
                    appointment.APT_Status = (int)Appointment.Status.Cancel;
                    // The reason is stored as given, null included.
                    appointment.APT_CancelReason = cancelReason;
                    _unitOfWork.AppointmentRepository.Edit(appointment);
                    _unitOfWork.Commit();
                    response = EnumerationUtils.ResponseCode.Success;
                }
                return response;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Confirm Appointment
        /// </summary>
        /// <param name="appointmentId"></param>
        /// <param name="userId"></param>
        /// <returns>Success or DataNotFound</returns>
        public EnumerationUtils.ResponseCode ConfirmAppointment(int appointmentId, Guid userId)
        {
            try
            {
                var response = EnumerationUtils.ResponseCode.DataNotFound;
                // Confirming moves an appointment from Pending to New; any other status yields
                // DataNotFound.
                var appointment = _unitOfWork.AppointmentRepository.FindBy(e => e.APT_ID == appointmentId && e.APT_Status == (int)Appointment.Status.Pending).FirstOrDefault();
                if (appointment != null)
                {
                    appointment.APT_Updated_By = userId;
                    appointment.APT_UpdatedOn = DateTime.UtcNow;
                    appointment.APT_Status = (int)Appointment.Status.New;
                    _unitOfWork.AppointmentRepository.Edit(appointment);
                    _unitOfWork.Commit();
                    response = EnumerationUtils.ResponseCode.Success;
                }
                return response;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Complete Appointment
        /// </summary>
        /// <param name="appointmentId"></param>
        /// <param name="userId"></param>
        /// <returns>Success or DataNotFound</returns>
        public EnumerationUtils.ResponseCode CompleteAppointment(int appointmentId, Guid userId)
        {
            try
            {
                var response = EnumerationUtils.ResponseCode.DataNotFound;
                // Completing moves an appointment from New to Complete, so a Pending one has to be
                // confirmed first.
                var appointment = _unitOfWork.AppointmentRepository.FindBy(e => e.APT_ID == appointmentId && e.APT_Status == (int)Appointment.Status.New).FirstOrDefault();
                if (appointment != null)
                {
                    appointment.APT_Updated_By = userId;
                    appointment.APT_UpdatedOn = DateTime.UtcNow;
                    appointment.APT_Status = (int)Appointment.Status.Complete;
                    _unitOfWork.AppointmentRepository.Edit(appointment);
                    _unitOfWork.Commit();
                    response = EnumerationUtils.ResponseCode.Success;
                }
                return response;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This method reschedules Appointment
        /// </summary>
        /// <param name="appointmentId"></param>
        /// <param name="appointmentData"></param>
        /// <returns>Success or DataNotFound</returns>
        public EnumerationUtils.ResponseCode RescheduleAppointment(int appointmentId, AppointmentModel appointmentData)
        {
            try
            {
                var response = EnumerationUtils.ResponseCode.DataNotFound;
                // New and Pending appointments can be rescheduled, and either one goes back to
                // Pending. The new slot is written without the doctor-overlap query that
                // CreateAppointment and EditAppointment run.
                var appointment = _unitOfWork.AppointmentRepository.FindBy(e => e.APT_ID == appointmentId && (e.APT_Status == (int)Appointment.Status.New || e.APT_Status == (int)Appointment.Status.Pending)).FirstOrDefault();
                if (appointment != null)
                {
                    appointment.APT_Updated_By = appointmentData.UpdatedBy;
                    appointment.APT_UpdatedOn = DateTime.UtcNow;
                    appointment.APT_Status = (int)Appointment.Status.Pending;
                    appointment.APT_Date = appointmentData.AppointmentDate;
                    // Notes and duration are replaced outright, so a null in the model clears
                    // them. EditAppointment instead keeps the stored value.
                    appointment.APT_Notes = appointmentData.AppointmentNotes;
                    appointment.APT_Duration = appointmentData.Duration;
                    _unitOfWork.AppointmentRepository.Edit(appointment);
                    _unitOfWork.Commit();
                    response = EnumerationUtils.ResponseCode.Success;
                }
                return response;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This method edits Appointment
        /// </summary>
        /// <param name="appointmentId"></param>
        /// <param name="appointmentData"></param>
        /// <returns>Success, DataNotFound or DataAlreadyExists</returns>
        public EnumerationUtils.ResponseCode EditAppointment(int appointmentId, AppointmentModel appointmentData)
        {
            try
            {
                var response = EnumerationUtils.ResponseCode.DataNotFound;
                // An appointment in any status can be edited.
                var appointment = _unitOfWork.AppointmentRepository.FindBy(e => e.APT_ID == appointmentId).FirstOrDefault();
                if (appointment != null)
                {
                    var appointmentStartTime = appointmentData.AppointmentDate;
                    // A missing duration falls back to the stored one. Moving a 45-minute
                    // appointment to 14:00 with no duration given checks 14:00–14:45.
                    var appointmentEndTime = appointmentData.AppointmentDate.AddMinutes((double)(appointmentData.Duration ?? appointment.APT_Duration));
                    // This is the same overlap test as in CreateAppointment, but it excludes this
                    // appointment itself and uses the doctor id from the model.
                    var appointmentDetail = _unitOfWork.AppointmentRepository.FindBy(e => appointmentStartTime < EntityFunctions.AddMinutes(e.APT_Date, e.APT_Duration) && appointmentEndTime > e.APT_Date && e.APT_Status != (int)Appointment.Status.Cancel && e.APT_Status != (int)Appointment.Status.Complete && e.APT_ID != appointmentId && e.DOC_ID == appointmentData.DoctorId).FirstOrDefault();
                    if (appointmentDetail != null)
                    {
                        response = EnumerationUtils.ResponseCode.DataAlreadyExists;
                    }
                    else
                    {
                        appointment.APT_Updated_By = appointmentData.UpdatedBy;
                        appointment.APT_UpdatedOn = DateTime.UtcNow;
                        // The requested status is kept only when both date and duration are
                        // unchanged. Any move, such as from 10:00 to 11:00, or any length change
                        // puts the appointment back to Pending.
                        appointment.APT_Status = (appointment.APT_Date == appointmentData.AppointmentDate && appointment.APT_Duration == (appointmentData.Duration ?? appointment.APT_Duration)) ? appointmentData.Status : (int)Appointment.Status.Pending;
                        // For the fields below, a null in the model keeps the stored value.
                        appointment.APT_CancelReason = appointmentData.CancelReason == null ? appointment.APT_CancelReason : appointmentData.CancelReason;
                        appointment.APT_Duration = appointmentData.Duration == null ? appointment.APT_Duration : appointmentData.Duration;
                        appointment.APT_Notes = appointmentData.AppointmentNotes == null ? appointment.APT_Notes : appointmentData.AppointmentNotes;
                        appointment.APT_Date = appointmentData.AppointmentDate == null ? appointment.APT_Date : appointmentData.AppointmentDate;
                        appointment.APT_TimeDifference = appointmentData.TimeDifference == null ? appointment.APT_TimeDifference : appointmentData.TimeDifference;
                        _unitOfWork.AppointmentRepository.Edit(appointment);
                        _unitOfWork.Commit();
                        response = EnumerationUtils.ResponseCode.Success;
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This method calls sproc to fetch appointment list
        /// </summary>
        /// <param name="appointmentId"></param>
        /// <param name="token"></param>
        /// <returns>Appointment list</returns>
        public EnumerationUtils.ResponseCode GetAppointmentDetails(int appointmentId, Guid token, out AppointmentModel appointmentDetail)
        {
            try
            {
                // Starts as an empty model, which is returned unchanged when no row matches.
                appointmentDetail = new AppointmentModel();
                var appointmentList = _unitOfWork.AppointmentRepository.FindBy(e => e.APT_ID == appointmentId).ToList();
                var fetchSqlData = _unitOfWork.AppointmentRepository.GetAppointmentDetailList(appointmentList).ToList().OrderByDescending(e => e.APT_Date);
                List<AppointmentModel> appointmentDetailList = null;
                // The mapper returns Success for an empty list, so Success here does not guarantee
                // that an appointment was found. Callers get an empty model in that case.
                var response = GetAppointmentDetailList(fetchSqlData, token, out appointmentDetailList);
                if (response == EnumerationUtils.ResponseCode.Success && appointmentDetailList != null && appointmentDetailList.Any())
                {
                    // Only the first mapped row is returned.
                    appointmentDetail = appointmentDetailList.FirstOrDefault();
                }
                return response;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This method calls sproc to fetch appointment list
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="institutionId"></param>
        /// <returns>Appointment list</returns>
        public EnumerationUtils.ResponseCode GetAppointmentDetailsByPatientIdInstitutionId(int patientId, int institutionId, Guid token, out List<AppointmentModel> appointmentDetailList)
        {
            try
            {
                appointmentDetailList = new List<AppointmentModel>();
                // Only rows matching both the patient and the institution are returned, newest
                // first.
                var appointmentList = _unitOfWork.AppointmentRepository.FindBy(c => c.PAT_ID == patientId && c.INS_ID == institutionId).ToList();
                var fetchSqlData = _unitOfWork.AppointmentRepository.GetAppointmentDetailList(appointmentList).ToList().OrderByDescending(e => e.APT_Date);
                return GetAppointmentDetailList(fetchSqlData, token, out appointmentDetailList);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region Private Method
        /// <summary>
        /// Get patient, institution and usernames by userids and institution ids
        /// </summary>
        /// <param name="appointmentList"></param>
        private EnumerationUtils.ResponseCode GetAppointmentDetailList(dynamic appointmentList, Guid token, out List<AppointmentModel> resultAppointments)
        {
            try
            {
                // A null sequence gives DataNotFound. An empty one runs through both loops and
                // returns Success with an empty list.
                var response = EnumerationUtils.ResponseCode.DataNotFound;
                resultAppointments = new List<AppointmentModel>();
                if (appointmentList == null)
                {
                    response = EnumerationUtils.ResponseCode.DataNotFound;
                }
                else
                {
                    // Keyed by doctor id, so each doctor's user id is sent once to the name
                    // lookup. A later row for the same doctor overwrites the earlier entry.
                    Dictionary<int, Guid> doctorUserIds = new Dictionary<int, Guid>();
                    List<int> institutionIds = new List<int>();
                    List<int> patientIds = new List<int>();
                    foreach (var eachAppointment in appointmentList)
                    {
                        // The rows come in as dynamic, so each value is read by property name
                        // through reflection. Every row must expose DOC_ID, Doc_UserId, INS_ID,
                        // PAT_ID and the APT_ fields read below.
                        var doctorId = eachAppointment.GetType().GetProperty("DOC_ID").GetValue(eachAppointment, null);
                        var doctorUserId = eachAppointment.GetType().GetProperty("Doc_UserId").GetValue(eachAppointment, null);
                        doctorUserIds[(int)doctorId] = (Guid)doctorUserId;
                        var institutionId = eachAppointment.GetType().GetProperty("INS_ID").GetValue(eachAppointment, null);
                        // The Contains checks keep institution and patient ids distinct before the
                        // bulk name lookups.
                        if (!institutionIds.Contains((int)institutionId))
                        {
                            institutionIds.Add((int)institutionId);
                        }
                        var patientId = eachAppointment.GetType().GetProperty("PAT_ID").GetValue(eachAppointment, null);
                        if (!patientIds.Contains((int)patientId))
                        {
                            patientIds.Add((int)patientId);
                        }
                    }
                    Dictionary<int, string> institutionNames = new Dictionary<int, string>();
                    // Institution names come back keyed by institution id. If this lookup or the
                    // doctor lookup fails, no rows are mapped, and the method still reports
                    // Success with an empty list.
                    var institutionNamesResponse = _institutionServices.GetInstitutionNameByIds(institutionIds, token, out institutionNames);
                    if (institutionNamesResponse == EnumerationUtils.ResponseCode.Success && institutionNames != null)
                    {
                        // Doctor names are keyed by the doctor's user Guid, which is why the
                        // lookup at the end of the loop uses Doc_UserId rather than DOC_ID.
                        var doctorNames = _userServices.GetDoctorNames(doctorUserIds.Values.ToList(), token);
                        if (doctorNames != null)
                        {
                            var patientNames = _patientServices.GetPatientName(patientIds);
                            // This second pass walks the same sequence again, now that all names
                            // are loaded.
                            foreach (var eachAppointment in appointmentList)
                            {
                                var fetchAppointment = new AppointmentModel();
                                // Assignments from dynamic values are converted at run time, so
                                // each row property must match the type of its model property.
                                fetchAppointment.Id = eachAppointment.GetType().GetProperty("APT_ID").GetValue(eachAppointment, null);
                                fetchAppointment.Token = eachAppointment.GetType().GetProperty("APT_TOKEN").GetValue(eachAppointment, null);
                                fetchAppointment.InstitutionId = eachAppointment.GetType().GetProperty("INS_ID").GetValue(eachAppointment, null);
                                fetchAppointment.DoctorId = eachAppointment.GetType().GetProperty("DOC_ID").GetValue(eachAppointment, null);
                                fetchAppointment.PatientId = eachAppointment.GetType().GetProperty("PAT_ID").GetValue(eachAppointment, null);
                                fetchAppointment.UpdatedBy = eachAppointment.GetType().GetProperty("APT_Updated_By").GetValue(eachAppointment, null);
                                fetchAppointment.AppointmentDate = eachAppointment.GetType().GetProperty("APT_Date").GetValue(eachAppointment, null);
                                fetchAppointment.UpdatedOn = eachAppointment.GetType().GetProperty("APT_UpdatedOn").GetValue(eachAppointment, null);
                                fetchAppointment.Status = eachAppointment.GetType().GetProperty("APT_Status").GetValue(eachAppointment, null);
                                fetchAppointment.CancelReason = eachAppointment.GetType().GetProperty("APT_CancelReason").GetValue(eachAppointment, null);
                                fetchAppointment.Duration = eachAppointment.GetType().GetProperty("APT_Duration").GetValue(eachAppointment, null);
                                fetchAppointment.AppointmentNotes = eachAppointment.GetType().GetProperty("APT_Notes").GetValue(eachAppointment, null);
                                fetchAppointment.StatusName = eachAppointment.GetType().GetProperty("APT_Status_Text").GetValue(eachAppointment, null);
                                // The indexers need an entry for every institution, doctor user
                                // and patient id that appears in the rows.
                                fetchAppointment.InstitutionName = institutionNames[fetchAppointment.InstitutionId];
                                fetchAppointment.DoctorName = doctorNames[eachAppointment.GetType().GetProperty("Doc_UserId").GetValue(eachAppointment, null)];
                                fetchAppointment.PatientName = patientNames[eachAppointment.GetType().GetProperty("PAT_ID").GetValue(eachAppointment, null)];
                                resultAppointments.Add(fetchAppointment);
                            }
                        }
                    }
                    // Set whenever the input was not null, including when the name lookups did not
                    // succeed.
                    response = EnumerationUtils.ResponseCode.Success;
                }
                return response;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Send mail to patient
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="appointmentToken"></param>
        private void SendAppointmentCreationMail(int patientId, string appointmentToken, int doctorId, Guid token, DateTime appointmentDateTime, string timeDifference)
        {
            // This overload shifts the appointment time by a signed hours:minutes offset before
            // showing it in the mail.
            PatientServices patientService = new PatientServices();
            DoctorServices doctorService = new DoctorServices();
            MailServices emailService = new MailServices();
            try
            {
                string doctorName = "";
                DoctorModel doctor = null;
                // If the doctor lookup fails, the name stays empty and the mail is still sent.
                var doctorResponse = doctorService.GetDoctorDetailsById(doctorId, token, out doctor);
                if (doctorResponse == EnumerationUtils.ResponseCode.Success)
                {
                    doctorName = doctor.LastName;
                }
                PatientModel patient = null;
                var response = patientService.GetPatientByPatientId(patientId, out patient);
                // No mail is sent when the patient cannot be loaded. The appointment token
                // parameter is not used in the text.
                if (response == EnumerationUtils.ResponseCode.Success && patient != null)
                {
                    // The offset is expected as hours:minutes, optionally signed, such as "-05:30"
                    // or "+02:00". The minute part must exist at index 1.
                    string[] timeOffsetParts = timeDifference.Split(':');
                    DateTime appointmentTime = new DateTime();
                    if (timeDifference.Contains("-"))
                    {
                        // A leading minus subtracts both parts. "-05:30" takes 10:00 to 04:30,
                        // because the sign is stripped and the 5-hour 30-minute span is
                        // subtracted.
                        appointmentTime = appointmentDateTime.Subtract(new System.TimeSpan(Convert.ToInt16(timeOffsetParts[0].TrimStart('-')), Convert.ToInt16(timeOffsetParts[1]), 0));
                    }
                    else
                    {
                        // Without a minus, the span is added. "+02:00" or "02:00" takes 10:00 to
                        // 12:00, since the integer conversion accepts a leading plus sign.
                        appointmentTime = appointmentDateTime.Add(new System.TimeSpan(Convert.ToInt16(timeOffsetParts[0]), Convert.ToInt16(timeOffsetParts[1]), 0));
                    }
                    // This is a 12-hour clock with an AM/PM designator, so 14:05 on 3 March of a
                    // year shows as "03-03-yyyy 02:05:00 PM" with that year.
                    var time = appointmentTime.ToString("dd-MM-yyyy hh:mm:ss tt");
                    var templateText = new StringBuilder();
                    // The PatientWebURL app setting must be present. The link points to its
                    // /Appointment page.
                    var patientWeb = ConfigurationManager.AppSettings["PatientWebURL"].ToString() + "/Appointment";
                    templateText.Append("<div>");
                    templateText.Append("<p>Hi !</p>");
                    // The doctor's last name is used, and it is empty when the doctor lookup
                    // failed.
                    templateText.Append("<p>Doctor " + doctorName.ToString() + " requests an appointment with you. <br />Would you please take a moment to accept/refuse the calendar proposal?</p>");
                    templateText.Append("<p>Appointment proposal:<br />" + time + "</p>");
                    templateText.Append("<p>Once a date has been chosen, you will get a reminder email 2 days before it.</p>");
                    templateText.Append("<p>You can accept or reject the proposals directly inside the application at <br /><a href=\"" + patientWeb + "\" target=\"_blank\">" + patientWeb + "</a></p>");
                    templateText.Append("<p>Have a nice day, <br /> Elisa from Bayview Care</p>");
                    templateText.Append("</div>");

                    // The mail goes to the patient's stored address, with the doctor's last name
                    // in the subject.
                    emailService.SendEmail(templateText.ToString(), patient.Email, "Appointment proposal from Doctor " + doctorName.ToString());
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Send mail to patient
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="appointmentToken"></param>
        private void SendAppointmentCreationMail(int patientId, string appointmentToken, int doctorId, Guid token, DateTime appointmentDateTime)
        {
            // This overload matches the one above but shows the appointment date exactly as
            // stored, with no offset applied.
            PatientServices patientService = new PatientServices();
            DoctorServices doctorService = new DoctorServices();
            MailServices emailService = new MailServices();
            try
            {
                string doctorName = "";
                DoctorModel doctor = null;
                // As above, a failed doctor lookup leaves the name empty without stopping the
                // mail.
                var doctorResponse = doctorService.GetDoctorDetailsById(doctorId, token, out doctor);
                if (doctorResponse == EnumerationUtils.ResponseCode.Success)
                {
                    doctorName = doctor.LastName;
                }
                PatientModel patient = null;
                var response = patientService.GetPatientByPatientId(patientId, out patient);
                // Nothing is sent when the patient lookup fails or returns no patient.
                if (response == EnumerationUtils.ResponseCode.Success && patient != null)
                {
                    // The same 12-hour day-month-year format as the offset overload.
                    var time = appointmentDateTime.ToString("dd-MM-yyyy hh:mm:ss tt");
                    var templateText = new StringBuilder();
                    // The PatientWebURL setting is required here too.
                    var patientWeb = ConfigurationManager.AppSettings["PatientWebURL"].ToString() + "/Appointment";
                    templateText.Append("<div>");
                    templateText.Append("<p>Hi !</p>");
                    templateText.Append("<p>Doctor " + doctorName.ToString() + " requests an appointment with you. <br />Would you please take a moment to accept/refuse the calendar proposal?</p>");
                    templateText.Append("<p>Appointment proposal:<br />" + time + "</p>");
                    templateText.Append("<p>Once a date has been chosen, you will get a reminder email 2 days before it.</p>");
                    templateText.Append("<p>You can accept or reject the proposals directly inside the application at <br /><a href=\"" + patientWeb + "\" target=\"_blank\">" + patientWeb + "</a></p>");
                    templateText.Append("<p>Have a nice day, <br /> Elisa from Bayview Care</p>");
                    templateText.Append("</div>");

                    // The same subject and body as the offset overload, apart from the unshifted
                    // time.
                    emailService.SendEmail(templateText.ToString(), patient.Email, "Appointment proposal from Doctor " + doctorName.ToString());
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        #endregion
    }
}
