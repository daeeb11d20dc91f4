/*
 * Merges doctor rows held in the local repository with user accounts fetched from user and
 * institution services, returning a response code and the results through out parameters. Lists
 * from an institution are matched to local doctor rows by user Id, and details are resolved in
 * both directions between doctor Id and user account. Writes go through the one shared unit of
 * work and are saved by Commit. Adding a doctor also makes sure a user profile culture exists,
 * chosen through a culture service at the configured expert API address. Exceptions are rethrown
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalneLia.Services.TalvolixBackOffice;
using JalneLia.DTO;
using JalneLia.Enumerations;
using JalneLia.UnitOfWork;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using JalneLia.Repositories.TalvolixExpert;
using System.Configuration;
using LorviTra.Models;

namespace JalneLia.Services
{
    /// <summary>
    /// Doctor Service
    /// </summary>
    public class DoctorServices
    {
        #region Instance Variables

        /// <summary>
        /// Instance Variables
        /// </summary>
        private readonly TalvolixBackOffice.InstitutionServices _institutionServices = new TalvolixBackOffice.InstitutionServices();
        private readonly UserServices _userServices = new UserServices();
        private readonly UserProfileServices _userProfileServices = new UserProfileServices();
        /// <summary>
        /// All repository reads and writes in this class go through this single instance, and every
        /// change here is saved by calling its Commit.
        /// </summary>
        private readonly UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();
        /// <summary>
        /// An empty string marks the address as not yet loaded for the property below.
        /// </summary>
        private string _talvolixExpertAPI = "";

        /// <summary>
        /// Url of Expert
        /// </summary>
        public string Talvolix_ExpertAPI
        {
            get
            {
                // The setting is read on the first access that finds the field empty and is then
                // cached for the life of this service object.
                if (_talvolixExpertAPI == "")
                {
                    // Reads the ExpertAPI application setting, which AddDoctor passes to
                    // CultureBusiness.
                    _talvolixExpertAPI = ConfigurationManager.AppSettings["ExpertAPI"];
                }
                return _talvolixExpertAPI;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get All doctors by institution Id
        /// </summary>
        /// <param name="institutionId"></param>
        /// <param name="token"></param>
        /// <param name="doctorList"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetDoctorByInstitutionId(int institutionId, Guid token, out List<UserModel> doctorList)
        {
            try
            {
                // The result stays DataNotFound only when the institution service returns null; an
                // empty list still gives Success.
                var responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                doctorList = _institutionServices.GetDoctorListByInstitutionId(institutionId, token);
                if (doctorList != null)
                {
                    foreach (var eachDoctor in doctorList)
                    {
                        // Runs one repository query per doctor; a user with no doctor row keeps
                        // whatever Id the institution service set.
                        var doctorDetails = _unitOfWork.DoctorRepository.FindBy(e => e.USR_Id == eachDoctor.UserId).FirstOrDefault();
                        if (doctorDetails != null)
                        {
                            // For example, a user whose doctor row has DOC_Id 12 ends up with Id
                            // 12, so callers can treat the list Ids as doctor Ids.
                            eachDoctor.Id = doctorDetails.DOC_Id;
                        }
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
        /// Get All doctor for second opinion by instituion Id
        /// </summary>
        /// <param name="institutionId"></param>
        /// <param name="token"></param>
        /// <param name="caseId"></param>
        /// <param name="doctorList"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetDoctorForSecondOpinion(int institutionId, Guid token, int caseId, out List<UserModel> doctorList)
        {
            try
            {
                // Success needs both the case and the doctor list; if either is missing, the list
                // comes back unchanged with DataNotFound.
                var responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                doctorList = _institutionServices.GetDoctorListByInstitutionId(institutionId, token);
                var caseDetails = _unitOfWork.CaseRepository.FindBy(e => e.CAS_Id == caseId).FirstOrDefault();
                if (caseDetails != null && doctorList != null)
                {
                    foreach (var eachDoctor in doctorList)
                    {
                        var doctorDetails = _unitOfWork.DoctorRepository.FindBy(e => e.USR_Id == eachDoctor.UserId).FirstOrDefault();
                        if (doctorDetails != null)
                        {
                            eachDoctor.Id = doctorDetails.DOC_Id;
                        }
                    }
                    // This runs after the Ids are mapped, because the case stores a doctor Id. For
                    // example, a case with DOC_Id 7 removes the list entry with Id 7, so the
                    // doctor already on the case is not offered for a second opinion. Only the
                    // first match is removed.
                    var caseDoctor = doctorList.FirstOrDefault(e => e.Id == caseDetails.DOC_Id);
                    if (caseDoctor != null)
                        doctorList.Remove(caseDoctor);
                    
                    // Success is returned even when the case's doctor was not in the list.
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
        /// Get All Doctors
        /// </summary>
        /// <param name="doctorList"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetAllDoctors(out List<DoctorModel> doctorList)
        {
            try
            {
                // The out parameter gets a value here first and is then replaced by the query
                // result below.
                doctorList = new List<DoctorModel>();
                var allDoctor = _unitOfWork.DoctorRepository.GetAll();
                // Every repository row is turned into a model by the DoctorModel row constructor,
                // without calling the user service.
                doctorList = allDoctor.Select(e => new DoctorModel(e)).ToList();
                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get Doctor details by Id
        /// </summary>
        /// <param name="doctorId"></param>
        /// <param name="token"></param>
        /// <param name="doctorDetails"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetDoctorDetailsById(int doctorId, Guid token, out DoctorModel doctorDetails)
        {
            try
            {
                var responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                var doctorRow = _unitOfWork.DoctorRepository.FindBy(e => e.DOC_Id == doctorId).FirstOrDefault();
                // The out model is never null, so on DataNotFound callers get an empty model.
                doctorDetails = new DoctorModel();
                if (doctorRow != null)
                {
                    // Resolves the account from the row's user Id using the caller's token; a
                    // doctor row without a matching user still gives DataNotFound.
                    var userDetails = _userServices.GetUserByUserId(doctorRow.USR_Id, token);
                    if (userDetails != null)
                    {
                        doctorDetails.FirstName = userDetails.FirstName;
                        doctorDetails.LastName = userDetails.LastName;
                        doctorDetails.Email = userDetails.Email;
                        doctorDetails.UserId = userDetails.UserId;
                        doctorDetails.Id = doctorId;

                        UserProfileModel userProfile = new DTO.UserProfileModel();
                        // Culture is optional: if the profile lookup fails, Culture is left unset
                        // and the result is still Success.
                        if (_userProfileServices.GetUserCulture(userDetails.UserId, out userProfile) == EnumerationUtils.ResponseCode.Success)
                        {
                            doctorDetails.Culture = userProfile.Culture;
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
        /// Get Doctor details by user Id
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="token"></param>
        /// <param name="doctorDetails"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetDoctorDetailsByUserId(Guid userId, Guid token, out DoctorModel doctorDetails)
        {
            try
            {
                // This method returns Success whenever nothing throws, even if the user or the
                // doctor row is missing, so callers must inspect the model, for example Id left at
                // its default for a user who is not a doctor.
                doctorDetails = new DoctorModel();
                var userDetails = _userServices.GetUserByUserId(userId, token);
                if (userDetails != null)
                {
                    doctorDetails.FirstName = userDetails.FirstName;
                    doctorDetails.LastName = userDetails.LastName;
                    doctorDetails.Email = userDetails.Email;
                    doctorDetails.UserId = userDetails.UserId;

                    // The doctor row is looked up only when the user account exists.
                    var doctorRow = _unitOfWork.DoctorRepository.FindBy(e => e.USR_Id == userId).FirstOrDefault();
                    if (doctorRow != null)
                    {
                        doctorDetails.Id = doctorRow.DOC_Id;
                        // IsNew reflects DOC_NoPreviousConnection, the flag that SetAsNonNew
                        // clears.
                        doctorDetails.IsNew = doctorRow.DOC_NoPreviousConnection;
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
        /// Mark the doctor as no longer new
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode SetAsNonNew(Guid userId, Guid token)
        {
            try
            {
                var responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                var doctorRow = _unitOfWork.DoctorRepository.FindBy(e => e.USR_Id == userId).FirstOrDefault();
                if (doctorRow != null)
                {
                    // The flag is set to false and saved at once; calling this again for the same
                    // user finds the row and returns Success again.
                    doctorRow.DOC_NoPreviousConnection = false;
                    _unitOfWork.DoctorRepository.Edit(doctorRow);
                    _unitOfWork.Commit();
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
        /// Checks by user Id only, with no token and no user service call. On Success the model is
        /// built from the doctor row; otherwise an empty model comes back with DataNotFound.
        /// </summary>
        public EnumerationUtils.ResponseCode DoctorUserIdExists(Guid userId, out DoctorModel doctorDetails)
        {
            try
            {
                var responseCode = EnumerationUtils.ResponseCode.DataNotFound;
                doctorDetails = new DoctorModel();
                // A match means this user Id is already registered as a doctor.
                var doctorRow = _unitOfWork.DoctorRepository.FindBy(e => e.USR_Id == userId).FirstOrDefault();
                if (doctorRow != null)
                {
                    doctorDetails = new DoctorModel(doctorRow);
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
        /// Delete doctor details by Id
        /// </summary>
        /// <param name="doctorId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode DeleteDoctor(int doctorId)
        {
            try
            {
                // Deletes the rows matching the Id and commits. Success is returned whenever these
                // calls do not throw, with no check that a row existed.
                _unitOfWork.DoctorRepository.DeleteWhere(e => e.DOC_Id == doctorId);
                _unitOfWork.Commit();
                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Add Doctor
        /// </summary>
        /// <param name="doctor"></param>
        /// <param name="doctorId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode AddDoctor(string token, DoctorModel doctor, out int doctorId)
        {
            try
            {
                // The new row stays pending until the single Commit below, which also saves a
                // newly created profile when there is one.
                var newDoctor = _unitOfWork.DoctorRepository.Add(new DOC_Doctor
                {
                    USR_Id = doctor.UserId
                });

                // The user profile is fetched by its key, the doctor's user Id.
                var userProfile = _unitOfWork.UserProfileRepository.GetById(doctor.UserId);
                var cultureBusiness = new CultureBusiness(Talvolix_ExpertAPI, token);

                string culture;
                // For an existing profile, the stored culture is checked against the culture
                // service's Active flag, and the service's default culture is used otherwise.
                if (userProfile != null)
                {
                    string userCulture = userProfile.USR_Culture;
                    //TO check the user culture is active
                    if (cultureBusiness.GetByCulture(userCulture).Active)
                    {
                        culture = userCulture;
                    }
                    else
                    {
                        culture = cultureBusiness.GetAll().Where(e => e.Default).FirstOrDefault().Culture;
                    }
                }
                else
                {
                    // With no profile, a new one is created using the culture marked both default
                    // and active.
                    culture = cultureBusiness.GetAll().Where(e => e.Default && e.Active==true).FirstOrDefault().Culture;
                    _unitOfWork.UserProfileRepository.Add(new USR_UserProfile
                    {
                        USR_Id = doctor.UserId,
                        USR_Culture = culture
                    });
                }
                _unitOfWork.Commit();
                // DOC_Id is read after Commit, so it reflects the saved row.
                doctorId = newDoctor.DOC_Id;
                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Edit doctor
        /// </summary>
        /// <param name="token"></param>
        /// <param name="doctor"></param>
        /// <param name="doctorId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode EditDoctor(string token, DoctorModel doctor, int doctorId)
        {
            try
            {
                // If the doctor row or its user is not found, nothing changes and Success is still
                // returned.
                var doctorRow = _unitOfWork.DoctorRepository.FindBy(e => e.DOC_Id == doctorId).FirstOrDefault();
                if (doctorRow != null)
                {
                    var doctorUserId = doctorRow.USR_Id;
                    // The token string is parsed with the Guid constructor, so a malformed token
                    // throws FormatException, which is rethrown.
                    var userDetails = _userServices.GetUserByUserId(doctorUserId, new Guid(token));
                    if (userDetails != null)
                    {
                        // Only null fields in the incoming model keep the current value; an empty
                        // string overwrites it.
                        userDetails.FirstName = doctor.FirstName == null ? userDetails.FirstName : doctor.FirstName;
                        userDetails.LastName = doctor.LastName == null ? userDetails.LastName : doctor.LastName;
                        userDetails.Email = doctor.Email == null ? userDetails.Email : doctor.Email;
                        // An empty password is sent as null; any other value is copied as it is,
                        // and null stays null.
                        if (doctor.Password != "")
                        {
                            userDetails.Password = doctor.Password;
                        }
                        else
                        {
                            userDetails.Password = null;
                        }
                        //Checks if update user is succesfull
                        if (_userServices.PutUserDetails(doctorUserId, userDetails, new Guid(token), doctorUserId) == 0)
                        {
                            // A null culture leaves the profile untouched; otherwise the profile
                            // found by user Id is edited and committed separately from the user
                            // update.
                            if (doctor.Culture != null)
                            {
                                var userprofile = _unitOfWork.UserProfileRepository.FindBy(e => e.USR_Id == doctorUserId).FirstOrDefault();
                                //Edit Culture
                                userprofile.USR_Culture = doctor.Culture;
                                _unitOfWork.UserProfileRepository.Edit(userprofile);
                                _unitOfWork.Commit();
                            }
                        }
                    }
                }
                // Success is returned whether or not the user update or the culture change took
                // place.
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
