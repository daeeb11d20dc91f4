/*
 * Covers patient lookups by user Guid, by patient id, by doctor and institution, and by search
 * model, as well as registration, edits and a bulk migration. Every member reports an
 * EnumerationUtils.ResponseCode except GetPatientName, which returns its dictionary directly, and
 * SendSignupMail, which returns nothing.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;
using System;
using System.Collections.Generic;

namespace JalneLia.Services.Interfaces
{
    internal interface IPatientServices
    {
        EnumerationUtils.ResponseCode GetPatientForAppointments(Guid Token, out List<PatientModel> patientList);
        /// <summary>
        /// Returns names keyed by patient id with no status code, so a caller cannot tell a failed
        /// lookup apart from an empty one.
        /// </summary>
        Dictionary<int, string> GetPatientName(List<int> patientIdList);
        EnumerationUtils.ResponseCode GetAllPatients(out List<PatientModel> listPatientsTalvolix);
        EnumerationUtils.ResponseCode FindPatientFromModel(PatientSearchQueryModel search, out List<PatientModel> patientList);
        EnumerationUtils.ResponseCode GetPatientByUserId(Guid userId, out PatientModel patient);
        EnumerationUtils.ResponseCode GetPatientByPatientId(int patientId, out PatientModel patient);
        EnumerationUtils.ResponseCode GetPatientMedicalDetailsByPatientId(int patientId, out PatientMedicalDetailsModel patientMedicalDetails);
        EnumerationUtils.ResponseCode GetPatientsByDoctorInstitution(int doctorId, int instituteId, Guid token, out List<PatientModel> patientList);
        EnumerationUtils.ResponseCode GetPatientsByInstitutionId(int instituteId, Guid token, out List<PatientModel> patientList);
        /// <summary>
        /// Gives back two keys: the int patient id, which GetPatientByPatientId takes, and the Guid
        /// user id, which user profile calls take.
        /// </summary>
        EnumerationUtils.ResponseCode AddPatient(int instituteId, Guid token, PatientModel patient, out int patientId, out Guid patientUserId);
        EnumerationUtils.ResponseCode EditPatient(int patientId, Guid token, Guid userId, PatientModel patientDetail);
        /// <summary>
        /// Takes the same arguments as EditPatient.
        /// </summary>
        EnumerationUtils.ResponseCode EditPatientWithoutCyberen(int patientId, Guid token, Guid userId, PatientModel patientDetail);
        void SendSignupMail(Guid securityCode, string email, string userId);
        EnumerationUtils.ResponseCode MigratingAllPatients(Guid token);
    }
}
