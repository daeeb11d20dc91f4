/*
 * Manages consents for moving a patient's cases from one doctor to another within an institution.
 * AddConsent opens one consent per patient found among the source doctor's cases, and the ids it
 * returns are what SendConsentMail takes to email each patient a link. ApproveConsent or
 * RejectConsent then closes an open consent; approval reassigns the matching cases and records one
 * link row per case. The query methods build a predicate, load joined detail rows and pass them to
 * GetConsentDetails, which adds institution and doctor names fetched from other services. Every
 * method works through the one unit of work held by the instance, and each write path commits
 * before returning.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;
using JalneLia.Services.Interfaces;
using JalneLia.UnitOfWork;
using JalneLia.Utils;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Text;

namespace JalneLia.Services
{
    public class ConsentServices : IConsentServices
    {
        /// <summary>
        /// All methods on one instance stage their reads and edits on this single unit of work, so
        /// Commit saves whatever has been staged through it.
        /// </summary>
        private UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();
        private MailServices _mailService = new MailServices();
        private InstitutionServices _institutionServices = new InstitutionServices();
        /// <summary>
        /// Resolves doctor user ids to display names; GetConsentDetails calls it once for source
        /// doctors and once for destination doctors.
        /// </summary>
        private TalvolixBackOffice.UserServices _userServices = new TalvolixBackOffice.UserServices();

        /// <summary>
        /// The caller supplies the whole predicate; matching consents are expanded into detail rows
        /// and mapped by GetConsentDetails, whose response code is returned unchanged.
        /// </summary>
        public EnumerationUtils.ResponseCode FilterConsent(Expression<Func<COS_Consent, bool>> predicate, Guid token, out List<ConsentModel> resultConsent)
        {
            try
            {
                resultConsent = new List<ConsentModel>();
                // The predicate is applied to the consent table first, and only the matching
                // entities are handed to GetConsentDetailList for the joined data.
                var consents = _unitOfWork.ConsentRepository.FindBy(predicate).ToList(); 
                var consentList = _unitOfWork.ConsentRepository.GetConsentDetailList(consents).ToList();
                return GetConsentDetails(consentList, token, out resultConsent);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public EnumerationUtils.ResponseCode GetConsentDetailsByConsentId(int consentId, Guid token, out ConsentModel consent)
        {
            try
            {
                // The out value is assigned before any lookup so it is set on every path; it stays
                // an empty model unless the mapping succeeds.
                consent = new ConsentModel();
                var consentRows = _unitOfWork.ConsentRepository.GetConsentDetail(consentId);
                List<ConsentModel> consentList = new List<ConsentModel>();
                // The detail rows for one id go through the same mapper as the list queries, so
                // names and the file name are resolved in the same way.
                EnumerationUtils.ResponseCode responseCode = GetConsentDetails(consentRows, token, out consentList);
                if (responseCode == EnumerationUtils.ResponseCode.Success)
                {
                    // On success this is the first mapped row, or null if the id matched no row
                    // and the mapper still reported success.
                    consent = consentList.FirstOrDefault();
                }
                return responseCode;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Closes an open consent as approved and reassigns the patient's cases at that institution
        /// from the source doctor to the destination doctor.
        /// </summary>
        public EnumerationUtils.ResponseCode ApproveConsent(int consentId, Guid userId)
        {
            try
            {
                // Stays DataNotFound when the id is unknown or the consent is no longer open, so a
                // second approval of the same id changes nothing.
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                var consent = _unitOfWork.ConsentRepository.FindBy(e => e.COS_ID == consentId && e.CST_ID == (int)EnumerationUtils.ConsentStatus.Open).FirstOrDefault();

                if (consent != null)
                {
                    // Status 2 is committed together with the moved cases, so a failure leaves
                    // the consent open and every case with the source doctor.
                    consent.CST_ID = (int)EnumerationUtils.ConsentStatus.Approved;
                    consent.COS_StatusChangedOn = DateTime.UtcNow;
                    consent.COS_UpdatedBy = userId;
                    consent.COS_Movement_Status = true;

                    _unitOfWork.ConsentRepository.Edit(consent);

                    List<CAS_Case> caseList = new List<CAS_Case>();
                    // Cases are matched on all three of source doctor, institution and patient.
                    // For example, a consent for patient 8, source doctor 3, destination doctor 7
                    // and institution 2 selects every case with DOC_Id 3, INS_Id 2 and PAT_Id 8.
                    caseList = _unitOfWork.CaseRepository.FindBy(e => e.DOC_Id == consent.SOURCE_DOC_ID && e.INS_Id == consent.INS_ID && e.PAT_Id == consent.PAT_ID).ToList();
                    if (caseList != null)
                    {
                        foreach (CAS_Case eachCase in caseList)
                        {
                            // Each moved case gets a link row carrying the consent id and the move
                            // time, which keeps a record of which cases this approval reassigned.
                            COC_Consent_Case consentCase = new COC_Consent_Case();
                            consentCase.CAS_ID = eachCase.CAS_Id;
                            consentCase.COS_ID = consentId;
                            consentCase.COC_MovedOn = DateTime.UtcNow;
                            _unitOfWork.ConsentCaseRepository.Add(consentCase);

                            // Reassignment is done by overwriting the case's doctor id; in the
                            // example above, each selected case ends with DOC_Id 7.
                            eachCase.DOC_Id = consent.DES_DOC_ID;
                            _unitOfWork.CaseRepository.Edit(eachCase);

                        }
                        // When no case matches, this commit still saves the approved status and
                        // Success is returned with no case moved.
                        _unitOfWork.Commit();
                        responseCode = EnumerationUtils.ResponseCode.Success;
                    }

                }
                return responseCode;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only an open consent can be rejected; the reason is stored on the consent and no case is
        /// touched.
        /// </summary>
        public EnumerationUtils.ResponseCode RejectConsent(int consentId, string rejectReason, Guid userId)
        {
            try
            {
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                var consent = _unitOfWork.ConsentRepository.FindBy(e => e.COS_ID == consentId && e.CST_ID == (int)EnumerationUtils.ConsentStatus.Open).FirstOrDefault();

                if (consent != null)
                {
                    consent.CST_ID = (int)EnumerationUtils.ConsentStatus.Rejected;
                    consent.COS_StatusChangedOn = DateTime.UtcNow;
                    consent.COS_UpdatedBy = userId;
                    // Movement status is set to false, which marks that no cases moved for this
                    // consent.
                    consent.COS_Movement_Status = false;
                    consent.COS_Rejected_Reason = rejectReason;
                    consent.COS_UpdatedOn = DateTime.UtcNow;

                    _unitOfWork.ConsentRepository.Edit(consent);
                    _unitOfWork.Commit();

                    responseCode = EnumerationUtils.ResponseCode.Success;
                }
                return responseCode;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Unlike approve and reject, this finds the consent by id alone, so a description can be
        /// set on a consent in any status; a null description is stored as given.
        /// </summary>
        public EnumerationUtils.ResponseCode AddDescription(int consentId, string description, Guid userId)
        {
            try
            {
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                var consent = _unitOfWork.ConsentRepository.FindBy(e => e.COS_ID == consentId).FirstOrDefault();

                if (consent != null)
                {
                    consent.COS_Description = description;
                    consent.COS_UpdatedBy = userId;
                    consent.COS_UpdatedOn = DateTime.UtcNow;

                    _unitOfWork.ConsentRepository.Edit(consent);
                    _unitOfWork.Commit();

                    responseCode = EnumerationUtils.ResponseCode.Success;
                }
                return responseCode;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes by id without checking the row first and returns Success even when no consent
        /// has that id.
        /// </summary>
        public EnumerationUtils.ResponseCode DeleteConsent(int consentId)
        {
            try
            {
                _unitOfWork.ConsentRepository.DeleteWhere(e => e.COS_ID == consentId);
                _unitOfWork.Commit();
                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Creates one open consent for each distinct patient among the source doctor's cases at
        /// the given institution and returns their new ids through the out list.
        /// </summary>
        public EnumerationUtils.ResponseCode AddConsent(Guid sourceDoctorUserId, Guid destinationDoctorUserId, Int32 institutionId, Guid userId, out List<int> consentId)
        {
            try
            {
                consentId = new List<int>();
                // Stays DataNotFound when either doctor is unknown by user id or the source doctor
                // has no case at the institution, because no loop iteration runs then.
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                var sourceDoctor = _unitOfWork.DoctorRepository.FindBy(e => e.USR_Id == sourceDoctorUserId).FirstOrDefault();
                var destinationDoctor = _unitOfWork.DoctorRepository.FindBy(e => e.USR_Id == destinationDoctorUserId).FirstOrDefault();
                if (sourceDoctor != null)
                {
                    if (destinationDoctor != null)
                    {
                        Int32 sourceDoctorId = sourceDoctor.DOC_Id;
                        Int32 destinationDoctorId = destinationDoctor.DOC_Id;
                        // Doctors are looked up by their user id, while cases and consents store
                        // the doctor table id, so the ids read here are used from this point on.
                        List<CAS_Case> caseList = _unitOfWork.CaseRepository.FindBy(e => e.DOC_Id == sourceDoctorId && e.INS_Id == institutionId).ToList();
                        if (caseList != null)
                        {
                            List<Int32> patientIdList = new List<int>();
                            // Collapses repeated patients so each gets one consent; cases for
                            // patients 5, 5 and 8 yield two consents, for 5 and 8.
                            foreach (CAS_Case eachCase in caseList)
                            {
                                if (!patientIdList.Contains(eachCase.PAT_Id))
                                {
                                    patientIdList.Add(eachCase.PAT_Id);
                                }
                            }
                            if (patientIdList != null)
                            {
                                foreach (Int32 eachPatientId in patientIdList)
                                {
                                    COS_Consent consent = new COS_Consent();
                                    consent.PAT_ID = eachPatientId;
                                    consent.SOURCE_DOC_ID = sourceDoctorId;
                                    consent.DES_DOC_ID = destinationDoctorId;
                                    consent.CON_CreatedOn = DateTime.UtcNow;
                                    consent.CON_CreatedBy = userId;
                                    consent.CST_ID = (int)EnumerationUtils.ConsentStatus.Open;
                                    consent.COS_StatusChangedOn = DateTime.UtcNow;
                                    consent.COS_UpdatedBy = userId;
                                    consent.COS_Movement_Status = false;
                                    consent.INS_ID = institutionId;
                                    consent.COS_UpdatedOn = DateTime.UtcNow;

                                    _unitOfWork.ConsentRepository.Add(consent);
                                    // Committing inside the loop saves each consent on its own
                                    // before its COS_ID is read, so the returned list holds the
                                    // key assigned on save; a failure partway leaves the earlier
                                    // consents saved.
                                    _unitOfWork.Commit();
                                    consentId.Add(consent.COS_ID);
                                    responseCode = EnumerationUtils.ResponseCode.Success;
                                }
                            }
                            else
                            {
                                responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                            }
                        }

                        else
                        {
                            responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                        }
                    }
                    else
                    {
                        responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                    }
                }
                else
                {
                    responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                }
                return responseCode;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns Success once a mail has been sent. Consents, patients or remote lookups that
        /// are missing or unsuccessful are skipped without error.
        /// </summary>
        public EnumerationUtils.ResponseCode SendConsentMail(string sourceDoctorName, string destinationDoctorName, string institutionName, List<int> consentIdList)
        {
            try
            {
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                // Each id is handled on its own: a missing consent, a missing patient, a null
                // remote result or an unsuccessful remote result skips that id and moves to the
                // next.
                foreach (var eachConsentId in consentIdList)
                {
                    var consent = _unitOfWork.ConsentRepository.FindBy(e => e.COS_ID == eachConsentId).FirstOrDefault();
                    if (consent != null)
                    {
                        var patient = _unitOfWork.PatientRepository.FindBy(e => e.PAT_Id == consent.PAT_ID).FirstOrDefault();
                        if (patient != null)
                        {
                            Int32 defaultInstitutionId = Int32.Parse(ConfigurationManager.AppSettings["DefaultInstitutionId"]);
                            string login = ConfigurationManager.AppSettings["CyberenLogin"];
                            string pwd = ConfigurationManager.AppSettings["CyberenPwd"];
                            // The remote patient service is called with the credentials from
                            // configuration and the patient's share id; a new client is created
                            // and closed for every consent.
                            ServiceCyberen.FendeLixWsSoapClient client = new ServiceCyberen.FendeLixWsSoapClient();
                            string result = client.GetPatientById(login, pwd, patient.PAT_ShareId);
                            client.Close();

                            if (result != null)
                            {
                                // The remote reply is JSON holding a success flag and a Message
                                // string, and Message is itself JSON for the patient.
                                Utils.Cyberen.CyberenReturn cyberenResult = Newtonsoft.Json.JsonConvert.DeserializeObject<Utils.Cyberen.CyberenReturn>(result);

                                if (cyberenResult.success == true)
                                {
                                    // Dates in the patient JSON are read in day/month/year order,
                                    // so a differently formatted date makes deserialization throw.
                                    DTO.Cyberen.CyberenPatient cyberenPatient = Newtonsoft.Json.JsonConvert.DeserializeObject<DTO.Cyberen.CyberenPatient>(cyberenResult.Message, new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy" });

                                    StringBuilder emailBody = new StringBuilder();

                                    // The link points at the patient site's consent page for this
                                    // consent id, which is where the patient approves or rejects.
                                    var consentVerifyLink = ConfigurationManager.AppSettings["PatientWebURL"].ToString() + "/patientconsent/" + eachConsentId.ToString();

                                    emailBody.Append("<div>");
                                    emailBody.Append("<p>Hi!</p>");
                                    // The doctor names are HTML-encoded before they go into the
                                    // HTML body so that markup characters in them show as text.
                                    string encodedSourceDoctorName = WebUtility.HtmlEncode(sourceDoctorName);
                                    string encodedDestinationDoctorName = WebUtility.HtmlEncode(destinationDoctorName);

                                    emailBody.Append("<p>One of our administrator in Talvolix has initiated a transfer of your personal data from Dr " + encodedSourceDoctorName + " to Dr " + encodedDestinationDoctorName + ". <br />Before transferring your personal data to Dr " + encodedDestinationDoctorName + ", we will need your approval.</p>");
                                    emailBody.Append("<p>Please take a moment to approve or reject this data transfer inside Talvolix using the link below.<br /><a href=\"" + consentVerifyLink + "\" target=\"_blank\">" + consentVerifyLink + "</a></p>");
                                    emailBody.Append("<p>Best regards, <br />Alex from FendeLix</p>");
                                    emailBody.Append("</div>");

                                    // The recipient address comes from the remote patient record,
                                    // not the local patient row; the subject uses the raw
                                    // destination name while the body uses the encoded one.
                                    _mailService.SendEmail(emailBody.ToString(), cyberenPatient.EmailAddress, "Approval needed fo transferring your data to Dr " + destinationDoctorName ?? "");
                                    responseCode = EnumerationUtils.ResponseCode.Success;
                                }
                            }
                        }
                    }
                }
                return responseCode;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Stores the given path on the consent in any status, replacing any earlier path;
        /// GetConsentDetails later derives a display file name from this path.
        /// </summary>
        public EnumerationUtils.ResponseCode UpdateConsentDocument(int consentId, Guid userId, string documentPath)
        {
            try
            {
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                var consent = _unitOfWork.ConsentRepository.FindBy(e => e.COS_ID == consentId).FirstOrDefault();
                if (consent != null)
                {
                    consent.COS_Document_Path = documentPath;
                    consent.COS_UpdatedOn = DateTime.UtcNow;
                    consent.COS_UpdatedBy = userId;
                    _unitOfWork.ConsentRepository.Edit(consent);
                    _unitOfWork.Commit();
                    responseCode = EnumerationUtils.ResponseCode.Success;
                }
                return responseCode;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public EnumerationUtils.ResponseCode GetConsentByPateintIdStatusId(int patientId, int statusId, Guid token, out List<ConsentModel> resultConsent)
        {
            try
            {
                resultConsent = new List<ConsentModel>();
                // Zero for either argument means no filter on that field, and a negative value
                // matches no consent. For example, patient 0 with status 3 returns every consent
                // in status 3.
                Expression<Func<COS_Consent, bool>> predicate = c => (patientId == 0 || (patientId > 0 && c.PAT_ID == patientId)) &&
                                                                       (statusId == 0 || (statusId > 0 && c.CST_ID == statusId));
                var consents = _unitOfWork.ConsentRepository.FindBy(predicate).ToList();
                var consentList = _unitOfWork.ConsentRepository.GetConsentDetailList(consents).ToList();
                return GetConsentDetails(consentList, token, out resultConsent);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same query flow as the other filters, with the criteria taken from a model instead of a
        /// caller-built predicate.
        /// </summary>
        public EnumerationUtils.ResponseCode FilterConsent(ConsentModel searchConsent, Guid token, out List<ConsentModel> resultConsent)
        {
            try
            {
                resultConsent = new List<ConsentModel>();
                // Each of the five criteria follows the same rule: zero skips that field, a
                // positive value must match exactly, and a negative value matches nothing, so the
                // result is the AND of the non-zero criteria.
                Expression<Func<COS_Consent, bool>> predicate = c => (searchConsent.SourceDoctorId == 0 || (searchConsent.SourceDoctorId > 0 && c.SOURCE_DOC_ID == searchConsent.SourceDoctorId)) &&
                                                                       (searchConsent.DestinationDoctorId == 0 || (searchConsent.DestinationDoctorId > 0 && c.DES_DOC_ID == searchConsent.DestinationDoctorId)) &&
                                                                       (searchConsent.InstitutionId == 0 || (searchConsent.InstitutionId > 0 && c.INS_ID == searchConsent.InstitutionId)) &&
                                                                       (searchConsent.PatientId == 0 || (searchConsent.PatientId > 0 && c.PAT_ID == searchConsent.PatientId)) &&
                                                                       (searchConsent.StatusId == 0 || (searchConsent.StatusId > 0 && c.CST_ID == searchConsent.StatusId));
                var consents = _unitOfWork.ConsentRepository.FindBy(predicate).ToList();
                var consentList = _unitOfWork.ConsentRepository.GetConsentDetailList(consents).ToList();
                return GetConsentDetails(consentList, token, out resultConsent);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds a display name from a stored document path, which is expected to end in a
        /// 17-digit timestamp of year, month, day, hour, minute, second and millisecond followed by
        /// a four-character extension.
        /// </summary>
        private string GetConsentDocumentUploadedFileName(string fullPath)
        {
            try
            {
                string uploadedFileName = "";
                // A null path gives an empty name, so consents with no uploaded document map
                // without error.
                if (fullPath != null)
                {
                    string strUploadedFileName = "";
                    // Only backslash separators are split on, so the last segment is taken as the
                    // file name.
                    string[] pathParts = fullPath.Split('\\');
                    int length = pathParts.Length;
                    strUploadedFileName = pathParts[length - 1];
                    // Takes the 17 characters that end four characters before the end of the name,
                    // then inserts separators to turn yyyyMMddHHmmssfff into yyyy-MM-dd
                    // HH:mm:ss,fff. A name shorter than 21 characters makes Substring throw, and
                    // digits that are not a valid time make ParseExact throw.
                    string strUploadedDate = strUploadedFileName.Substring(strUploadedFileName.Length - 21, 17).Insert(4, "-").Insert(7, "-").Insert(10, " ").Insert(13, ":").Insert(16, ":").Insert(19, ",");
                    DateTime uploadedDate = DateTime.ParseExact(strUploadedDate, "yyyy-MM-dd HH:mm:ss,fff", CultureInfo.InvariantCulture);
                    // The month abbreviation is formatted with the current culture, because no
                    // format provider is passed.
                    string dateString = string.Format("{0:dd-MMM-yyyy}", uploadedDate);


                    // The result is the first 11 characters of the file name, then day and month
                    // abbreviation with the dash removed, then the four-digit year and ".pdf"; a
                    // name shorter than 11 characters makes Substring throw.
                    uploadedFileName = strUploadedFileName.Substring(0, 11) + dateString.Substring(0, 6).Replace("-", "") + uploadedDate.Year + ".pdf";
                }
                return uploadedFileName;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Maps detail rows to models in two passes. The first pass collects ids so that names can
        /// be fetched in batches, and the second pass reads each row again and fills the model.
        /// Rows are dynamic and read by property name through reflection, so each row must expose
        /// every name used here; a missing property makes GetProperty return null and the following
        /// call throw.
        /// </summary>
        private EnumerationUtils.ResponseCode GetConsentDetails(dynamic consents, Guid token, out List<ConsentModel> consentList)
        {
            try
            {
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                // The out list is reset first so it is assigned on every path, including the ones
                // that return DataNotFound.
                consentList = new List<ConsentModel>();
                if (consents == null)
                {
                    responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                }
                else
                {
                    // Keyed by doctor id, so a doctor appearing on many rows contributes one user
                    // id to the name lookup; if rows disagree, the last row read wins.
                    Dictionary<int, Guid> sourceDictionary = new Dictionary<int, Guid>();
                    Dictionary<int, Guid> desDictionary = new Dictionary<int, Guid>();
                    List<int> institutionList = new List<int>();
                    foreach (var consent in consents)
                    {
                        //GetSourceDoctorUserId
                        var sourceDoctorId = consent.GetType().GetProperty("SOURCE_DOC_ID").GetValue(consent, null);
                        var sourceDoctorUserId = consent.GetType().GetProperty("SOURCE_USR_ID").GetValue(consent, null);
                        sourceDictionary[(int)sourceDoctorId] = (Guid)sourceDoctorUserId;
                        //GetDestDoctorUserId
                        var destinationDoctorId = consent.GetType().GetProperty("DESTINATION_DOC_ID").GetValue(consent, null);
                        var destinationDoctorUserId = consent.GetType().GetProperty("DESTINATION_USR_ID").GetValue(consent, null);
                        desDictionary[(int)destinationDoctorId] = (Guid)destinationDoctorUserId;
                        //GetInstitution
                        var institutionId = consent.GetType().GetProperty("INS_ID").GetValue(consent, null);
                        if (!institutionList.Contains((int)institutionId))
                        {
                            institutionList.Add((int)institutionId);
                        }
                    }
                    Dictionary <int,string> dictInstitution = new Dictionary<int, string>();
                    // Any failure among the institution lookup and the two doctor-name lookups,
                    // including a null result, leaves DataNotFound and an empty list instead of
                    // partly filled models.
                    if (_institutionServices.GetInstitutionNameByIds(institutionList, token, out dictInstitution) == EnumerationUtils.ResponseCode.Success)
                    {
                        if (dictInstitution != null)
                        {
                            //GetDoctorName using user id
                            var sourceDoctorNames = _userServices.GetDoctorNames(sourceDictionary.Values.ToList(), token);
                            if (sourceDoctorNames != null)
                            {
                                var destinationDoctorNames = _userServices.GetDoctorNames(desDictionary.Values.ToList(), token);
                                if (destinationDoctorNames != null)
                                {
                                    // The rows are enumerated a second time here, so the source
                                    // passed in has to support being read more than once.
                                    foreach (var consent in consents)
                                    {
                                        ConsentModel consentDetail = new ConsentModel();
                                        consentDetail.Id = consent.GetType().GetProperty("COS_ID").GetValue(consent, null);
                                        consentDetail.PatientId = consent.GetType().GetProperty("PAT_ID").GetValue(consent, null);
                                        consentDetail.SourceDoctorId = consent.GetType().GetProperty("SOURCE_DOC_ID").GetValue(consent, null);
                                        consentDetail.DestinationDoctorId = consent.GetType().GetProperty("DESTINATION_DOC_ID").GetValue(consent, null);
                                        consentDetail.CreatedOn = consent.GetType().GetProperty("CON_CreatedOn").GetValue(consent, null);
                                        consentDetail.CreatedBy = consent.GetType().GetProperty("CON_CreatedBy").GetValue(consent, null);
                                        consentDetail.StatusId = consent.GetType().GetProperty("CST_ID").GetValue(consent, null);
                                        consentDetail.StatusName = consent.GetType().GetProperty("CST_Status_Label").GetValue(consent, null);
                                        consentDetail.StatusChangedOn = consent.GetType().GetProperty("COS_StatusChangedOn").GetValue(consent, null);
                                        consentDetail.UpdatedBy = consent.GetType().GetProperty("COS_UpdatedBy").GetValue(consent, null);
                                        consentDetail.DocumentPath = consent.GetType().GetProperty("COS_Document_Path").GetValue(consent, null);
                                        consentDetail.RejectedReason = consent.GetType().GetProperty("COS_Rejected_Reason").GetValue(consent, null);
                                        consentDetail.MovementStatus = consent.GetType().GetProperty("COS_Movement_Status").GetValue(consent, null);
                                        consentDetail.Description = consent.GetType().GetProperty("COS_Description").GetValue(consent, null);
                                        consentDetail.InstitutionId = consent.GetType().GetProperty("INS_ID").GetValue(consent, null);
                                        // Names are read by key from the batched lookups; with a
                                        // Dictionary, an institution id absent from the returned
                                        // names makes the indexer throw KeyNotFoundException,
                                        // which is rethrown to the caller.
                                        consentDetail.InstitutionName = dictInstitution[consent.GetType().GetProperty("INS_ID").GetValue(consent, null)];
                                        consentDetail.SourceDoctorName = sourceDoctorNames[consent.GetType().GetProperty("SOURCE_USR_ID").GetValue(consent, null)];
                                        consentDetail.DestinationDoctorName = destinationDoctorNames[consent.GetType().GetProperty("DESTINATION_USR_ID").GetValue(consent, null)];
                                        consentDetail.UpdatedOn = consent.GetType().GetProperty("COS_Updated_On").GetValue(consent, null);
                                        // The file name is derived from the same document path
                                        // read above, so a path that does not end in the expected
                                        // timestamp pattern makes the whole mapping throw.
                                        consentDetail.FileName = GetConsentDocumentUploadedFileName(consent.GetType().GetProperty("COS_Document_Path").GetValue(consent, null));
                                        consentList.Add(consentDetail);
                                    }
                                    responseCode = EnumerationUtils.ResponseCode.Success;
                                }
                            }
                        }
                    }
                }
                return responseCode;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
