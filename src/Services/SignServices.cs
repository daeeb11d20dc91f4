/*
 * Reads sign data from the expert web API and turns it into consultation attribute lists. Both
 * public methods ask the expert version service for the current version id and send the user token
 * with each call. GetConsultationAttributeBySemioticIdVersion also takes the user's language from
 * the local user profile through GetUserLanguage, then loads the semiotic, its signs and one
 * mapping per sign. The API base address is read from configuration once per instance and cached
 * in _talvolixExpertAPI, which the methods share along with the local unit of work.
 */
using System;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using System.Linq;
using LorviTra.Models;
using JalneLia.DTO;
using JalneLia.DTO.TalvolixExpert;
using JalneLia.Enumerations;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using JalneLia.Repositories.TalvolixExpert;
using JalneLia.UnitOfWork;

// SignServices use to expose all Services related to Sign.
namespace JalneLia.Services
{
    public class SignServices
    {
        UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();
        private string _talvolixExpertAPI = "";

        /// <summary>
        /// Reads the ExpertAPI app setting lazily, with the empty string meaning "not read yet"; if
        /// the setting is missing, the field holds null afterwards and is not read again.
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

        /// <summary>
        /// Get the SignValueParameter from the expert Webapi.
        /// </summary>
        /// <param name="id"> the sign id</param>
        /// <param name="token">the user token</param>
        /// <param name="userId">the login user Id</param>
        /// <param name="res"> the SignValueParameter list</param>
        /// <returns>the ResponseCode</returns>
        public EnumerationUtils.ResponseCode GetSignValueParameters(string id, Guid token, Guid userId ,out List<SignValueParameter> res)
        {
            // Set first so the out parameter is assigned even when the outer catch returns
            // InternalServerError.
            res = null;
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // An HttpRequestException from the status check is rethrown here and then
                    // caught by the outer handler, so any failure, HTTP or other, ends as
                    // InternalServerError with res left null.
                    try
                    {
                        // Reading Talvolix_ExpertAPI here also fills _talvolixExpertAPI, which the
                        // BaseAddress line below reads directly.
                        var versionBusiness = new VersionBusiness(Talvolix_ExpertAPI, token.ToString());
                        var currentExpertVersion = versionBusiness.GetCurrentVersionId();
                        client.BaseAddress = new Uri(_talvolixExpertAPI);
                        client.DefaultRequestHeaders.Add("Token", token.ToString());
                        client.DefaultRequestHeaders.Accept.Clear();
                        // A version of -1 leaves out the version part; for version 12 the header
                        // is "application/json;local-language=en_GB;version=12".
                        client.DefaultRequestHeaders.Add("Accept", currentExpertVersion != -1 ? "application/json;local-language=en_GB;version=" + currentExpertVersion : "application/json;local-language=en_GB");

                        // .Result blocks the calling thread until the response arrives; the sign
                        // id is appended to the path as given.
                        HttpResponseMessage response = client.GetAsync("api/SignvalueParameter/GetBySigId/" + id).Result;
                        response.EnsureSuccessStatusCode();
                        res =
                            response.Content.ReadAsAsync<List<SignValueParameter>>()
                                .Result; //Make sure to add a reference to System.Net.Http.Formatting.dll
                    }
                    catch (HttpRequestException)
                    {
                        throw;
                    }
                }
                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                return EnumerationUtils.ResponseCode.InternalServerError;
            }
        }
        
        /// <summary>
        /// Get the user language using the webapi
        /// </summary>
        /// <param name="token">the user token</param>
        /// <param name="userId">the login user Id</param>
        /// <returns>the user language</returns>
        private string GetUserLanguage(Guid token, Guid userId)
        {
            // The stored profile culture is used only if the expert API reports it active,
            // otherwise the default culture is taken; a user with no profile gets the culture
            // marked both default and active, and a new profile holding it is added to the unit of
            // work, with no commit in this method.
            USR_UserProfile userProfile = _unitOfWork.UserProfileRepository.GetById(userId);

            ICultureBusiness cultureBusiness = new CultureBusiness(Talvolix_ExpertAPI, token.ToString());
            string userLanguage;
            // user profile exist
            if (userProfile != null)
            {
                var culture = userProfile.USR_Culture;
                if (cultureBusiness.GetByCulture(culture).Active)
                {
                    userLanguage = culture;
                }
                else
                {
                    // This fallback does not require the default culture to be active; if none is
                    // marked default, FirstOrDefault returns null and reading Culture throws to
                    // the caller.
                    userLanguage = cultureBusiness.GetAll().Where(e => e.Default).FirstOrDefault().Culture;
                }

            }
            // no user profile exist
            else
            {
                userLanguage = cultureBusiness.GetAll().Where(e => e.Default&&e.Active).FirstOrDefault().Culture;
                _unitOfWork.UserProfileRepository.Add(new USR_UserProfile()
                {
                    USR_Id = userId,
                    USR_Culture = userLanguage
                });
            }
            return userLanguage;
        }

        /// <summary>
        /// Get the ConsultationAttributes from the expert Webapi.
        /// </summary>
        /// <param name="semioticId"> the semiotic id</param>
        /// <param name="version">the expert version</param>
        /// <param name="token">the user token</param>
        /// <param name="userId">the login user Id</param>
        /// <param name="consultationAttributeList"> the ConsultationAttribute list</param>
        /// <returns>the ResponseCode</returns>
        public EnumerationUtils.ResponseCode GetConsultationAttributeBySemioticIdVersion(int semioticId, int version,
            Guid token, Guid userId,
            out List<ConsultationAttributeModel> consultationAttributeList)
        {
            try
            {
                var language = GetUserLanguage(token, userId);
                var versionBusiness = new VersionBusiness(Talvolix_ExpertAPI, token.ToString());
                var currentExpertVersion = versionBusiness.GetCurrentVersionId();
                // A version of -1 means "use the current expert version"; any other value, for
                // example 7, replaces it for the sign list.
                if (version != -1)
                {
                    currentExpertVersion = version;
                }
                var semioticSignMappingExtendedBusiness = new SemioticSignMappingExtendedBusiness(Talvolix_ExpertAPI, token.ToString());
                var semioticBusiness = new SemioticBusiness(Talvolix_ExpertAPI, token.ToString());
                // Only the first result for the one-item id list is used; if none comes back,
                // semiotic is null and reading ParentsLabel below throws.
                SemioticModel semiotic = semioticBusiness.GetByListId(new List<int> {semioticId}, language).FirstOrDefault();
                var semioticSignMappingExtendedBusinessList =
                       new SemioticSignMappingExtendedBusiness(Talvolix_ExpertAPI, token.ToString())
                        .GetSignsBySemioticId(semioticId, currentExpertVersion, language);

                consultationAttributeList = new List<ConsultationAttributeModel>();
                foreach (SignModel signModel in semioticSignMappingExtendedBusinessList)
                {
                    ConsultationAttributeModel newConsultationAttributeModel = new ConsultationAttributeModel();
                    SemioticSignMappingExtendedModel semioticSignMappingExtendedModel = null;
                    // Both branches pass the caller's version unchanged, so with -1 the mapping
                    // lookup receives -1 rather than the resolved current version id.
                    if (version != -1)
                    {
                        semioticSignMappingExtendedModel = semioticSignMappingExtendedBusiness.GetBySemAndSigId(semioticId, signModel.Id, language, version);
                    }
                    else
                    {
                        semioticSignMappingExtendedModel = semioticSignMappingExtendedBusiness.GetBySemAndSigId(semioticId, signModel.Id, language, -1);
                    }
                    newConsultationAttributeModel.Attribute = signModel;
                    newConsultationAttributeModel.AttributeId = signModel.Id;
                    newConsultationAttributeModel.From = signModel.From;
                    // A null mapping from GetBySemAndSigId makes these reads throw, and the
                    // exception reaches the caller through the rethrow.
                    newConsultationAttributeModel.GeneralHealthFlag = semioticSignMappingExtendedModel.GeneralHealthFlag;
                    // SignId and SignName describe the semiotic and its mapping, while Attribute
                    // and AttributeId hold the sign itself.
                    newConsultationAttributeModel.SignId = semioticId;
                    newConsultationAttributeModel.SignName = semioticSignMappingExtendedModel.SemName;
                    newConsultationAttributeModel.SignParentsLabel = semiotic.ParentsLabel;
                    newConsultationAttributeModel.To = signModel.To;
                    newConsultationAttributeModel.UpdatedBy = signModel.UpdateBy;
                    newConsultationAttributeModel.UpdatedDate = signModel.UpdatedDate;
                    newConsultationAttributeModel.Values = semioticSignMappingExtendedModel.Values;

                    consultationAttributeList.Add(newConsultationAttributeModel);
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
