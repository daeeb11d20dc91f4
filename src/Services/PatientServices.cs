/*
 * Joins local patient rows to patient records held by a remote SOAP service. Each read builds a
 * dictionary from remote id to local PAT_Id, fetches remote records and keeps those whose
 * IdPatient is a key. It then builds PatientModel objects that carry the local key. Every remote
 * call reads DefaultInstitutionId, CyberenLogin and CyberenPwd from app settings and opens a new
 * SOAP client. Each reply is a JSON envelope whose success flag, Code and Message decide the
 * result, with Code NoContent meaning no match. Writes go remote first: AddPatient searches,
 * creates remotely, creates an account and then the local row, and EditPatient saves remotely,
 * then updates the account, then the local rows.
 */
namespace JalneLia.Services
{
    #region "Imports"

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Configuration;
    using System.Text;
    using JalneLia.Services.Interfaces;
    using JalneLia.Services.TalvolixBackOffice;
    using JalneLia.UnitOfWork;
    using JalneLia.Enumerations;
    using JalneLia.DTO.Cyberen;
    using System.Net;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using JalneLia.DTO;
    using JalneLia.DTO.TalvolixBackOffice;
    using JalneLia.ServiceCyberen;
    using CyberenReturn = JalneLia.Utils.Cyberen.CyberenReturn;

    #endregion
    /// <summary>
    /// Service over patients that live in two stores: the local PAT_Patient row holds the link
    /// (PAT_ShareId is the remote IdPatient, USR_ID the user account, PAT_Id the local key) and a
    /// copy of the details it was registered with, while reads fetch names, birth date, address and
    /// contact details from the FendeLixWs SOAP service on each call. Every read joins the two by
    /// PAT_ShareId, so a remote patient with no local row is never returned.
    /// </summary>
    public class PatientServices : IPatientServices
    {
        #region "Attributes"

        /// <summary>
        /// Shared by every method of this instance; the write methods call Commit on it, and later
        /// calls on the same instance go through the same object.
        /// </summary>
        UnitOfWork _unitOfWork = new UnitOfWork();
        /// <summary>
        /// Creates, reads and updates the account that a patient row points to through USR_ID;
        /// AddPatient and EditPatient only write local rows when its calls succeed.
        /// </summary>
        UserServices _userServices = new UserServices();
        /// <summary>
        /// Answers institution membership questions for user ids; AddPatient,
        /// GetPatientsByDoctorInstitution and GetPatientsByInstitutionId depend on it.
        /// </summary>
        InstitutionServices _institutionServices = new InstitutionServices();
        RoleService _roleServices = new RoleService();
        /// <summary>
        /// Sends the HTML invitation built in SendSignupMail.
        /// </summary>
        MailServices _mailServices = new MailServices();
        /// <summary>
        /// Cache for Talvolix_ExpertAPI, filled on first read.
        /// </summary>
        string _talvolixExpertAPI = "";

        /// <summary>
        /// Get Talvolix Expert Application Programming Interface from configuration file
        /// </summary>
        public string Talvolix_ExpertAPI
        {
            get
            {
                // The setting is read at most once per instance while the cache still holds its
                // starting value. If the setting is missing, AppSettings gives null, which differs
                // from the starting value, so later reads return null without reading again.
                if (_talvolixExpertAPI == "")
                {
                    // EditPatient passes this value to the CultureBusiness object it builds.
                    _talvolixExpertAPI = ConfigurationManager.AppSettings["ExpertAPI"];
                }
                return _talvolixExpertAPI;
            }
        }

        #endregion

        #region "User Services"

