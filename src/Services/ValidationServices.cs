/*
 * Decides whether a user may see a patient's case list, a case, a consent or a diagnosis by
 * matching the user against patient, doctor, case and consent rows in the unit of work. Each
 * method reports the decision through its out flag and returns Success whenever the lookups
 * complete, so a denial is still Success with the flag false. Patients are checked before doctors,
 * so a user with a patient row is judged only as that patient. Diagnosis access checks doctors
 * only.
 */
using System;
using System.Linq;
using JalneLia.Enumerations;

namespace JalneLia.Services
{
    public class ValidationServices
    {
        /// <summary>
        /// One unit of work per instance; these methods only read from it.
        /// </summary>
        UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();

        public ValidationServices()
        {
        }

        #region " CASE List "
        /// <summary>
        ///  Service to Validate if the user has access to view the case list of a patient
        /// </summary>
        public EnumerationUtils.ResponseCode ValidateCaseListForPatient(int patientId, Guid userId, out bool responseStatus)
        {
            try
            {
                // Starts denied; every branch below sets the flag explicitly.
                responseStatus = false;

                // Get Patient Details
                var patientDetails = _unitOfWork.PatientRepository.FindBy(e => e.USR_ID == userId).FirstOrDefault();

                if (patientDetails != null)
                {
                    // A patient may see only their own list: patientId must equal the PAT_Id
                    // linked to the user.
                    if (patientId == patientDetails.PAT_Id)
                        responseStatus = true;
                    else
                        responseStatus = false;
                }
                else
                {
                    // Check for Doctor
                    // Get Doctor ID using User ID
                    var doctorDetails = _unitOfWork.DoctorRepository.FindBy(e => e.USR_Id == userId).FirstOrDefault();

                    // A doctor qualifies when at least one case links them to the patient; doctor
                    // 7 with a single case for patient 12 may list all of patient 12's cases.
                    if (doctorDetails != null)
                    {
                        // Cross Check
                        var cases = _unitOfWork.CaseRepository.FindBy(e => e.PAT_Id == patientId && e.DOC_Id == doctorDetails.DOC_Id).ToList();

                        if (cases != null && cases.Any())
                            responseStatus = true;
                        else
                            responseStatus = false;
                    }
                    else
                        responseStatus = false;
                }

                return EnumerationUtils.ResponseCode.Success;


            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        #endregion

        #region " CASE Detail "

        /// <summary>
        /// Service to Validate if the user has access to view the case details
        /// </summary>
        /// <returns>Success or appropriate error on failure</returns>
        public EnumerationUtils.ResponseCode ValidateCaseDetail(int caseId, Guid userId, int patientId, out bool responseStatus)
        {
            try
            {
                responseStatus = false;

                // Check for Patient
                // Get Patient Details
                var patientDetails = _unitOfWork.PatientRepository.FindBy(e => e.USR_ID == userId).FirstOrDefault();

                if (patientDetails != null)
                {
                    // A patient passes only for a case filed under their own PAT_Id; the patientId
                    // argument plays no part in this branch.
                    var caseData = _unitOfWork.CaseRepository.FindBy(e => e.CAS_Id == caseId && e.PAT_Id == patientDetails.PAT_Id).FirstOrDefault();
                    // Validate if the case is of Patient
                    if (caseData != null)
                        responseStatus = true;
                    else
                        responseStatus = false;
                }
                else
                {
                    // Check for Doctor
                    // Get Doctor ID using User ID
                    var doctorDetails = _unitOfWork.DoctorRepository.FindBy(e => e.USR_Id == userId).FirstOrDefault();

                    if (doctorDetails != null)
                    {
                        // Cross Check
                        CAS_Case doctorCase = new CAS_Case();
                        // A patientId of 0 means the doctor check matches on case and doctor
                        // alone; any other value must also equal the case's patient.
                        if (patientId != 0)
                        {
                            doctorCase = _unitOfWork.CaseRepository.FindBy(e => e.CAS_Id == caseId && e.DOC_Id == doctorDetails.DOC_Id && e.PAT_Id == patientId).FirstOrDefault();
                        }
                        else
                        {
                            doctorCase = _unitOfWork.CaseRepository.FindBy(e => e.CAS_Id == caseId && e.DOC_Id == doctorDetails.DOC_Id).FirstOrDefault();
                        }


                        // The blank CAS_Case created above is always replaced by the query result,
                        // so null here means no matching case.
                        if (doctorCase != null)
                            responseStatus = true;
                        else
                            responseStatus = false;
                    }
                    else
                        responseStatus = false;
                }

                return EnumerationUtils.ResponseCode.Success;


            }
            catch (Exception)
            {
                throw;
            }

        }

        #endregion

        #region " CONSENT Detail "

        /// <summary>
        /// Service to Validate if the user has access to view the consent details
        /// </summary>
        public EnumerationUtils.ResponseCode ValidateConsentDetailForPatient(int consentId, Guid userId, int institutionId, Guid token, out bool responseStatus)
        {
            try
            {
                responseStatus = false;

                // Check for Patient
                // Get Patient Details
                var patientDetails = _unitOfWork.PatientRepository.FindBy(e => e.USR_ID == userId).FirstOrDefault();

                // Patients pass only for consents recorded under their own PAT_ID.
                if (patientDetails != null)
                {

                    // Validate if the consent is of Patient
                    if (_unitOfWork.ConsentRepository.FindBy(e => e.COS_ID == consentId && e.PAT_ID == patientDetails.PAT_Id).FirstOrDefault() != null)
                        responseStatus = true;
                    else
                        responseStatus = false;
                }
                else
                {
                    // Check for Doctor
                    // Get Doctor ID using User ID
                    var doctorDetails = _unitOfWork.DoctorRepository.FindBy(e => e.USR_Id == userId).FirstOrDefault();
                    // A doctor passes only when named as the consent's DES_DOC_ID; institution is
                    // not considered for doctors.
                    if (doctorDetails != null)
                    {
                        // Cross Check
                        if (_unitOfWork.ConsentRepository.FindBy(e => e.COS_ID == consentId && e.DES_DOC_ID == doctorDetails.DOC_Id).FirstOrDefault() != null)
                            responseStatus = true;
                        else
                            responseStatus = false;
                    }
                    else if (_unitOfWork.ConsentRepository.FindBy(e => e.COS_ID == consentId && e.INS_ID == institutionId).FirstOrDefault() != null)
                    {
                        // Reached only when the user is neither patient nor doctor and the
                        // consent's INS_ID equals institutionId; institution 3 then sees every
                        // consent with INS_ID 3.
                        responseStatus = true;
                    }
                    else
                        responseStatus = false;
                }

                return EnumerationUtils.ResponseCode.Success;

            }
            catch (Exception)
            {

                throw;
            }

        }

        #endregion

        #region " Diagnose "

        /// <summary>
        /// Service to Validate if the user has access to view the case diagnose
        /// </summary>
        public EnumerationUtils.ResponseCode ValidateDiagnose(int caseId, Guid userId, int patientId, out bool responseStatus)
        {
            try
            {
                responseStatus = false;

                // Check for Doctor
                // Get Doctor ID using User ID
                var doctorDetails = _unitOfWork.DoctorRepository.FindBy(e => e.USR_Id == userId).FirstOrDefault();

                // Only doctors can pass; patients and all other users get false.
                if (doctorDetails != null)
                {
                    // Cross Check
                    CAS_Case doctorCase = new CAS_Case();
                    // Unlike ValidateCaseDetail, patientId is always part of the match, so passing
                    // 0 matches only cases whose PAT_Id is 0.
                    doctorCase = _unitOfWork.CaseRepository.FindBy(e => e.CAS_Id == caseId && e.PAT_Id == patientId && e.DOC_Id == doctorDetails.DOC_Id).FirstOrDefault();

                    if (doctorCase != null)
                        responseStatus = true;
                    else
                        responseStatus = false;
                }
                else
                    responseStatus = false;

                return EnumerationUtils.ResponseCode.Success;


            }
            catch (Exception)
            {

                throw;
            }
        }

        #endregion
    }
}
