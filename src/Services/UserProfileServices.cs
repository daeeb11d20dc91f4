/*
 * Manages the per-user profile row that stores a culture code and assembles the full profile view
 * of a user. Culture methods read and write USR_UserProfile rows through the shared unit of work
 * and commit each change themselves, taking default cultures from the expert API.
 * GetProfileByUserId combines the back-office user record with, for patients, the record from the
 * Cyberen SOAP service and locally stored occupation and medical details, plus the current expert
 * version name and stored language. UpdateUserProfile saves name, email and password to the back
 * office first and only then updates the culture.
 */
using System;
using System.Linq;
using System.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using LorviTra.Models;
using JalneLia.DTO;
using JalneLia.DTO.Cyberen;
using JalneLia.DTO.TalvolixBackOffice;
using JalneLia.DTO.TalvolixExpert;
using static JalneLia.Utils.Cyberen;
using JalneLia.Repositories.TalvolixExpert;
using JalneLia.Services.TalvolixBackOffice;
using JalneLia.ServiceCyberen;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using JalneLia.Enumerations;
using JalneLia.Services.Interfaces;
using ResponseCode = JalneLia.Enumerations.EnumerationUtils.ResponseCode;



namespace JalneLia.Services
{
    public class UserProfileServices : IUserProfileServices
    {
        #region " private members "

        /// <summary>
        /// Shared by every method of the instance; each Commit below saves whatever has been staged
        /// on it.
        /// </summary>
        UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();
        /// <summary>
        /// Back-office user access, used to read and write names, email and password.
        /// </summary>
        UserServices _userServices = new UserServices();
        private string _talvolixExpertAPI = "";
        /// <summary>
        /// Lazy read of the ExpertAPI setting; a missing key caches null.
        /// </summary>
        private string Talvolix_ExpertAPI
        {
            get
            {
                if (_talvolixExpertAPI == "")
                {
                    _talvolixExpertAPI = ConfigurationManager.AppSettings["ExpertAPI"];
                }

                return _talvolixExpertAPI;
            }
        }

        #endregion

        #region " Constructor "

        public UserProfileServices()
        {
        }