        /// <summary>
        /// Get Patients For Appointments
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="patientList"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetPatientForAppointments(Guid Token, out List<PatientModel> patientList)
        {
            try
            {
                // Starts as an empty list, so a caller gets a list on every return path, not null.
                patientList = new List<PatientModel>();
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                // These are user ids (USR_ID), not patient keys; a null list leaves DataNotFound
                // with the empty list.
                List<Guid> patientIdList = _userServices.GetPatientsForAppointments(Token);
                if (patientIdList != null)
                {
                    // Maps remote id (PAT_ShareId) to local PAT_Id. Add throws ArgumentException
                    // if two users' rows share a PAT_ShareId, and the catch below passes that on
                    // to the caller.
                    Dictionary<int, int> patientDictionary = new Dictionary<int, int>();
                    foreach (var eachPatientId in patientIdList)
                    {
                        // Only the first local row per user is used; users with no row are
                        // skipped.
                        PAT_Patient patientData = _unitOfWork.PatientRepository.FindBy(e => e.USR_ID == eachPatientId).FirstOrDefault();
                        if (patientData != null)
                        {
                            patientDictionary.Add(patientData.PAT_ShareId, patientData.PAT_Id);
                        }
                    }
                    // int.Parse throws if DefaultInstitutionId is missing or not an integer; every
                    // remote call in this class reads the settings the same way.
                    int defaultInstitutionId = int.Parse(ConfigurationManager.AppSettings["DefaultInstitutionId"]);
                    string login = ConfigurationManager.AppSettings["CyberenLogin"];
                    string pwd = ConfigurationManager.AppSettings["CyberenPwd"];
                    FendeLixWsSoapClient cyberenService = new FendeLixWsSoapClient();
                    // Fetches every remote patient of the default institution in one call and
                    // filters locally, so there is one remote call however many ids were asked
                    // for.
                    CyberenReturn cyberenReturnObject = JsonConvert.DeserializeObject<CyberenReturn>(cyberenService.GetAllPatients(login, pwd, defaultInstitutionId));
                    if (cyberenReturnObject.success)
                    {
                        // A NoContent reply still ends as Success here, with patientList left
                        // empty.
                        if (cyberenReturnObject.Code != (int)HttpStatusCode.NoContent)
                        {
                            // Dates in the message are parsed as day/month/year. Remote patients
                            // whose IdPatient is not a key are dropped, e.g. map {17:3, 42:8} and
                            // remote ids 17, 42, 99 keep 17 and 42.
                            List<CyberenPatient> cyberenPatientList = JsonConvert.DeserializeObject<List<CyberenPatient>>(cyberenReturnObject.Message, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy" }).Where(pat => patientDictionary.ContainsKey(pat.IdPatient)).ToList();
                            // The local key from the map goes into each model, so remote patient
                            // 42 above gets Id 8.
                            patientList = cyberenPatientList.Select(p => new PatientModel(p, _unitOfWork.GenderRepository, _unitOfWork.CountryRepository, patientDictionary[p.IdPatient])).ToList();
                        }
                        responseCode = EnumerationUtils.ResponseCode.Success;
                    }
                }
                return responseCode;
            }
            catch (Exception e)
            {
                // Any exception, such as a failed SOAP call or JSON that cannot be parsed, goes
                // back to the caller.
                throw e;
            }
        }


        /// <summary>
        /// Get Patient Name for the given patient Ids list
        /// </summary>
        /// <param name="patientIdList">patient id list</param>
        /// <returns>dictionary of patient name with id as key</returns>
        public Dictionary<int, string> GetPatientName(List<int> patientIdList)
        {
            try
            {
                // Ids whose local row is missing or whose remote lookup fails are left out, so the
                // result can have fewer entries than the input.
                Dictionary<int, string> patientNamesDictionary = new Dictionary<int, string>();
                int defaultInstitutionId = int.Parse(ConfigurationManager.AppSettings["DefaultInstitutionId"]);
                string login = ConfigurationManager.AppSettings["CyberenLogin"];
                string pwd = ConfigurationManager.AppSettings["CyberenPwd"];
                FendeLixWsSoapClient cyberenService = new FendeLixWsSoapClient();
                // One remote call per id. A repeated id is looked up again and overwrites its
                // entry through the indexer instead of throwing.
                foreach (var eachPatientId in patientIdList)
                {
                    PAT_Patient patientData = _unitOfWork.PatientRepository.FindBy(e => e.PAT_Id == eachPatientId).FirstOrDefault();
                    if (patientData != null)
                    {
                        // Looks up by the remote id stored on the local row, not by the local id
                        // that was passed in.
                        CyberenReturn cyberenReturnObject = JsonConvert.DeserializeObject<CyberenReturn>(cyberenService.GetPatientById(login, pwd, patientData.PAT_ShareId));

                        if (cyberenReturnObject.success)
                        {
                            PatientModel patient = new PatientModel(JsonConvert.DeserializeObject<CyberenPatient>(cyberenReturnObject.Message, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy" }), _unitOfWork.GenderRepository, _unitOfWork.CountryRepository, eachPatientId);
                            // Joined with one space; a null first name adds nothing, so null and
                            // Smith give " Smith".
                            patientNamesDictionary[eachPatientId] = patient.FirstName + " " + patient.LastName;
                        }
                    }
                }
                return patientNamesDictionary;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get all patients in talvolix along with Medical Details
        /// </summary>
        /// <param name="listPatientsTalvolix">List of Patient Model</param>
        /// <returns>Response Code</returns>
        public EnumerationUtils.ResponseCode GetAllPatients(out List<PatientModel> listPatientsTalvolix)
        {
            try
            {
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                // Stays null unless the remote call succeeds with content, so callers must check
                // for Success before using it.
                listPatientsTalvolix = null;
                // All local rows keyed by PAT_ShareId; ToDictionary throws ArgumentException if
                // two rows share one, which fails the whole call.
                Dictionary<int, int> patientDictionary = _unitOfWork.PatientRepository.GetAll().ToDictionary(e => e.PAT_ShareId, e => e.PAT_Id);

                int defaultInstitutionId = int.Parse(ConfigurationManager.AppSettings["DefaultInstitutionId"]);
                string login = ConfigurationManager.AppSettings["CyberenLogin"];
                string pwd = ConfigurationManager.AppSettings["CyberenPwd"];
                FendeLixWsSoapClient cyberenService = new FendeLixWsSoapClient();

                CyberenReturn cyberenReturnObject = JsonConvert.DeserializeObject<CyberenReturn>(cyberenService.GetAllPatients(login, pwd, defaultInstitutionId));

                // A failed call and a NoContent reply both leave DataNotFound, unlike
                // GetPatientForAppointments, which reports Success on NoContent.
                if (cyberenReturnObject.success)
                {
                    if (cyberenReturnObject.Code != (int)HttpStatusCode.NoContent)
                    {
                        // Dates are parsed day/month/year; remote patients with no local row are
                        // dropped.
                        List<CyberenPatient> cyberenPatientList = JsonConvert.DeserializeObject<List<CyberenPatient>>(cyberenReturnObject.Message, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy" }).Where(pat => patientDictionary.ContainsKey(pat.IdPatient)).ToList();
                        listPatientsTalvolix = cyberenPatientList.Select(p => new PatientModel(p, _unitOfWork.GenderRepository, _unitOfWork.CountryRepository, patientDictionary[p.IdPatient])).ToList();
                        responseCode = EnumerationUtils.ResponseCode.Success;
                    }
                }
                return responseCode;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Find Patient
        /// </summary>
        /// <param name="search">Patient Search</param>
        /// <param name="patientList">List of Patient Model</param>
        /// <returns>Response Code</returns>
        public EnumerationUtils.ResponseCode FindPatientFromModel(PatientSearchQueryModel search, out List<PatientModel> patientList)
        {
            try
            {
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                patientList = new List<PatientModel>();
                int defaultInstitutionId = int.Parse(ConfigurationManager.AppSettings["DefaultInstitutionId"]);
                string login = ConfigurationManager.AppSettings["CyberenLogin"];
                string pwd = ConfigurationManager.AppSettings["CyberenPwd"];
                // Loaded before the search so the remote matches can be cut down to linked
                // patients. Duplicate PAT_ShareId values make ToDictionary throw.
                Dictionary<int, int> patientDictionary = _unitOfWork.PatientRepository.GetAll().ToDictionary(e => e.PAT_ShareId, e => e.PAT_Id);
                FendeLixWsSoapClient cyberenService = new FendeLixWsSoapClient();
                // Searches by last name, first name, birth date and country, with the third and
                // sixth arguments passed as null. Birth is sent as the text its ToString gives.
                CyberenReturn cyberenPatientsObject = JsonConvert.DeserializeObject<CyberenReturn>(cyberenService.GetPatients(login, pwd, defaultInstitutionId, search.Lastname, search.Firstname, null, search.Birth.ToString(), null, search.Country));
                // A failed call maps to ServiceUnavailable, while NoContent leaves DataNotFound
                // with an empty list, so callers can tell an outage from no match.
                if (!cyberenPatientsObject.success)
                {
                    responseCode = EnumerationUtils.ResponseCode.ServiceUnavailable;
                }
                else if (cyberenPatientsObject.Code != (int)HttpStatusCode.NoContent)
                {
                    // Remote matches with no local row are dropped. If all of them are dropped,
                    // the result is still Success with an empty list.
                    List<CyberenPatient> cyberenPatientList = JsonConvert.DeserializeObject<List<CyberenPatient>>(cyberenPatientsObject.Message, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy" }).Where((pat)=> patientDictionary.ContainsKey(pat.IdPatient)).ToList();
                    patientList = cyberenPatientList.Select(e => new PatientModel(e, _unitOfWork.GenderRepository, _unitOfWork.CountryRepository, patientDictionary[e.IdPatient])).ToList();
                    responseCode = EnumerationUtils.ResponseCode.Success;
                }
                return responseCode;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get Patient Details By UserId
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="patient">User Model</param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetPatientByUserId(Guid userId, out PatientModel patient)
        {
            try
            {
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                // An empty model is returned on every path that does not succeed, so the out value
                // is never null.
                patient = new PatientModel();
                // A local row with PAT_ShareId 0 or less has no remote record to fetch and gives
                // DataNotFound.
                PAT_Patient talvolixPatient = _unitOfWork.PatientRepository.FindBy(e => e.USR_ID == userId).FirstOrDefault();
                if (talvolixPatient != null && talvolixPatient.PAT_ShareId > 0)
                {
                    int defaultInstitutionId = int.Parse(ConfigurationManager.AppSettings["DefaultInstitutionId"]);
                    string login = ConfigurationManager.AppSettings["CyberenLogin"];
                    string pwd = ConfigurationManager.AppSettings["CyberenPwd"];
                    FendeLixWsSoapClient cyberenService = new FendeLixWsSoapClient();
                    // Only this one patient is fetched by remote id, not the whole institution
                    // list that the list methods load.
                    CyberenReturn cyberenPatientObject = JsonConvert.DeserializeObject<CyberenReturn>(cyberenService.GetPatientById(login, pwd, talvolixPatient.PAT_ShareId));
                    if (!cyberenPatientObject.success)
                    {
                        // Returns early with the empty model set above.
                        return EnumerationUtils.ResponseCode.ServiceUnavailable;
                    }
                    CyberenPatient cyberenPatient = JsonConvert.DeserializeObject<CyberenPatient>(cyberenPatientObject.Message, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy" });

                    // Remote data fill the personal fields. The account id and the last-update
                    // fields are then copied from the local row.
                    patient = new PatientModel(cyberenPatient, _unitOfWork.GenderRepository, _unitOfWork.CountryRepository, talvolixPatient.PAT_Id);
                    patient.USR_ID = talvolixPatient.USR_ID;
                    patient.UpdatedBy = talvolixPatient.PAT_UpdatedBy;
                    patient.UpdatedDate = talvolixPatient.PAT_UpdatedDate;

                    // Medical details are read only from the local table. With no row, the model
                    // keeps whatever MedicalDetails the constructor set and the result is still
                    // Success.
                    PMD_PatientMedicalDetails patientMedicalDetailsData = _unitOfWork.PatientMedicalDetailsRepository.FindBy(e => e.PAT_ID == talvolixPatient.PAT_Id).FirstOrDefault();
                    if (patientMedicalDetailsData != null)
                    {
                        patient.MedicalDetails = new PatientMedicalDetailsModel(patientMedicalDetailsData);
                    }
                    responseCode = EnumerationUtils.ResponseCode.Success;
                }
                return responseCode;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get Patient Details By PatientId
        /// </summary>
        /// <param name="patientId">Patient Id</param>
        /// <param name="patient">User Model</param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetPatientByPatientId(int patientId, out PatientModel patient)
        {
            try
            {
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                patient = new PatientModel();
                // Same steps as GetPatientByUserId, except that the local row is found here by its
                // key PAT_Id instead of by user id.
                PAT_Patient talvolixPatient = _unitOfWork.PatientRepository.FindBy(e => e.PAT_Id == patientId).FirstOrDefault();
                if (talvolixPatient != null && talvolixPatient.PAT_ShareId > 0)
                {
                    int defaultInstitutionId = int.Parse(ConfigurationManager.AppSettings["DefaultInstitutionId"]);
                    string login = ConfigurationManager.AppSettings["CyberenLogin"];
                    string pwd = ConfigurationManager.AppSettings["CyberenPwd"];
                    FendeLixWsSoapClient cyberenService = new FendeLixWsSoapClient();
                    CyberenReturn cyberenPatientObject = JsonConvert.DeserializeObject<CyberenReturn>(cyberenService.GetPatientById(login, pwd, talvolixPatient.PAT_ShareId));
                    if (!cyberenPatientObject.success)
                    {
                        return EnumerationUtils.ResponseCode.ServiceUnavailable;
                    }
                    CyberenPatient cyberenPatient = JsonConvert.DeserializeObject<CyberenPatient>(cyberenPatientObject.Message, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy" });

                    patient = new PatientModel(cyberenPatient, _unitOfWork.GenderRepository, _unitOfWork.CountryRepository, talvolixPatient.PAT_Id);
                    patient.USR_ID = talvolixPatient.USR_ID;
                    patient.UpdatedBy = talvolixPatient.PAT_UpdatedBy;
                    patient.UpdatedDate = talvolixPatient.PAT_UpdatedDate;

                    PMD_PatientMedicalDetails patientMedicalDetailsData = _unitOfWork.PatientMedicalDetailsRepository.FindBy(e => e.PAT_ID == talvolixPatient.PAT_Id).FirstOrDefault();
                    if (patientMedicalDetailsData != null)
                    {
                        patient.MedicalDetails = new PatientMedicalDetailsModel(patientMedicalDetailsData);
                    }
                    responseCode = EnumerationUtils.ResponseCode.Success;
                }
                return responseCode;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// get PatientMedicalDetails By PatientId
        /// </summary>
        /// <param name="patientId">Patient Id</param>
        /// <param name="patientMedicalDetails">PatientMedicalDetailsModel</param>
        /// <returns>Response Code</returns>
        public EnumerationUtils.ResponseCode GetPatientMedicalDetailsByPatientId(int patientId, out PatientMedicalDetailsModel patientMedicalDetails)
        {
            try
            {
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                patientMedicalDetails = new PatientMedicalDetailsModel();
                // Reads only the local table, with no remote call, and patientId is the local
                // PAT_Id. A missing row gives DataNotFound and an empty model, never null.
                PMD_PatientMedicalDetails patientMedicalDetailsData = _unitOfWork.PatientMedicalDetailsRepository.FindBy(e => e.PAT_ID == patientId).FirstOrDefault();
                if (patientMedicalDetailsData != null)
                {
                    patientMedicalDetails = new PatientMedicalDetailsModel(patientMedicalDetailsData);
                    responseCode = EnumerationUtils.ResponseCode.Success;
                }
                return responseCode;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get Patients By DoctorId
        /// </summary>
        /// <param name="doctorId">doctor Id</param>
        /// <param name="patientList">List of Patient Model</param>
        /// <returns>EnumerationUtils.ResponseCode</returns>
        public EnumerationUtils.ResponseCode GetPatientsByDoctorInstitution(int doctorId, int instituteId, Guid token, out List<PatientModel> patientList)
        {
            // consultationServices supplies each patient's last consultation date in the loop
            // below.
            ConsultationServices consultationServices = new ConsultationServices();
            DoctorServices doctorServices = new DoctorServices();
            try
            {
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                patientList = new List<PatientModel>();
                // An unknown doctor id gives DataNotFound and an empty list without any remote
                // call.
                DOC_Doctor doctor = _unitOfWork.DoctorRepository.FindBy(e => e.DOC_Id == doctorId).FirstOrDefault();
                if (doctor != null)
                {
                    // First source: patients whose PAT_CreatedBy is the doctor's user id.
                    // AddPatient stores the caller's UpdatedBy as PAT_CreatedBy, so this finds
                    // patients that this user registered.
                    var allPatientsCreatedByDoctor = _unitOfWork.PatientRepository.FindBy(e => e.PAT_CreatedBy == doctor.USR_Id).ToList();
                    List<PAT_Patient> patientCreatedByDoctor = new List<PAT_Patient>();

                    if (allPatientsCreatedByDoctor != null && allPatientsCreatedByDoctor.Any())
                    {
                        List<Guid> patientUserIdList = new List<Guid>();

                        foreach (PAT_Patient eachPatient in allPatientsCreatedByDoctor)
                        {
                            patientUserIdList.Add(eachPatient.USR_ID);
                        }

                        List<Guid> patientUserIdListInsititution = null;
                        // Keeps only the created patients whose accounts belong to the given
                        // institution. On any other result code the created list stays empty.
                        if(_institutionServices.CheckPatientUserIdsInInstitutitonId(patientUserIdList, instituteId, token, out patientUserIdListInsititution) == EnumerationUtils.ResponseCode.Success)
                        {
                            if (patientUserIdListInsititution != null && patientUserIdListInsititution.Any())
                            {
                                foreach (Guid eachPatientUserId in  patientUserIdListInsititution)
                                {
                                    // Each row is looked up again by user id, and when a user has
                                    // several rows only the first is kept.
                                    PAT_Patient patientData = _unitOfWork.PatientRepository.FindBy(e => e.USR_ID == eachPatientUserId).FirstOrDefault();
                                    patientCreatedByDoctor.Add(patientData);
                                }
                            }
                        }
                    }

                    // Second source: patients that the repository links to this doctor in this
                    // institution.
                    List<PAT_Patient> doctorInstitutionPatients = _unitOfWork.PatientRepository.GetByDoctorIdInstitutionId(doctorId, instituteId, doctor.USR_Id);

                    // Union by PAT_Id with created patients first, e.g. created [1, 2] and
                    // institution [2, 3] give [1, 2, 3]. The All check scans the created list once
                    // per institution patient.
                    List<PAT_Patient> doctorPatients = new List<PAT_Patient>(patientCreatedByDoctor);
                    doctorPatients.AddRange(doctorInstitutionPatients.Where(p2 => patientCreatedByDoctor.All(p1 =>  p1.PAT_Id != p2.PAT_Id)));
                                        
                    // Three maps keyed by remote id. A PAT_ShareId that appears on two different
                    // local rows makes ToDictionary throw.
                    Dictionary<int, int> patientDictionary = doctorPatients.ToDictionary(e => e.PAT_ShareId, e => e.PAT_Id);

                    Dictionary<int, Guid> userDictionary = doctorPatients.ToDictionary(e => e.PAT_ShareId, e => e.USR_ID);
                    Dictionary<int, DateTime> dateDictionary = doctorPatients.ToDictionary(e => e.PAT_ShareId, e => e.PAT_UpdatedDate);
                    int defaultInstitutionId = int.Parse(ConfigurationManager.AppSettings["DefaultInstitutionId"]);
                    string login = ConfigurationManager.AppSettings["CyberenLogin"];
                    string pwd = ConfigurationManager.AppSettings["CyberenPwd"];
                    FendeLixWsSoapClient cyberenService = new FendeLixWsSoapClient();
                    // The whole remote institution list is fetched once and then cut down to this
                    // doctor's patients through the map.
                    CyberenReturn cyberenReturnObject = JsonConvert.DeserializeObject<CyberenReturn>(cyberenService.GetAllPatients(login, pwd, defaultInstitutionId));
                    if (cyberenReturnObject.success)
                    {
                        // NoContent still gives Success with an empty list.
                        if (cyberenReturnObject.Code != (int)HttpStatusCode.NoContent)
                        {
                            List<CyberenPatient> cyberenPatientList = JsonConvert.DeserializeObject<List<CyberenPatient>>(cyberenReturnObject.Message, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy" }).Where(pat => patientDictionary.ContainsKey(pat.IdPatient)).ToList();
                            patientList = cyberenPatientList.Select(p => new PatientModel(p, _unitOfWork.GenderRepository, _unitOfWork.CountryRepository, patientDictionary[p.IdPatient])).ToList();
                            if (patientList != null)
                            {
                                foreach (var eachPatient in patientList)
                                {
                                    DateTime? lastConsultationDate = null;
                                    // If the consultation lookup does not succeed, LastVisitDate
                                    // keeps the constructor's value. On Success with no date, the
                                    // local PAT_UpdatedDate is used as the last visit.
                                    if (consultationServices.GetLastConsultationDate(eachPatient.Id, out lastConsultationDate) == EnumerationUtils.ResponseCode.Success)
                                    {
                                        if (lastConsultationDate != null)
                                        {
                                            eachPatient.LastVisitDate = (DateTime)lastConsultationDate;
                                        }
                                        else
                                        {

                                            eachPatient.LastVisitDate = dateDictionary[eachPatient.ShareId];
                                        }
                                    }

                                    // Set from the local row for every patient, whatever the
                                    // consultation lookup returned.
                                    eachPatient.UpdatedDate = dateDictionary[eachPatient.ShareId];
                                    eachPatient.USR_ID = userDictionary[eachPatient.ShareId];
                                }
                            }
                        }
                        responseCode = EnumerationUtils.ResponseCode.Success;
                    }

                }
                return responseCode;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get all patients in the given institution
        /// </summary>
        /// <param name="instituteId"></param>
        /// <param name="patientList"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetPatientsByInstitutionId(int instituteId, Guid token, out List<PatientModel> patientList)
        {
            ConsultationServices consultationServices = new ConsultationServices();
            try
            {
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                patientList = new List<PatientModel>();
                List<Guid> patientUserIdList = new List<Guid>();
                // Membership comes back as user ids. Any result other than Success, or an empty
                // list, leaves DataNotFound and makes no remote call.
                if (_institutionServices.GetPatientsByInstitutitonId(instituteId, token, out patientUserIdList) == EnumerationUtils.ResponseCode.Success)
                {
                    if (patientUserIdList != null && patientUserIdList.Any())
                    {
                        // The same filter runs as three queries, one per map. All three are keyed
                        // by PAT_ShareId and throw if it repeats.
                        Dictionary<int, int> patientDictionary = _unitOfWork.PatientRepository.FindBy(e => patientUserIdList.Contains(e.USR_ID)).ToDictionary(e => e.PAT_ShareId, e => e.PAT_Id);

                        Dictionary<int, Guid> userDictionary = _unitOfWork.PatientRepository.FindBy(e => patientUserIdList.Contains(e.USR_ID)).ToDictionary(e => e.PAT_ShareId, e => e.USR_ID);
                        Dictionary<int, DateTime> dateDictionary = _unitOfWork.PatientRepository.FindBy(e => patientUserIdList.Contains(e.USR_ID)).ToDictionary(e => e.PAT_ShareId, e => e.PAT_UpdatedDate);
                        int defaultInstitutionId = int.Parse(ConfigurationManager.AppSettings["DefaultInstitutionId"]);
                        string login = ConfigurationManager.AppSettings["CyberenLogin"];
                        string pwd = ConfigurationManager.AppSettings["CyberenPwd"];
                        FendeLixWsSoapClient cyberenService = new FendeLixWsSoapClient();
                        CyberenReturn cyberenReturnObject = JsonConvert.DeserializeObject<CyberenReturn>(cyberenService.GetAllPatients(login, pwd, defaultInstitutionId));
                        if (cyberenReturnObject.success)
                        {
                            if (cyberenReturnObject.Code != (int)HttpStatusCode.NoContent)
                            {
                                List<CyberenPatient> cyberenPatientList = JsonConvert.DeserializeObject<List<CyberenPatient>>(cyberenReturnObject.Message, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy" }).Where(pat => patientDictionary.ContainsKey(pat.IdPatient)).ToList();
                                // This six-argument constructor is given the user id and update
                                // date directly, unlike the other list methods.
                                patientList = cyberenPatientList.Select(p => new PatientModel(p, _unitOfWork.GenderRepository, _unitOfWork.CountryRepository, patientDictionary[p.IdPatient], userDictionary[p.IdPatient], dateDictionary[p.IdPatient])).ToList();

                                if (patientList != null)
                                {
                                    
                                    foreach (var eachPatient in patientList)
                                    {
                                        DateTime? lastConsultationDate = null;
                                        // When the lookup succeeds with no date, the model's
                                        // UpdatedDate is used as last visit. It is read before the
                                        // line below sets it again from the map.
                                        if (consultationServices.GetLastConsultationDate(eachPatient.Id, out lastConsultationDate) == EnumerationUtils.ResponseCode.Success)
                                        {
                                            if (lastConsultationDate != null)
                                            {
                                                eachPatient.LastVisitDate = (DateTime)lastConsultationDate;
                                            }
                                            else
                                            {

                                                eachPatient.LastVisitDate = eachPatient.UpdatedDate;
                                            }
                                        }

                                        eachPatient.UpdatedDate = dateDictionary[eachPatient.ShareId];
                                        eachPatient.USR_ID = userDictionary[eachPatient.ShareId];
                                    }
                                    // Success is set only inside the content branch, so a
                                    // NoContent reply leaves DataNotFound here, unlike
                                    // GetPatientsByDoctorInstitution.
                                    responseCode = EnumerationUtils.ResponseCode.Success;
                                }                          
                            }
                        }
                    }
                }
                return responseCode;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion "Doctor Services"



        /// <summary>
        /// Create a Talvolix Patient
        /// </summary>
        /// <param name="instituteId">Institute Id</param>
        /// <param name="token">token</param>
        /// <param name="patient">Patient Details</param>
        /// <param name="patientId">Patient Id output</param>
        /// <param name="patientUserId">New User Id</param>
        /// <returns>Response Code</returns>
        public EnumerationUtils.ResponseCode AddPatient(int instituteId, Guid token, PatientModel patient, out int patientId, out Guid patientUserId)
        {
            try
            {
                // Result codes: Success means created. UserExistsInCurrentInstitution or
                // UserExistsInAnotherInstitution means a remote match was found and was not
                // created again. ServiceUnavailable means remote creation failed. DataNotFound
                // means the user could not be created, the search returned no message or its
                // first match has no local row.
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                // The out values stay 0 and Guid.Empty unless a local row is created or matched.
                patientId = 0;
                patientUserId = new Guid();
                int cyberenPatientId = -1;
                FendeLixWsSoapClient cyberenService = new FendeLixWsSoapClient();
                StringBuilder stringBuilder = new StringBuilder();
                int defaultInstitutionId = int.Parse(ConfigurationManager.AppSettings["DefaultInstitutionId"]);
                string login = ConfigurationManager.AppSettings["CyberenLogin"];
                string pwd = ConfigurationManager.AppSettings["CyberenPwd"];
                // Birth date as text for the duplicate search, e.g. 5 March 1980 gives "Wed, 05
                // Mar 1980 00:00:00 " under an English culture, trailing space included. Day and
                // month names follow the current culture.
                string formattedDate = string.Format("{0:ddd, dd MMM yyyy HH:mm:ss }", patient.DateOfBirth);
                // Remote record built from the input. Country and gender -1 are sent as the
                // four-letter text null, and other ids are looked up and sent by name. The social
                // security value fills both Number and PatientReference, and a null zip code
                // becomes PostalCode -1.
                CyberenPatient cyberenPatient = new CyberenPatient
                {
                    Birthdate = patient.DateOfBirth,
                    Box = null,
                    City = patient.City,
                    Country = patient.Country != -1 ? _unitOfWork.CountryRepository.GetById(patient.Country).CNT_Name : "null",
                    EmailAddress = patient.Email,
                    FileReference = null,
                    Firstname = patient.FirstName,
                    Gender = patient.Gender != -1 ? _unitOfWork.GenderRepository.GetById(patient.Gender).GEN_Name : "null",
                    InstitutionId = defaultInstitutionId,
                    Name = patient.LastName,
                    Niss = null,
                    Number = patient.SocialSecurity,
                    PatientReference = patient.SocialSecurity,
                    PhoneNumber = patient.Telephone,
                    PostalCode = patient.ZipCode != null ? (int)patient.ZipCode : -1,
                    Street = patient.Address1
                };
                // Duplicate check before creation, searching by last name, first name, social
                // security value, formatted birth date and country. Only a NoContent code leads to
                // creation, and the success flag plays no part in this choice.
                CyberenReturn cyberenServiceObject = JsonConvert.DeserializeObject<CyberenReturn>(cyberenService.GetPatients(login, pwd, defaultInstitutionId, cyberenPatient.Name, cyberenPatient.Firstname, cyberenPatient.Number, formattedDate, "", cyberenPatient.Country));
                if (cyberenServiceObject.Code == (int)HttpStatusCode.NoContent)
                {
                    // The remote record is created first; the account and the local row below are
                    // written only after it exists.
                    CyberenReturn cyberenPatientCreationResult = JsonConvert.DeserializeObject<CyberenReturn>(cyberenService.CreatePatient(login, pwd, JsonConvert.SerializeObject(cyberenPatient)));
                    if (!cyberenPatientCreationResult.success)
                    {
                        stringBuilder.AppendLine(JalneLia.Utils.Cyberen.GetCodeMessage(cyberenPatientCreationResult.Code).Message);
                        return EnumerationUtils.ResponseCode.ServiceUnavailable;
                    }
                    CyberenPatient cyberenPatientRecord = JsonConvert.DeserializeObject<CyberenPatient>(cyberenPatientCreationResult.Message, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy" });
                    // The remote id from the creation reply becomes PAT_ShareId, the link every
                    // read method joins on.
                    cyberenPatientId = cyberenPatientRecord.IdPatient;
                    List<int> defaultInstitution = new List<int>();
                    defaultInstitution.Add(instituteId);
                    // The account gets the Patient role, is active, and is attached to
                    // instituteId, not to the default remote institution; its name, email, login
                    // and password are left blank.
                    BackOfficeUserModel talvolixUserData = new BackOfficeUserModel
                    {
                        LastName = "",
                        FirstName = "",
                        Email = "",
                        Password = "",
                        IsActive = true,
                        IsAD = false,
                        IsAdmin = false,
                        Login = "",
                        roleValue = (int)EnumerationUtils.Role.Patient,
                        institutions = defaultInstitution
                    };
                    // Guid.Empty means the account was not created. No local row is written then,
                    // and the result stays DataNotFound with Guid.Empty as patientUserId.
                    patientUserId = _userServices.SetUserDetails(talvolixUserData, token);
                    if (patientUserId != Guid.Empty)
                    {
                        // Local copy of the registration data, linked to the remote id and the new
                        // account. The input's UpdatedBy also fills PAT_CreatedBy, which
                        // GetPatientsByDoctorInstitution later matches against the doctor's user
                        // id.
                        PAT_Patient talvolixPatient = new PAT_Patient
                        {
                            PAT_ShareId = cyberenPatientId,
                            USR_ID = patientUserId,
                            GEN_Id = patient.Gender,
                            CNT_Id = patient.Country,
                            PAT_Country = patient.Country != -1 ? cyberenPatient.Country : null,
                            PAT_FirstName = patient.FirstName,
                            PAT_LastName = patient.LastName,
                            PAT_BirthName = patient.BirthName,
                            PAT_DateOfBirth = patient.DateOfBirth,
                            PAT_Email = patient.Email,
                            PAT_Telephone = patient.Telephone,
                            PAT_Address1 = patient.Address1,
                            PAT_Address2 = patient.Address2,
                            PAT_Address3 = patient.Address3,
                            PAT_City = patient.City,
                            PAT_ZipCode = patient.ZipCode,
                            PAT_SocialSecurity = patient.SocialSecurity,
                            PAT_Occupation = patient.Occupation,
                            PAT_UpdatedDate = patient.UpdatedDate,
                            PAT_UpdatedBy = patient.UpdatedBy,
                            PAT_CreatedBy = patient.UpdatedBy
                        };
                        PAT_Patient newPatient = _unitOfWork.PatientRepository.Add(talvolixPatient);
                        // Committed before the medical row is built, because that row reads
                        // newPatient.PAT_Id.
                        _unitOfWork.Commit();
                        if (patient.MedicalDetails != null)
                        {
                            PMD_PatientMedicalDetails patientMedicalDetails = new PMD_PatientMedicalDetails
                            {
                                PMD_Height = patient.MedicalDetails.Height,
                                PMD_Weight = patient.MedicalDetails.Weight,
                                PAT_ID = newPatient.PAT_Id,
                                PMD_Allergy = patient.MedicalDetails.Allergy,
                                PMD_Drinking = patient.MedicalDetails.Drinking,
                                PMD_Smoking = patient.MedicalDetails.Smoking
                            };
                            _unitOfWork.PatientMedicalDetailsRepository.Add(patientMedicalDetails);
                        }
                        // Second commit, which saves the medical row when one was added.
                        _unitOfWork.Commit();
                        patientId = newPatient.PAT_Id;
                        responseCode = EnumerationUtils.ResponseCode.Success;
                    }
                }
                else if (cyberenServiceObject.Message != null)
                {
                    // Match branch: takes the first matching remote patient. If that remote
                    // patient has no local row, the result stays DataNotFound.
                    cyberenPatientId = (int)((dynamic)JsonConvert.DeserializeObject(cyberenServiceObject.Message))[0]["IdPatient"];
                    PAT_Patient talvolixPatientMatch = _unitOfWork.PatientRepository.FindBy(e => e.PAT_ShareId == cyberenPatientId).FirstOrDefault();
                    if (talvolixPatientMatch == null)
                    {
                        return EnumerationUtils.ResponseCode.DataNotFound;
                    }
                    // Both out values point at the existing patient, so callers get its ids
                    // although nothing was created.
                    patientUserId = talvolixPatientMatch.USR_ID;
                    patientId = talvolixPatientMatch.PAT_Id;
                    bool isUserBelongsToInstitution = false;
                    // Only the out flag is read. It starts false, so unless the check sets it to
                    // true, the result is UserExistsInAnotherInstitution.
                    _institutionServices.CheckUserExistsInInstitution(instituteId, talvolixPatientMatch.USR_ID, token, out isUserBelongsToInstitution);
                    if (isUserBelongsToInstitution)
                    {
                        responseCode = EnumerationUtils.ResponseCode.UserExistsInCurrentInstitution;
                    }
                    else
                    {
                        responseCode = EnumerationUtils.ResponseCode.UserExistsInAnotherInstitution;
                    }

                }
                return responseCode;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Edit Patient Details
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="patient">Patient</param>
        /// <returns>Response Code</returns>
        public EnumerationUtils.ResponseCode EditPatient(int patientId, Guid token, Guid userId, PatientModel patientDetail)
        {
            try
            {
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;

                // patientId is the local PAT_Id; the remote record is found through the row's
                // PAT_ShareId.
                PAT_Patient patient = _unitOfWork.PatientRepository.GetById(patientId);
                Guid patientUserId = patient.USR_ID;

                int cyberenPatientId = patient.PAT_ShareId;
                // A row with PAT_ShareId 0 is left unchanged and the result is DataNotFound.
                if (cyberenPatientId != 0)
                {
                    FendeLixWsSoapClient cyberenService = new FendeLixWsSoapClient();
                    int defaultInstitutionId = int.Parse(ConfigurationManager.AppSettings["DefaultInstitutionId"]);
                    string login = ConfigurationManager.AppSettings["CyberenLogin"];
                    string pwd = ConfigurationManager.AppSettings["CyberenPwd"];
                    // Builds the full remote record. Each field falls back to the local PAT_
                    // column when the incoming value is null, country and gender to the local ids
                    // when it is -1, and PostalCode to -1 when both zip codes are null.
                    CyberenPatient cyberenPatientRequestData = new CyberenPatient
                    {
                        IdPatient = cyberenPatientId,
                        Birthdate = patientDetail.DateOfBirth != null ? (DateTime)patientDetail.DateOfBirth : patient.PAT_DateOfBirth,
                        Box = null,
                        City = patientDetail.City == null ? patient.PAT_City : patientDetail.City,
                        Country = _unitOfWork.CountryRepository.GetById(patientDetail.Country != -1 ? patientDetail.Country : patient.CNT_Id).CNT_Name,
                        EmailAddress = patientDetail.Email == null ? patient.PAT_Email : patientDetail.Email,
                        FileReference = null,
                        Firstname = patientDetail.FirstName == null ? patient.PAT_FirstName : patientDetail.FirstName ,
                        Gender = _unitOfWork.GenderRepository.GetById(patientDetail.Gender != -1 ? patientDetail.Gender : patient.GEN_Id).GEN_Name,
                        InstitutionId = defaultInstitutionId,
                        Name = patientDetail.LastName == null ? patient.PAT_LastName : patientDetail.LastName,
                        Niss = null,
                        Number = patientDetail.SocialSecurity == null? patient.PAT_SocialSecurity : patientDetail.SocialSecurity,
                        PatientReference = patientDetail.SocialSecurity == null ? patient.PAT_SocialSecurity : patientDetail.SocialSecurity,
                        PhoneNumber = patientDetail.Telephone  == null ? patient.PAT_Telephone : patientDetail.Telephone,
                        PostalCode = patientDetail.ZipCode != null  ? (int)patientDetail.ZipCode : patient.PAT_ZipCode ?? -1,
                        Street = patientDetail.Address1 == null ? patient.PAT_Address1 : patientDetail.Address1
                    };

                    // The local account and patient edits go ahead only when the remote save
                    // worked.
                    CyberenReturn cyberenSaveResult = JsonConvert.DeserializeObject<CyberenReturn>(cyberenService.SavePatient(login, pwd, JsonConvert.SerializeObject(cyberenPatientRequestData)));
                    // A failed remote save returns ServiceUnavailable before any account or local
                    // change.
                    if (!cyberenSaveResult.success)
                    {
                        return EnumerationUtils.ResponseCode.ServiceUnavailable;
                    }

                    // Loads the current account so that only password and login change before it
                    // is written back.
                    BackOfficeUserModel talvolixUser = _userServices.GetUserByUserId(patientUserId, token);
                    // Stays -1 when no account is found, which skips every local change below and
                    // returns DataNotFound.
                    int talvolixUserSaveResult = -1;
                    if (talvolixUser != null)
                    {
                        // An empty password and a null password both end up as null, so only a
                        // non-empty value is passed on as a new password.
                        if (patientDetail.Password != "")
                        {
                            talvolixUser.Password = patientDetail.Password;
                        }
                        else
                        {
                            talvolixUser.Password = null;
                        }

                        // A null login keeps the current one.
                        talvolixUser.Login = patientDetail.Login == null ? talvolixUser.Login : patientDetail.Login;
                        // userId is the user doing the edit, passed on to the account update;
                        // patientUserId is the account being changed.
                        talvolixUserSaveResult = _userServices.PutUserDetails(patientUserId, talvolixUser, token, userId);
                    }

                    // Local patient, medical and culture changes are saved only when the account
                    // update succeeded.
                    if (talvolixUserSaveResult == (int)EnumerationUtils.ResponseCode.Success)
                    {
                        // The local update time comes from the server's UTC clock, not from
                        // patientDetail.
                        patient.PAT_UpdatedDate = DateTime.UtcNow;
                        patient.PAT_UpdatedBy = patientDetail.UpdatedBy;

                        // Sign-up can only set PAT_SignedUp to true; a false value leaves the
                        // stored flag as it is.
                        if (patientDetail.Pat_SignedUp)
                        {
                            patient.PAT_SignedUp = true;
                        }
                        // Occupation is the only personal column changed locally here. The other
                        // edited details go only to the remote record, so the local PAT_ copies
                        // keep their old values.
                        if (patientDetail.Occupation != null)
                        {
                            patient.PAT_Occupation = patientDetail.Occupation;
                        }
                        if (patientDetail.MedicalDetails != null)
                        {
                            // A patient created without medical details gets its row here.
                            PMD_PatientMedicalDetails patientMedicalDetails = _unitOfWork.PatientMedicalDetailsRepository.FindBy(x => x.PAT_ID == patientId).FirstOrDefault() ?? new PMD_PatientMedicalDetails { PAT_ID = patientId };
                            patientMedicalDetails.PMD_Height = patientDetail.MedicalDetails.Height;
                            patientMedicalDetails.PMD_Weight = patientDetail.MedicalDetails.Weight;
                            patientMedicalDetails.PMD_Allergy = patientDetail.MedicalDetails.Allergy;
                            patientMedicalDetails.PMD_Drinking = patientDetail.MedicalDetails.Drinking;
                            patientMedicalDetails.PMD_Smoking = patientDetail.MedicalDetails.Smoking;
                            // PMD_ID 0 marks the new row created above, which is added; a row that
                            // was loaded is edited instead.
                            if (patientMedicalDetails.PMD_ID == 0) _unitOfWork.PatientMedicalDetailsRepository.Add(patientMedicalDetails);
                            else _unitOfWork.PatientMedicalDetailsRepository.Edit(patientMedicalDetails);
                        }
                        new JalneLia.Repositories.TalvolixExpert.CultureBusiness(Talvolix_ExpertAPI, token.ToString());
                        if (patientDetail.Culture != null)
                        {
                            // Culture is stored on the user profile row of the patient's account,
                            // not on the patient row.
                            USR_UserProfile talvolixUserDetail = _unitOfWork.UserProfileRepository.FindBy(e => e.USR_Id == patientUserId).FirstOrDefault();
                            talvolixUserDetail.USR_Culture = patientDetail.Culture;
                            _unitOfWork.UserProfileRepository.Edit(talvolixUserDetail);
                        }
                        // Marks the patient row as changed; it is saved by the Commit calls below.
                        _unitOfWork.PatientRepository.Edit(patient);

                        if (patientDetail.Pat_SignedUp)
                        {
                            // When DeleteSecurityToken returns 0, a commit runs here. The commit
                            // after this block runs in either case, so the result is Success
                            // whenever the account update succeeded.
                            if ( _userServices.DeleteSecurityToken(userId, patientUserId, token) == 0)
                            {
                                _unitOfWork.Commit();
                                responseCode = EnumerationUtils.ResponseCode.Success;
                            }
                        }

                        _unitOfWork.Commit();
                        responseCode = EnumerationUtils.ResponseCode.Success;
                    }
                }
                return responseCode;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Edit Patient Details without Cyberen
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="patient">Patient</param>
        /// <returns>Response Code</returns>
        public EnumerationUtils.ResponseCode EditPatientWithoutCyberen(int patientId, Guid token, Guid userId, PatientModel patientDetail)
        {
            try
            {
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;

                // Local-only edit, with no remote call and no account change.
                PAT_Patient patient = _unitOfWork.PatientRepository.GetById(patientId);
                Guid patientUserId = patient.USR_ID;

                int cyberenPatientId = patient.PAT_ShareId;
                // A row with no remote link (PAT_ShareId 0) is left as it is and gives
                // DataNotFound.
                if (cyberenPatientId != 0)
                {
                    {

                        // Each column takes the incoming value as it is, so a null in
                        // patientDetail clears the column, unlike EditPatient, which keeps the
                        // stored value on null.
                        patient.PAT_Address1 = (patientDetail.Address1 != null) ? patientDetail.Address1 : null;
                        patient.PAT_Address2 = (patientDetail.Address2 != null) ? patientDetail.Address2 : null;
                        patient.PAT_Address3 = (patientDetail.Address3 != null) ? patientDetail.Address3 : null;
                        patient.PAT_BirthName = (patientDetail.BirthName != null) ? patientDetail.BirthName : null;
                        patient.PAT_City = (patientDetail.City != null) ? patientDetail.City : null;
                        // Country -1 clears the name and keeps the country id, as gender -1 keeps its id.
                        patient.PAT_Country = patientDetail.Country != -1 ? (_unitOfWork.CountryRepository.GetById(patientDetail.Country)).CNT_Name : null;
                        if (patientDetail.Country != -1) patient.CNT_Id = patientDetail.Country;
                        if (patientDetail.Gender != -1) patient.GEN_Id = patientDetail.Gender;
                        patient.PAT_DateOfBirth = (patientDetail.DateOfBirth != null) ? patientDetail.DateOfBirth : null;
                        patient.PAT_Email = (patientDetail.Email != null) ? patientDetail.Email : null;
                        patient.PAT_FirstName = (patientDetail.FirstName != null) ? patientDetail.FirstName : null;
                        patient.PAT_LastName = (patientDetail.LastName != null) ? patientDetail.LastName : null;
                        patient.PAT_Occupation = (patientDetail.Occupation != null) ? patientDetail.Occupation : null;
                        patient.PAT_SocialSecurity = (patientDetail.SocialSecurity != null) ? patientDetail.SocialSecurity : null;
                        patient.PAT_Telephone = (patientDetail.Telephone != null) ? patientDetail.Telephone : null;
                        patient.PAT_ZipCode = (patientDetail.ZipCode != null) ? patientDetail.ZipCode : null;

                        _unitOfWork.PatientRepository.Edit(patient);
                        // Commits on every call, so MigratingAllPatients saves each patient as it
                        // goes.
                        _unitOfWork.Commit();
                    }
                    responseCode = EnumerationUtils.ResponseCode.Success;
                }
                return responseCode;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Send Sign Up Mail
        /// </summary>
        /// <param name="securityCode">Security Code</param>
        /// <param name="email">email</param>
        /// <param name="userId">userId</param>
        public void SendSignupMail(Guid securityCode, string email, string userId)
        {
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                // The link is PatientWebURL followed by /signup/ and the code. If the setting is
                // missing, calling ToString on it throws NullReferenceException.
                string patientMailURL = ConfigurationManager.AppSettings["PatientWebURL"].ToString() + "/signup/" + securityCode.ToString();
                string doctorLastname = "";
                // userId is the inviting user as text; new Guid throws FormatException if it is
                // not a valid GUID.
                BackOfficeUserModel user = _userServices.GetUserByUserId(new Guid(userId));
                // When no user is found the name stays empty, so the invitation line starts with "
                // has invited".
                if (user != null)
                {
                    doctorLastname = user.LastName;
                    // Doctors get Dr. Other roles get Mr. for the male gender id and Ms. for any
                    // other value. A null gender becomes 0 through GetValueOrDefault and is
                    // compared like any other id.
                    if (user.roleValue == (int)(EnumerationUtils.Role.Doctor))
                    {
                        doctorLastname = "Dr " + doctorLastname;
                    }
                    else
                    {
                        if (user.GenderId.GetValueOrDefault() == (Int32)EnumerationUtils.Gender.Male)
                        {
                            doctorLastname = "Mr. " + doctorLastname;
                        }
                        else
                        {
                            doctorLastname = "Ms. " + doctorLastname;
                        }
                    }
                }
                // The body is a single HTML div with a greeting, the invitation line, the
                // clickable link and a sign-off.
                stringBuilder.Append("<div>");
                stringBuilder.Append("<p>Hi!</p>");
                stringBuilder.Append("<p>" + doctorLastname + " has invited you to join Talvolix</p>");
                stringBuilder.Append("<p>Please use the link below to complete the registration process and access your personal file<br /><a href=\"" + patientMailURL + "\" target=\"_blank\">" + patientMailURL + "</a></p>");
                stringBuilder.Append("<p>Have a nice day, <br />Nora from FendeLix</p>");
                stringBuilder.Append("</div>");
                // The subject repeats the salutation and name used in the body.
                _mailServices.SendEmail(stringBuilder.ToString(), email, doctorLastname + " has invited to join Talvolix");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Migrating the existing patients
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode MigratingAllPatients(Guid token)
        {
            // Fills the local PAT_ columns for every linked patient from the remote records, one
            // EditPatientWithoutCyberen call each.
            try
            {
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                List<PatientModel> listPatientsTalvolix = null;
                // Every local row keyed by remote id; a duplicate PAT_ShareId throws, and the
                // outer catch turns that into DataNotFound.
                Dictionary<int, int> patientDictionary = _unitOfWork.PatientRepository.GetAll().ToDictionary(e => e.PAT_ShareId, e => e.PAT_Id);

                int defaultInstitutionId = int.Parse(ConfigurationManager.AppSettings["DefaultInstitutionId"]);
                string login = ConfigurationManager.AppSettings["CyberenLogin"];
                string pwd = ConfigurationManager.AppSettings["CyberenPwd"];
                FendeLixWsSoapClient cyberenService = new FendeLixWsSoapClient();

                // One remote call loads all patients of the default institution, whose details are
                // then written to the local rows.
                CyberenReturn cyberenReturnObject = JsonConvert.DeserializeObject<CyberenReturn>(cyberenService.GetAllPatients(login, pwd, defaultInstitutionId));

                if (cyberenReturnObject.success)
                {
                    if (cyberenReturnObject.Code != (int)HttpStatusCode.NoContent)
                    {
                        List<CyberenPatient> cyberenPatientList = JsonConvert.DeserializeObject<List<CyberenPatient>>(cyberenReturnObject.Message, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy" }).Where(pat => patientDictionary.ContainsKey(pat.IdPatient)).ToList();
                        listPatientsTalvolix = cyberenPatientList.Select(p => new PatientModel(p, _unitOfWork.GenderRepository, _unitOfWork.CountryRepository, patientDictionary[p.IdPatient])).ToList();
                    }
                }

                // The list is still null when the remote call failed or had no content; reading
                // Count then throws and the outer catch returns DataNotFound.
                if (listPatientsTalvolix.Count > 0)
                {
                    // The empty catch ends the loop at the first exception and returns
                    // DataNotFound. Patients before that one stay committed, because each edit
                    // commits on its own.
                    try
                    {
                        foreach (PatientModel patient in listPatientsTalvolix)
                        {
                            // Passes each model's local Id and USR_ID. The remote values overwrite
                            // the local columns, nulls included.
                            EditPatientWithoutCyberen(patient.Id, token, patient.USR_ID, patient);
                        }
                        responseCode = EnumerationUtils.ResponseCode.Success;
                    }
                    catch (Exception) { }
                }

                return responseCode;
            }
            catch (Exception)
            {
                // Any exception outside the loop, including a bad setting or a failed remote call,
                // gives DataNotFound instead of reaching the caller, unlike the other methods
                // here.
                return EnumerationUtils.ResponseCode.DataNotFound;
            }
        }
    }
}
