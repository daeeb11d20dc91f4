/*
 * Serves theme lists and single themes from the expert API in the caller's language. Each public
 * method first resolves a culture through GetUserLanguage from the user's stored profile and the
 * API's culture list. It then builds a ThemeExpertBusiness from the configured API address and the
 * caller's token, and asks it for themes of the requested version string. Exceptions from any step
 * reach the caller unchanged.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

using JalneLia.Enumerations;
using JalneLia.Repositories.Interfaces;
using JalneLia.DTO;
using JalneLia.Repositories.TalvolixExpert;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using JalneLia.DTO.TalvolixExpert;
using LorviTra.Models;
using JalneLia.DTO.TalvolixBackOffice;
using JalneLia.Services.Interfaces;




namespace JalneLia.Services
{
    public class ThemeExpertServices
    {

        /// <summary>
        /// One unit of work per service instance; the profile lookup and any profile staged in
        /// GetUserLanguage go through it.
        /// </summary>
        UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();

        private string _talvolixExpertAPI = "";
        /// <summary>
        /// Reads the ExpertAPI app setting on first access and caches it. A missing key gives null,
        /// which is then returned on every later call because null does not equal the empty-string
        /// sentinel.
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
        /// The stored profile culture is used when the API reports it active; otherwise a culture
        /// flagged Default is chosen.
        /// </summary>
        private string GetUserLanguage(Guid token, Guid userId)
        {
            USR_UserProfile userProfile = _unitOfWork.UserProfileRepository.GetById(userId);
            ICultureBusiness cultureBusiness = new CultureBusiness(Talvolix_ExpertAPI, token.ToString());
            string culture;

            if (userProfile != null)
            {
                culture = userProfile.USR_Culture;

                if (!cultureBusiness.GetByCulture(culture).Active)
                {
                    // This fallback filters on Default only; FirstOrDefault yields null when no
                    // culture is Default, and reading Culture then throws NullReferenceException.
                    culture = cultureBusiness.GetAll().Where(e => e.Default).FirstOrDefault().Culture;
                }
            }
            else
            {
                culture = cultureBusiness.GetAll().Where(e => e.Default && e.Active).FirstOrDefault().Culture;

                // A first-time user gets a profile holding the Default-and-Active culture, so
                // later lookups find it; the row is only added to the unit of work, and this class
                // calls no Commit.
                _unitOfWork.UserProfileRepository.Add(new USR_UserProfile() { USR_Id = userId, USR_Culture = culture });
            }

            return culture;
        }

        public ThemeExpertServices()
        {
        }

        /// <summary>
        /// Service to get all Themes of the given version
        /// </summary>
        /// <param name="token">API key</param>
        /// <param name="themeExpertList">List of Themes - Output</param>
        /// <returns>Success or appropriate error on failure</returns>
        public EnumerationUtils.ResponseCode GetThemeExpertByVersion(string version, Guid token, Guid userId, out List<ThemeExpertModel> themeExpertList)
        {
            try
            {
                themeExpertList = new List<ThemeExpertModel>();

                // Get Culture
                string culture = GetUserLanguage(token, userId);

                // Get Version
                VersionBusiness versionBusiness = new VersionBusiness(Talvolix_ExpertAPI, token.ToString());
                int versionId = versionBusiness.GetCurrentVersionId();

                // Get Themes
                ThemeExpertBusiness themeExpertBusiness = new ThemeExpertBusiness(Talvolix_ExpertAPI, token.ToString());
                // The list created above is replaced by the one the API returns for the resolved
                // culture and the caller's version string.
                themeExpertList = themeExpertBusiness.GetAllThemeExpert(culture, version);

                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace, so Success is returned only when every
                // call completes.
                throw;
            }
        }


        /// <summary>
        /// Service to get Theme of the given version by id
        /// </summary>
        /// <param name="themeId">Theme id</param>
        /// <param name="token">API key</param>
        /// <param name="themeExpert">Theme - Output</param>
        /// <returns>Success or appropriate error on failure</returns>
        public EnumerationUtils.ResponseCode GetThemeExpertByThemeIdVersion(int themeId, string version, Guid token, Guid userId, out ThemeExpertModel themeExpert)
        {
            try
            {
                // Get Culture
                string culture = GetUserLanguage(token, userId);

                // Get Version
                VersionBusiness versionBusiness = new VersionBusiness(Talvolix_ExpertAPI, token.ToString());
                int versionId = versionBusiness.GetCurrentVersionId();

                // Get Theme
                ThemeExpertBusiness themeExpertBusiness = new ThemeExpertBusiness(Talvolix_ExpertAPI, token.ToString());
                themeExpert = themeExpertBusiness.GetThemeExpertById(culture, themeId, version);

                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
