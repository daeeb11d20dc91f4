/*
 * Reads, creates and searches patient cases, returning a response code and passing data out
 * through out parameters. FindCase filters stored cases and keeps only those with consultations.
 * It then fills each result with names, counts, last-consultation data and consultation mappings,
 * fetching institution and doctor names in one batch call each, keyed by the caller's token.
 * CreateCase stores external token fields the caller supplies, while CreateCaseIntuitim saves the
 * case first and then gets those fields from IntuitimUtils using the new id. CreateIntuitimURL
 * turns a stored computed value into a client address, and every catch rethrows unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity.Validation;
using System.Configuration;

using JalneLia.DTO;
using JalneLia.UnitOfWork;
using JalneLia.Enumerations;
using JalneLia.Utils;
using JalneLia.Services.TalvolixBackOffice;

namespace JalneLia.Services
{
    public class CaseServices
    {
        /// <summary>
        /// One unit of work is created per CaseServices instance and used by every method here; the
        /// three services below are also created once per instance and are called only by FindCase.
        /// </summary>
        private readonly UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();
        InstitutionServices _institutionServices = new InstitutionServices();
        UserServices _userServices = new UserServices();
        ConsultationMappingService _consultationMappingService = new ConsultationMappingService();

        /// <summary>
        /// To Get case by patient Id
        /// </summary>
        /// <param name="patientId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetCaseByPatientId(int patientId, out List<CAS_Case> caseList)
        {
            try
            {
                caseList = new List<CAS_Case>();
                // Returns every case whose PAT_Id equals patientId; with no match the list is
                // empty and the code is still Success, so callers must check the count rather than
                // the response code.
                caseList = this._unitOfWork.CaseRepository.FindBy(e => e.PAT_Id == patientId).ToList();
                return EnumerationUtils.ResponseCode.Success;
               
            }
            catch (Exception)
            {
                // Nothing is handled here: the bare throw passes the exception to the caller with
                // its original stack, and no response code is returned in that case.
                throw;
            }
        }

        /// <summary>
        /// To update case Description
        /// </summary>
        /// <param name="caseId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode UpdateDescription(int caseId, CaseModel caseDetails)
        {
            CAS_Case cas;
            // Starts as DataNotFound so that an unknown caseId reaches the return with no write
            // made.
            EnumerationUtils.ResponseCode responseMessage = EnumerationUtils.ResponseCode.DataNotFound;
            try
            {
                var result = this._unitOfWork.CaseRepository.FindBy(e => e.CAS_Id == caseId).FirstOrDefault();

                if (result != null)
                {
                    cas = result;
                    // Only the description and the update stamp are overwritten; title, status,
                    // patient, doctor and institution keep their stored values, and the other
                    // fields of caseDetails are ignored.
                    cas.CAS_Description = caseDetails.Description;
                    cas.CAS_UpdatedBy = caseDetails.UpdatedBy;
                    cas.CAS_UpdatedDate = caseDetails.UpdatedDate;
                    _unitOfWork.CaseRepository.Edit(cas);
                    _unitOfWork.Commit();
                    // Success is set only after Commit returns, so a failed save throws instead of
                    // reporting success.
                    responseMessage = EnumerationUtils.ResponseCode.Success;
                }
                
                    return responseMessage;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// To Create case
        /// </summary>
        /// <param name="caseDetails"></param>
        /// <param name="caseId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode CreateCase(CaseModel caseDetails, out int caseId)
        {
            try
            {
                // Set first so the out value is assigned before the insert, since the real id is
                // only known after saving.
                caseId = 0;
                // Copies every CaseModel field the table holds, including the external token pair
                // when the caller already has it; CreateCaseIntuitim is the variant that generates
                // those two values instead.
                CAS_Case entity = this._unitOfWork.CaseRepository.Add(new CAS_Case
                {
                    CAS_Title = caseDetails.Title,
                    CAS_Description = caseDetails.Description,
                    PAT_Id = caseDetails.PatientId,
                    STS_Id = caseDetails.StatusId,
                    CAS_UpdatedDate = caseDetails.UpdatedDate,
                    CAS_UpdatedBy = caseDetails.UpdatedBy,
                    ORG_Id = caseDetails.OrganId,
                    CAS_IntuitimToken = caseDetails.IntuitimToken,
                    CAS_IntuitimComputed = caseDetails.IntuitimComputed,
                    DOC_Id = caseDetails.Doctor_Id,
                    INS_Id = caseDetails.Institution_Id
                });
                _unitOfWork.Commit();
                // Read from the entity after Commit, once the save has given the new row its
                // stored key.
                caseId = entity.CAS_Id;
                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// To find a case for the given search criteria
        /// </summary>
        /// <param name="searchDetails"></param>
        /// <param name="resultCaseList"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode FindCase(Guid token, SearchModel searchDetails, out List<CaseModel> resultCaseList)
        {
            try
            {
                // Created once per search and used only for the last-consultation lookup of each
                // result.
                ConsultationServices consultationServices = new ConsultationServices();
                // Each id criterion is skipped when null or 0 and each date when null; otherwise
                // it must match. Example: PatientId 7, DoctorId null, InstitutionId 0, FromDate
                // set, ToDate null selects cases of patient 7 updated on or after FromDate, for
                // any doctor or institution. A negative id matches nothing, and both date bounds
                // are inclusive against CAS_UpdatedDate.
                Expression<Func<CAS_Case, bool>> searchQuery = c => ((searchDetails.PatientId ?? 0) == 0 || (searchDetails.PatientId > 0 && c.PAT_Id == searchDetails.PatientId))
                    && ((searchDetails.DoctorId ?? 0) == 0 || (searchDetails.DoctorId > 0 && c.DOC_Id == searchDetails.DoctorId))
                    && ((searchDetails.InstitutionId ?? 0) == 0 || (searchDetails.InstitutionId > 0 && c.INS_Id == searchDetails.InstitutionId))
                    && (searchDetails.FromDate == null || (searchDetails.FromDate != null && c.CAS_UpdatedDate >= searchDetails.FromDate))
                    && (searchDetails.ToDate == null || (searchDetails.ToDate != null && c.CAS_UpdatedDate <= searchDetails.ToDate));

                var resultCaseCollection = this._unitOfWork.CaseRepository.FindBy(searchQuery).ToList();
                resultCaseList = new List<CaseModel>();

                if (resultCaseCollection != null)
                {
                    foreach (var c in resultCaseCollection)
                    {
                        // A matched case with no consultations yet is left out of the list; it
                        // stays stored.
                        if (this._unitOfWork.ConsultationRepository.GetByCaseId(c.CAS_Id).ToList().Count > 0)
                        {
                            resultCaseList.Add(new CaseModel(c));
                        }
                    }
                    // Filled during the per-case pass so institution and doctor names can be
                    // fetched afterwards in one call each instead of once per case.
                    List<int> institutionIds = new List<int>();
                    // Maps a doctor id to that doctor's user Guid; the name service is keyed by
                    // Guid, so names are later reached via doctor id, then Guid, then name. A
                    // doctor on several cases overwrites the same entry.
                    Dictionary<int, Guid> doctorUserIds = new Dictionary<int, Guid>();

                    resultCaseList.ForEach(e =>
                    {
                        var patient = this._unitOfWork.PatientRepository.GetById(e.PatientId);
                        if (patient != null)
                            e.PatientName = patient.PAT_FirstName + " " + patient.PAT_LastName;

                        // A case without a doctor or institution gets no name for it.
                        var doctor = e.Doctor_Id == null ? null : this._unitOfWork.DoctorRepository.GetById(e.Doctor_Id.Value);
                        if (doctor != null)
                            doctorUserIds[e.Doctor_Id.Value] = doctor.USR_Id;

                        // Only closed cases get their medical details snapshot loaded; for other
                        // cases MedicalDetails is left as constructed.
                        if (e.StatusId == (int)EnumerationUtils.CaseStatus.Closed)
                        {
                            e.MedicalDetails = new CaseMedicalDetailsModel(this._unitOfWork.CaseMedicalDetailsRepository.GetByCaseId(e.Id));
                        }

                        // An institution shared by several cases is added once per case, so the
                        // list can hold repeats.
                        if (e.Institution_Id != null)
                            institutionIds.Add(e.Institution_Id.Value);

                        var consultationCollection = this._unitOfWork.ConsultationRepository.GetByCaseId(e.Id).ToList();
                        e.NumConsultations = consultationCollection.Count();
                        // The second OrderByDescending becomes the primary sort, and since LINQ
                        // sorting is stable the date order only breaks ties; when all rows share
                        // one case id, the first element is the latest by CON_UpdatedDate. With no
                        // consultations the date is left unset.
                        if (e.NumConsultations > 0)
                        e.LastConsultationDate = (consultationCollection.OrderByDescending(d => d.CON_UpdatedDate).OrderByDescending(d => d.CAS_Id).FirstOrDefault()).CON_UpdatedDate;

                        ConsultationModel conModel = null;

                        //get consultation mapping
                        List<ConsultationMappingModel> conMappList;
                        // Mappings for all of this case's consultations are fetched in one call
                        // and attached unchanged as the case's ConsultationMappingList.
                        List<int> consultationIds = consultationCollection.Select(x => x.CON_Id).ToList();
                         _consultationMappingService.GetAllByConsultationIdList(consultationIds,out conMappList);
                         // The last consultation id comes from ConsultationServices, not from
                         // consultationCollection, so it follows that service's choice of the last
                         // one.
                         consultationServices.GetLastConsultationByCaseId(e.Id, out conModel);
                         e.LastconsultationId = conModel.Id;
                         e.ConsultationMappingList = conMappList;
                    });
                    // Sorting runs after the per-case pass because LastConsultationDate is only
                    // filled there; the most recently consulted case comes first.
                    resultCaseList = resultCaseList.OrderByDescending(e => e.LastConsultationDate).ToList();
                    Dictionary<int, string> institutionNames = new Dictionary<int, string>();
                    var result = this._institutionServices.GetInstitutionNameByIds(institutionIds, token, out institutionNames);
                    // Institution names are applied only when the lookup reports Success;
                    // otherwise InstitutionName is left unassigned on every case.
                    if (result == EnumerationUtils.ResponseCode.Success)
                    {
                        resultCaseList.Where(e => e.Institution_Id != null).ToList().ForEach(e =>
                        {
                            // Indexing needs the returned dictionary to hold every requested id; a
                            // missing id throws KeyNotFoundException, which the catch rethrows.
                            e.InstitutionName = institutionNames[e.Institution_Id.Value];
                        });
                    }

                    var doctorNames = _userServices.GetDoctorNames(doctorUserIds.Values.ToList(), token);
                    if (doctorNames != null)
                    {
                        resultCaseList.Where(e => e.Doctor_Id != null).ToList().ForEach(e =>
                        {
                            // Two lookups: doctor id to user Guid from doctorUserIds, then Guid to
                            // name. A case whose doctor record was not found in the per-case pass
                            // has no doctorUserIds entry, so this lookup throws
                            // KeyNotFoundException.
                            e.DoctorName = doctorNames[doctorUserIds[e.Doctor_Id.Value]];
                        });
                    }
                }

                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// To Create case Intuitim
        /// </summary>
        /// <param name="caseDetails"></param>
        /// <param name="caseId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode CreateCaseIntuitim(CaseModel caseDetails, out int caseId)
        {
            try
            {               
                caseId = 0;
                CAS_Case caseEntity = this._unitOfWork.CaseRepository.Add(new CAS_Case
                {
                    CAS_Title = caseDetails.Title,
                    CAS_Description = caseDetails.Description,
                    PAT_Id = caseDetails.PatientId,
                    STS_Id = caseDetails.StatusId,
                    CAS_UpdatedDate = caseDetails.UpdatedDate,
                    CAS_UpdatedBy = caseDetails.UpdatedBy,
                    ORG_Id = caseDetails.OrganId,
                    DOC_Id = caseDetails.Doctor_Id,
                    INS_Id = caseDetails.Institution_Id
                });
                // The case is saved before the external call because IntuitimUtils.CreateCase is
                // given the database id.
                _unitOfWork.Commit();
                caseId = caseEntity.CAS_Id;
                // A fresh token is generated per case and sent with the id; the returned computed
                // value is what CreateIntuitimURL later puts in the client address.
                string intuitimToken = IntuitimUtils.GenerateToken();
                string intuitimComputed = IntuitimUtils.CreateCase(caseId, intuitimToken);
                // The case is reloaded by id and updated with both values, then committed a second
                // time. If the external call throws, the exception propagates after the first
                // Commit and the case stays stored without token values.
                CAS_Case cas = this._unitOfWork.CaseRepository.FindBy(e => e.CAS_Id == caseEntity.CAS_Id).FirstOrDefault();
                cas.CAS_IntuitimComputed = intuitimComputed;
                cas.CAS_IntuitimToken = intuitimToken;
                cas.CAS_Id = caseId;
                _unitOfWork.CaseRepository.Edit(cas);
                _unitOfWork.Commit();
                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// To Create Intuitim URL
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode CreateIntuitimURL(int caseId, out string url)
        {
            try
            {
                var status = EnumerationUtils.ResponseCode.DataNotFound;
                // With no case of this id, url stays empty and DataNotFound is returned.
                url = "";
                CAS_Case cas = this._unitOfWork.CaseRepository.FindBy(e => e.CAS_Id == caseId).FirstOrDefault();
               
                if (cas != null)
                {
                    // Address is the configured IntuitimClientUrl, then doctor?case=, the stored
                    // computed value and a fixed timestamp parameter; no separator is added, so
                    // the configured base must end where doctor can follow directly.
                    url = ConfigurationManager.AppSettings["IntuitimClientUrl"].ToString() + "doctor?case=" + cas.CAS_IntuitimComputed + "&timestamp=12345";
                    status = EnumerationUtils.ResponseCode.Success;
                }
                return status;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
