/*
 * Handles patient account flows: the password-reset mail, reading and updating a patient profile,
 * checking a security code and reading the language profile. Identity data comes from the
 * back-office user service, the demographic record lives in the external Cyberen SOAP service
 * keyed by the patient's share id, and medical details, occupation and culture are stored locally
 * through the unit of work. Reads go back office, then the local patient row, then Cyberen;
 * UpdateProfile writes Cyberen first, then the back office, and commits local changes last. The
 * unit of work is one instance per service object and only UpdateProfile commits it.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web;
using JalneLia.DTO;
using JalneLia.DTO.Cyberen;
using JalneLia.DTO.TalvolixBackOffice;
using JalneLia.DTO.TalvolixExpert;
using JalneLia.Enumerations;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using JalneLia.Repositories.TalvolixExpert;
using JalneLia.ServiceCyberen;
using JalneLia.Services.TalvolixBackOffice;
using JalneLia.UnitOfWork;
using static JalneLia.Utils.Cyberen;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

// SignupServices use to expose all Services related to Signup.
namespace JalneLia.Services
{
    public class SignupServices
    {
        /// <summary>
        /// Created with the service and shared by all its methods; only UpdateProfile calls Commit
        /// on it.
        /// </summary>
        UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();
        UserServices _userServices = new UserServices();
        MailServices _mailServices = new MailServices();
        private string _talvolixExpertAPI = "";

        /// <summary>
        /// Get the talvolixExpert API from the webconfig
        /// </summary>
        private string Talvolix_ExpertAPI
        {
            get
            {
                // The empty string means "not read yet"; a missing setting leaves null in the
                // field, and it is not read again.
                if (_talvolixExpertAPI == "")
                {
                    _talvolixExpertAPI = ConfigurationManager.AppSettings["ExpertAPI"];
                }

                return _talvolixExpertAPI;
            }
        }

        /// <summary>
        /// Send a email to user to ask for reset password
        /// </summary>
        /// <param name="securityCode">the Security Code</param>
        /// <param name="email">the email to send mail</param>
        /// <returns>the ResponseCode</returns>
        public EnumerationUtils.ResponseCode SendForgetPasswordMail(string securityCode, string email)
        {
            try
            {
                StringBuilder mailMessage = new StringBuilder();
                // The link is PatientWebURL + "/forgetpassword/" + code; a null code or a missing
                // PatientWebURL setting throws NullReferenceException here.
                string requestUrl = ConfigurationManager.AppSettings["PatientWebURL"].ToString() + "/forgetpassword/" + securityCode.ToString();
                //set the mail message
                mailMessage.Append("<p>Hi!</p>");
                mailMessage.Append("<p>Someone requested to change your password.</p>");
                mailMessage.Append("<p>Click the link below to choose a new one." + "<br />" + "<a href=\"" + requestUrl + "\" target=\"_blank\">" + requestUrl + "</a></p>");
                mailMessage.Append("<p>PS : if you didn’t request to change your password, you may safely ignore it</p>");
                mailMessage.Append("<p>Have a nice day, " + "<br />" + "Alex from Example Clinic</p>");
                // Any failure from SendEmail propagates, so Success means the mail call returned.
                _mailServices.SendEmail(mailMessage.ToString(), email, "Request new password for your Talvolix account");
                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get the user profile by user Id.
        /// </summary>
        /// <param name="userId"> the user Id</param>
        /// <param name="userDetails"> the user details output parameter</param>
        /// <returns>the ResponseCode</returns>
        public EnumerationUtils.ResponseCode GetProfileByUserId(Guid userId, out UserModel userDetails)
        {
            try
            {
                // Becomes Success only when the back-office user, a patient row with a positive
                // share id and a successful Cyberen lookup all exist; otherwise userDetails keeps
                // whatever was filled so far, possibly just the back-office name, email and login.
                var res = EnumerationUtils.ResponseCode.DataNotFound;
                userDetails = new UserModel();
                BackOfficeUserModel backOfficeUserDetails = _userServices.GetUserByUserId(userId);
                if (backOfficeUserDetails != null)
                {
                    userDetails.UserId = userId;
                    userDetails.FirstName = backOfficeUserDetails.FirstName;
                    userDetails.LastName = backOfficeUserDetails.LastName;
                    userDetails.Email = backOfficeUserDetails.Email;
                    userDetails.Login = backOfficeUserDetails.Login;
                    // Both queries read the same patient row; with no row, share id and patient id
                    // both fall back to 0.
                    var shareId = _unitOfWork.PatientRepository.FindBy(e => e.USR_ID == userId).FirstOrDefault()
                        ?.PAT_ShareId ?? 0;
                    var patientId = _unitOfWork.PatientRepository.FindBy(e => e.USR_ID == userId).FirstOrDefault()
                        ?.PAT_Id ?? 0;
                    // A share id of 0 or less means no registry record exists (or no patient row),
                    // and the result stays DataNotFound.
                    if (shareId > 0)
                    {
                        // Int32.Parse throws if DefaultInstitutionId is missing or not a number,
                        // which ends the call through the rethrow.
                        int institutionId = Int32.Parse(ConfigurationManager.AppSettings.Get("DefaultInstitutionId"));
                        string cyberenLogin = ConfigurationManager.AppSettings["CyberenLogin"];
                        string cyberenPwd = ConfigurationManager.AppSettings["CyberenPwd"];
                        ServiceCyberen.FendeLixWsSoapClient client = new FendeLixWsSoapClient();

                        // GetPatientById returns a JSON envelope whose success flag decides the
                        // outcome and whose Message holds the patient.
                        CyberenReturn jsonPatient = JsonConvert.DeserializeObject<CyberenReturn>(client.GetPatientById(cyberenLogin, cyberenPwd, shareId));
                        client.Close();
                        if (jsonPatient.success)
                        {
                            // Dates in Message are read day first, so "31/01/1990" becomes 31
                            // January 1990.
                            CyberenPatient patient = JsonConvert.DeserializeObject<CyberenPatient>(jsonPatient.Message, new IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy" });
                            // PatientModel maps the Cyberen record through the gender and country
                            // repositories and takes the local patient id.
                            PatientModel patientFromCyberen = new PatientModel(patient, _unitOfWork.GenderRepository, _unitOfWork.CountryRepository, patientId);
                            userDetails.FirstName = patientFromCyberen.FirstName;
                            userDetails.LastName = patientFromCyberen.LastName;
                            userDetails.Id = patientFromCyberen.Id;
                            // .Value throws InvalidOperationException when the Cyberen record
                            // yields no birth date.
                            userDetails.DateOfBirth = patientFromCyberen.DateOfBirth.Value;
                            // The patient row exists here because the positive share id came from
                            // it; a null occupation keeps the UserModel default.
                            var occupation = _unitOfWork.PatientRepository.FindBy(e => e.USR_ID == userId).FirstOrDefault().PAT_Occupation;
                            if (occupation != null)
                            {
                                userDetails.Occupation = occupation;
                            }
                            // Cyberen values replace the back-office email, first name and last
                            // name set above.
                            userDetails.Email = patientFromCyberen.Email;
                            userDetails.Address1 = patientFromCyberen.Address1;
                            userDetails.Address2 = patientFromCyberen.Address2;
                            userDetails.Address3 = patientFromCyberen.Address3;
                            userDetails.City = patientFromCyberen.City;
                            userDetails.Country = patientFromCyberen.Country;
                            userDetails.Gender = patientFromCyberen.Gender;
                            userDetails.Telephone = patientFromCyberen.Telephone;
                            userDetails.ZipCode = patientFromCyberen.ZipCode;
                            // SocialSecurity, CountryLabel and GenderLabel come from the raw
                            // Cyberen record rather than from the mapped model.
                            userDetails.SocialSecurity = patient.Number;
                            userDetails.CountryLabel = patient.Country;
                            userDetails.GenderLabel = patient.Gender;
                            var patientMedicalDetails = _unitOfWork.PatientMedicalDetailsRepository.FindBy(e => e.PAT_ID == patientId).FirstOrDefault();
                            // A missing medical row or an unset height or weight gives 0.
                            userDetails.Height = patientMedicalDetails?.PMD_Height ?? 0;
                            userDetails.Weight = patientMedicalDetails?.PMD_Weight ?? 0;
                            userDetails.Allergy = patientMedicalDetails?.PMD_Allergy;
                            userDetails.Smoking = patientMedicalDetails?.PMD_Smoking;
                            userDetails.Drinking = patientMedicalDetails?.PMD_Drinking;


                            // A new sign-up token is generated; it is copied to the result only
                            // when non-empty, but the version lookup below uses it either way.
                            Guid token = _userServices.GenerateTokenSignUp(userId);
                            if (token != Guid.Empty)
                            {
                                userDetails.Token = token;
                            }
                            IVersionBusiness expertVersionBusiness = new VersionBusiness(Talvolix_ExpertAPI, token.ToString());
                            // The current version id goes to text and back to a short for
                            // GetVersion, so 12 becomes "12" and then 12; the name is set only
                            // when GetVersion returns a version.
                            string expertVersionId = expertVersionBusiness.GetCurrentVersionId().ToString();
                            if (expertVersionId != "")
                            {
                                var expertVersion = expertVersionBusiness.GetVersion(Convert.ToInt16(expertVersionId));
                                if (expertVersion != null)
                                {
                                    userDetails.ExpertVersion = expertVersion.Name;
                                }
                            }

                            // A fixed value, not read from configuration or the expert API.
                            userDetails.ApplicationVersion = "1.0";
                            var userProfile = _unitOfWork.UserProfileRepository.GetById(userId);
                            // Empty if the user has no profile row.
                            userDetails.Language = userProfile?.USR_Culture ?? "";

                            res = EnumerationUtils.ResponseCode.Success;
                        }
                    }
                }
                return res;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Validate the given security code.
        /// </summary>
        /// <param name="securityCode"> the Security Code</param>
        /// <param name="patientUserId"> the patient user Id output parameter</param>
        /// <returns>the ResponseCode</returns>
        public EnumerationUtils.ResponseCode ValidateSecurityCode(Guid securityCode, out Guid patientUserId)
        {
            try
            {
                var responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                // Guid.Empty from the back office means the code matched no user.
                patientUserId = _userServices.ValidateSecurityCode(securityCode);
                // A lambda cannot capture an out parameter, so the value is copied to a local for
                // the FindBy expression.
                var patientUserIdCopy = patientUserId;
                if (patientUserId != Guid.Empty)
                {
                    var patient = _unitOfWork.PatientRepository.FindBy(e => e.USR_ID == patientUserIdCopy).FirstOrDefault();
                    if (patient != null)
                    {
                        // Success also needs a share id above 0 and a Cyberen patient; otherwise
                        // the result stays DataNotFound while patientUserId still holds the
                        // back-office user id.
                        if (patient.PAT_ShareId > 0)
                        {
                            int institutionId = Int32.Parse(ConfigurationManager.AppSettings.Get("DefaultInstitutionId"));
                            string cyberenLogin = ConfigurationManager.AppSettings["CyberenLogin"];
                            string cyberenPwd = ConfigurationManager.AppSettings["CyberenPwd"];
                            ServiceCyberen.FendeLixWsSoapClient client = new FendeLixWsSoapClient();

                            CyberenReturn jsonPatient = JsonConvert.DeserializeObject<CyberenReturn>(client.GetPatientById(cyberenLogin, cyberenPwd, patient.PAT_ShareId));
                            client.Close();
                            if (jsonPatient.success)
                            {
                                CyberenPatient cyberenPatient = JsonConvert.DeserializeObject<CyberenPatient>(jsonPatient.Message, new IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy" });
                                // Only the presence of the Cyberen patient is checked; none of its
                                // fields are used.
                                if (cyberenPatient != null)
                                {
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


        /// <summary>
        /// Update the patient profile
        /// </summary>
        /// <param name="patientId">the patient Id</param>
        /// <param name="patientDetails">the patient details to update</param>
        /// <returns>the Response code</returns>
        public EnumerationUtils.ResponseCode UpdateProfile(int patientId, PatientModel patientDetails)
        {
            try
            {
                // DataNotFound also comes back when a later step fails without an exception:
                // Cyberen code not 200, no back-office user, PutUserDetails not 0, or
                // DeleteSecurityToken not 0.
                var responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                var patient = _unitOfWork.PatientRepository.GetById(patientId);
                if (patient != null)
                {

                    var patientUserId = patient.USR_ID;
                    var shareId = patient.PAT_ShareId;
                    // A share id of 0 means no Cyberen record, so nothing is updated and
                    // DataNotFound is returned.
                    if (shareId != 0)
                    {
                        ServiceCyberen.FendeLixWsSoapClient client = new FendeLixWsSoapClient();
                        int institutionId = int.Parse(ConfigurationManager.AppSettings["DefaultInstitutionId"]);
                        String cyberenLogin = ConfigurationManager.AppSettings["CyberenLogin"];
                        String cyberenPwd = ConfigurationManager.AppSettings["CyberenPwd"];


                        // Each Cyberen field takes the value from patientDetails when given and
                        // the stored patient value otherwise, so a full record is sent; Country
                        // and Gender use -1 for "not given" and are sent as names looked up by id.
                        // A null ZipCode with a stored PAT_ZipCode of 1000 sends 1000, and with no
                        // stored code sends -1.
                        var cyberenPatient = new CyberenPatient()
                        {
                            IdPatient = shareId,
                            Birthdate = patientDetails.DateOfBirth == null ? patient.PAT_DateOfBirth : patientDetails.DateOfBirth,
                            Box = null,
                            City = patientDetails.City == null ? patient.PAT_City : patientDetails.City,
                            Country = _unitOfWork.CountryRepository.GetById((patientDetails.Country != -1) ? patientDetails.Country : patient.CNT_Id).CNT_Name,
                            EmailAddress = patientDetails.Email == null ? patient.PAT_Email : patientDetails.Email,
                            FileReference = null,
                            Firstname = patientDetails.FirstName == null ? patient.PAT_FirstName : patientDetails.FirstName,
                            Gender = _unitOfWork.GenderRepository.GetById((patientDetails.Gender != -1) ? patientDetails.Gender : patient.GEN_Id).GEN_Name,
                            InstitutionId = institutionId,
                            Name = patientDetails.LastName == null ? patient.PAT_LastName : patientDetails.LastName,
                            Niss = null,
                            Number = patientDetails.SocialSecurity == null ? patient.PAT_SocialSecurity : patientDetails.SocialSecurity,
                            PatientReference = patientDetails.SocialSecurity == null ? patient.PAT_SocialSecurity : patientDetails.SocialSecurity,
                            PhoneNumber = patientDetails.Telephone == null ? patient.PAT_Telephone : patientDetails.Telephone,
                            PostalCode = patientDetails.ZipCode == null ? patient.PAT_ZipCode ?? -1 : patientDetails.ZipCode.Value,
                            Street = patientDetails.Address1 == null ? patient.PAT_Address1 : patientDetails.Address1
                            
                        };
                        // Cyberen is written first; if a later step fails, Cyberen keeps the new
                        // values while nothing local is committed.
                        String jsonCyberenReturn = client.SavePatient(cyberenLogin, cyberenPwd, JsonConvert.SerializeObject(cyberenPatient));
                        CyberenReturn cyberenSaveResult = JsonConvert.DeserializeObject<CyberenReturn>(jsonCyberenReturn);
                        // Only a Code of 200 in the returned envelope counts as saved.
                        if (cyberenSaveResult.Code == 200)
                        {
                            var userDetails = _userServices.GetUserByUserId(patientUserId);
                            if (userDetails != null)
                            {
                                // Password and Login are copied as given, null included;
                                // PutUserDetails returning 0 is taken as success, and any other
                                // value leaves DataNotFound with no local changes.
                                userDetails.Password = patientDetails.Password;
                                userDetails.Login = patientDetails.Login;
                                //PutUserDetails update password for the given user
                                if (_userServices.PutUserDetails(patientUserId, userDetails) == 0)
                                {
                                    patient.PAT_UpdatedDate = DateTime.UtcNow;
                                    patient.PAT_UpdatedBy = patientDetails.UpdatedBy;
                                    // The signed-up flag is only ever set to true here, never
                                    // cleared.
                                    if (patientDetails.Pat_SignedUp)
                                    {
                                        patient.PAT_SignedUp = true;
                                    }
                                    if (patientDetails.Occupation != null)
                                    {
                                        patient.PAT_Occupation = patientDetails.Occupation;
                                    }
                                    if (patientDetails.MedicalDetails != null)
                                    {
                                        // A patient without a medical details row gets one here.
                                        var patientMedicalDetails = _unitOfWork.PatientMedicalDetailsRepository.FindBy(x => x.PAT_ID == patientId).FirstOrDefault() ?? new PMD_PatientMedicalDetails { PAT_ID = patientId };
                                        patientMedicalDetails.PMD_Height = patientDetails.MedicalDetails.Height;
                                        patientMedicalDetails.PMD_Weight = patientDetails.MedicalDetails.Weight;
                                        patientMedicalDetails.PMD_Allergy = patientDetails.MedicalDetails.Allergy;
                                        patientMedicalDetails.PMD_Drinking = patientDetails.MedicalDetails.Drinking;
                                        patientMedicalDetails.PMD_Smoking = patientDetails.MedicalDetails.Smoking;
                                        // A PMD_ID of 0 marks a row not yet stored, so it is
                                        // added; a loaded row is edited.
                                        if (patientMedicalDetails.PMD_ID == 0) _unitOfWork.PatientMedicalDetailsRepository.Add(patientMedicalDetails);
                                        else _unitOfWork.PatientMedicalDetailsRepository.Edit(patientMedicalDetails);
                                    }
                                    // Culture changes only for an existing profile; a user without
                                    // one gets no new profile here.
                                    if (patientDetails.Culture != null)
                                    {
                                        var userProfile =
                                        _unitOfWork.UserProfileRepository.FindBy(e => e.USR_Id == patientUserId).FirstOrDefault();
                                        if (userProfile != null)
                                        {
                                            userProfile.USR_Culture = patientDetails.Culture;
                                            userProfile.USR_Id = patientUserId;
                                            _unitOfWork.UserProfileRepository.Edit(userProfile);
                                        }
                                    }

                                    _unitOfWork.PatientRepository.Edit(patient);

                                    // For a sign-up the security token must be deleted first; if
                                    // DeleteSecurityToken does not return 0, nothing local is
                                    // committed and DataNotFound is returned.
                                    if (patientDetails.Pat_SignedUp)
                                    {
                                        //DeleteSecurityToken with given userId

                                        if (_userServices.DeleteSecurityToken(patientUserId, patientUserId) == 0)
                                        {
                                            _unitOfWork.Commit();
                                            responseCode = EnumerationUtils.ResponseCode.Success;
                                        }
                                    }
                                    else
                                    {
                                        _unitOfWork.Commit();
                                        responseCode = EnumerationUtils.ResponseCode.Success;
                                    }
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

        /// <summary>
        /// Get the userProfile details based on the Id
        /// </summary>
        /// <param name="userId">the user Id to get the user details</param>
        /// <param name="token">the user token</param>
        /// <param name="userProfileDetails"> the userProfiledetails out parameter</param>
        /// <returns>the ResponseCode</returns>
        public EnumerationUtils.ResponseCode GetUserProfileDetailsByUserId(Guid userId, Guid token, out UserProfileModel userProfileDetails)
        {
            try
            {
                // Always returns Success; without a stored profile the result carries the user id
                // and the expert API's default culture.
                userProfileDetails = new UserProfileModel();
                var userProfile = _unitOfWork.UserProfileRepository.FindBy(e => e.USR_Id == userId).FirstOrDefault();
                if (userProfile != null)
                {
                    userProfileDetails = new UserProfileModel(userProfile);
                }
                else
                {
                    // If no culture is marked default, FirstOrDefault returns null and reading
                    // Culture throws to the caller.
                    var defaultLanguage = new CultureBusiness(Talvolix_ExpertAPI, token.ToString()).GetAll().Where(e => e.Default).FirstOrDefault().Culture;
                    userProfileDetails.UserId = userId;
                    userProfileDetails.Culture = defaultLanguage;
                }
                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