        /// <summary>
        /// Service to update the culture of the existing user
        /// </summary>
        /// <returns>Success or appropriate error on failure</returns>
        public ResponseCode EditUserCulture(Guid userId, string culture)
        {
            try
            {
                // Stays DataNotFound unless an existing profile row is found and committed; an
                // unknown user gets no new profile here.
                var result = ResponseCode.DataNotFound;
                var userProfile = _unitOfWork.UserProfileRepository.FindBy(e => e.USR_Id == userId).FirstOrDefault();

                if (userProfile != null)
                {
                    // update culture of the user profile
                    userProfile.USR_Culture = culture;

                    // The culture is stored as given; it is not checked against the API's culture
                    // list.
                    _unitOfWork.UserProfileRepository.Edit(userProfile);

                    // Save all the Changes[committing to the db]
                    _unitOfWork.Commit();

                    result = ResponseCode.Success;
                }

                return result;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Service to get users profile data
        /// </summary>
        /// <param name="userId">GUID</param>
        /// <returns>Success or appropriate error on failure</returns>
        public ResponseCode GetUserCulture(Guid userId, out UserProfileModel userprofile)
        {
            try
            {
                // The out model is always assigned, so on DataNotFound the caller still receives a
                // model whose fields this method leaves unset.
                userprofile = new UserProfileModel();

                // Get Culture
                var result = ResponseCode.DataNotFound;
                var profileRow = _unitOfWork.UserProfileRepository.FindBy(e => e.USR_Id == userId).FirstOrDefault();

                if (profileRow != null)
                {
                    // Assign Values
                    userprofile.UserId = userId;
                    // UserId is copied from the argument, which is the same id the row was matched
                    // on.
                    userprofile.Culture = profileRow.USR_Culture;

                    result = ResponseCode.Success;
                }

                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Adds a profile with the API's Default-and-Active culture and commits at once, without
        /// looking for an existing row; CheckUserProfileExists reports whether one is already
        /// there.
        /// </summary>
        public ResponseCode SetDefaultUserCulture(Guid userId, Guid token)
        {
            try
            {
                ICultureBusiness cultureBusiness = new CultureBusiness(Talvolix_ExpertAPI, token.ToString());
                // FirstOrDefault yields null when no culture is both Default and Active; reading
                // Culture then throws and nothing is added.
                string culture = cultureBusiness.GetAll().Where(e => e.Default && e.Active).FirstOrDefault().Culture;

                _unitOfWork.UserProfileRepository.Add(new USR_UserProfile() { USR_Id = userId, USR_Culture = culture });
                _unitOfWork.Commit();

                return ResponseCode.Success;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Stores a profile for the id carried in the model and hands that id back through userId
        /// after the commit.
        /// </summary>
        public ResponseCode CreateUserProfile(UserProfileModel userProfile, Guid Token, out Guid userId)
        {
            try
            {

                ICultureBusiness cultureBusiness = new CultureBusiness(Talvolix_ExpertAPI, Token.ToString());
                string culture;

                // Any non-null culture, including an empty string, is stored as is; null falls
                // back to a Default culture without the Active check used in
                // SetDefaultUserCulture.
                if (userProfile.Culture != null)
                    culture = userProfile.Culture;
                else
                    culture = cultureBusiness.GetAll().Where(e => e.Default).FirstOrDefault().Culture;

                USR_UserProfile usrProfile = new USR_UserProfile() { USR_Id = userProfile.UserId, USR_Culture = culture };

                _unitOfWork.UserProfileRepository.Add(usrProfile);
                _unitOfWork.Commit();

                userId = usrProfile.USR_Id;

                return ResponseCode.Success;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Service to Check whether user profile exists
        /// </summary>
        /// <param name="userId">GUID</param>
        /// <param name="status">Exist status - out put</param>
        /// <returns>Success or appropriate error on failure</returns>
        public ResponseCode CheckUserProfileExists(Guid userId, out bool status)
        {
            // Success is returned whether or not a row exists, so absence is reported only through
            // status.
            try
            {
                // Check for profile existense
                if (_unitOfWork.UserProfileRepository.GetById(userId) != null)
                    status = true;
                else
                    status = false;

                return ResponseCode.Success;

            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// DataNotFound when the back-office user does not exist; otherwise Success with whatever
        /// fields could be gathered.
        /// </summary>
        public ResponseCode GetProfileByUserId(Guid userId, Guid token, out UserModel userDetails)
        {
            RoleService roleService = new RoleService();

            try
            {
                var result = ResponseCode.DataNotFound;
                userDetails = new UserModel();

                // Back-office name, email and login are the baseline; for patients with a readable
                // Cyberen record, name and email are overwritten below.
                BackOfficeUserModel userInfo = _userServices.GetUserByUserId(userId);

                if (userInfo != null)
                {
                    userDetails.UserId = userId;
                    userDetails.FirstName = userInfo.FirstName;
                    userDetails.LastName = userInfo.LastName;
                    userDetails.Email = userInfo.Email;
                    userDetails.Login = userInfo.Login;

                    // Only users whose role value equals the Patient enum get patient data; every
                    // other role goes straight to version and language.
                    if (roleService.GetRoleValueByUserId(userDetails.UserId, token) == (int)EnumerationUtils.Role.Patient)  // IF USER IS A PATIENT
                    {
                        // A missing patient row gives 0 for both ids, and a share id of 0 skips
                        // Cyberen, so such a user keeps the back-office data.
                        var shareId = _unitOfWork.PatientRepository.FindBy(e => e.USR_ID == userId).FirstOrDefault()?.PAT_ShareId ?? 0;
                        var patientId = _unitOfWork.PatientRepository.FindBy(e => e.USR_ID == userId).FirstOrDefault()?.PAT_Id ?? 0;
                        if (shareId > 0)
                        {
                            int defaultInstId = int.Parse(ConfigurationManager.AppSettings["DefaultInstitutionId"]);  // Default Institution id added to connect with Cyberen
                            string login = ConfigurationManager.AppSettings["CyberenLogin"];
                            string pwd = ConfigurationManager.AppSettings["CyberenPwd"];
                            // A new SOAP client per call, closed right after GetPatientById
                            // returns and before its JSON is parsed.
                            JalneLia.ServiceCyberen.FendeLixWsSoapClient client = new JalneLia.ServiceCyberen.FendeLixWsSoapClient();
                            // The service replies with a JSON envelope whose success flag tells
                            // whether Message holds the patient record as further JSON.
                            var cyberenPatientObject = JsonConvert.DeserializeObject<CyberenReturn>(client.GetPatientById(login, pwd, shareId));
                            client.Close();

                            // When success is false every patient-specific field stays unset and
                            // the back-office values remain.
                            if (cyberenPatientObject.success)
                            {
                                // patient record retrieved
                                CyberenPatient cyberenPatient = JsonConvert.DeserializeObject<CyberenPatient>(cyberenPatientObject.Message, new Newtonsoft.Json.JsonConverter[] { new Newtonsoft.Json.Converters.IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy" } });
                                // Message was deserialized above with dates read as dd/MM/yyyy;
                                // PatientModel maps the record using the gender and country
                                // repositories and the local patient id.
                                PatientModel patientModel = new PatientModel(cyberenPatient, _unitOfWork.GenderRepository, _unitOfWork.CountryRepository, patientId);

                                userDetails.FirstName = patientModel.FirstName;
                                userDetails.LastName = patientModel.LastName;
                                // The cast throws InvalidOperationException when the mapped
                                // DateOfBirth is null.
                                userDetails.DateOfBirth = (DateTime)patientModel.DateOfBirth;

                                // Occupation comes from the local patient row rather than Cyberen;
                                // a null occupation leaves the model's field unchanged.
                                var occupation = _unitOfWork.PatientRepository.FindBy(e => e.USR_ID == userId).FirstOrDefault().PAT_Occupation;

                                if (occupation != null)
                                {
                                    userDetails.Occupation = occupation;
                                }
                                userDetails.Email = patientModel.Email;
                                userDetails.Address1 = patientModel.Address1;
                                userDetails.Address2 = patientModel.Address2;
                                userDetails.Address3 = patientModel.Address3;
                                userDetails.City = patientModel.City;
                                userDetails.Country = patientModel.Country;
                                userDetails.Gender = patientModel.Gender;
                                userDetails.Telephone = patientModel.Telephone;
                                userDetails.ZipCode = patientModel.ZipCode;
                                userDetails.SocialSecurity = cyberenPatient.Number;

                                //Label Country And Gender
                                userDetails.CountryLabel = cyberenPatient.Country;
                                // The label fields keep Cyberen's own text, while Country and
                                // Gender above come from PatientModel's mapping.
                                userDetails.GenderLabel = cyberenPatient.Gender;

                                // Medical Details
                                var medicalDetails = _unitOfWork.PatientMedicalDetailsRepository.FindBy(e => e.PAT_ID == patientId).FirstOrDefault();
                                // Medical details are optional; without a row those fields keep
                                // their defaults, and null height or weight become 0.
                                if (medicalDetails != null)
                                {
                                    userDetails.Height = medicalDetails.PMD_Height ?? 0;
                                    userDetails.Weight = medicalDetails.PMD_Weight ?? 0;
                                    userDetails.Allergy = medicalDetails.PMD_Allergy;
                                    userDetails.Smoking = medicalDetails.PMD_Smoking;
                                    userDetails.Drinking = medicalDetails.PMD_Drinking;
                                }
                            }
                        }

                    }

                    // Get latest version id
                    IVersionBusiness versionBusiness = new VersionBusiness(Talvolix_ExpertAPI, token.ToString());
                    // The id is turned into a string and later back into a short for GetVersion;
                    // Convert.ToInt16 throws OverflowException for ids above 32767.
                    var versionId = versionBusiness.GetCurrentVersionId().ToString();

                    if (versionId != "")
                    {
                        //Read name of the version by passing id
                        VersionModel version = versionBusiness.GetVersion(Convert.ToInt16(versionId));
                        // ExpertVersion stays unset when the API returns no version for the id.
                        if (version != null)
                            userDetails.ExpertVersion = version.Name;
                    }

                    // Application Version
                    userDetails.ApplicationVersion = "1.0";

                    // Language
                    USR_UserProfile userProfile = _unitOfWork.UserProfileRepository.GetById(userId);

                    // Language is the stored culture, or an empty string when the user has no
                    // profile row; no profile is created here.
                    if (userProfile != null)
                        userDetails.Language = userProfile.USR_Culture;
                    else
                        userDetails.Language = "";

                    result = ResponseCode.Success;
                }


                return result;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Returns DataNotFound when the back-office user is missing, when PutUserDetails returns
        /// non-zero, or when a culture is sent but no profile row exists.
        /// </summary>
        public ResponseCode UpdateUserProfile(Guid userId, Guid token, DoctorModel userDetail)
        {
            try
            {
                var result = ResponseCode.DataNotFound;

                BackOfficeUserModel userInfo = _userServices.GetUserByUserId(userId, token);

                if (userInfo != null)
                {
                    // Null request fields keep the current back-office values; sending only
                    // LastName changes just the last name.
                    userInfo.FirstName = (userDetail.FirstName == null) ? userInfo.FirstName : userDetail.FirstName;
                    userInfo.LastName = (userDetail.LastName == null) ? userInfo.LastName : userDetail.LastName;
                    userInfo.Email = (userDetail.Email == null) ? userInfo.Email : userDetail.Email;
                    // Both an empty and a null password end up as null here; any other value
                    // replaces the password.
                    if (userDetail.Password != "")
                        userInfo.Password = userDetail.Password;
                    else
                        userInfo.Password = null;

                    // A return value of 0 is treated as success; the user id is passed both as the
                    // target user and as the acting user.
                    if (_userServices.PutUserDetails(userId, userInfo, token, userId) == 0)
                    {
                        //update culture of particular user
                        if (userDetail.Culture != null)
                        {
                            // The back-office update is already saved here, so a missing profile
                            // row yields DataNotFound even though name and email changed.
                            var userProfile = _unitOfWork.UserProfileRepository.FindBy(e => e.USR_Id == userId).FirstOrDefault();

                            if (userProfile != null)
                            {
                                // update culture of the user profile
                                userProfile.USR_Culture = userDetail.Culture;

                                _unitOfWork.UserProfileRepository.Edit(userProfile);

                                // Save all the Changes[committing to the db]
                                _unitOfWork.Commit();

                                result = ResponseCode.Success;
                            }
                        }
                        else
                        {
                            // No culture in the request means success without touching the profile
                            // row.
                            result = ResponseCode.Success;
                        }
                    }
                }

                return result;

            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
    }
}
