/*
 * Returns the semiotic mappings of one theme, localized to the requesting user's culture. The
 * public method resolves the culture with GetUserLanguage, then passes the theme id, culture and
 * version string to a ThemeSemioticMappingBusiness built from the ExpertAPI setting and the
 * caller's token. Culture resolution may stage a new user profile in this instance's unit of work.
 * Any exception from the profile store or the API is rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

using JalneLia.Enumerations;
using JalneLia.DTO;
using JalneLia.Repositories.TalvolixExpert;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using JalneLia.DTO.TalvolixExpert;



namespace JalneLia.Services
{
    public class ThemeSemioticMappingService
    {

        UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();

        private string _talvolixExpertAPI = "";
        /// <summary>
        /// Lazily reads ExpertAPI from app settings; once it holds a non-empty value no further
        /// configuration reads happen.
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
        /// An active stored culture wins, an inactive one falls back to a Default culture; a user
        /// with no profile gets the Default-and-Active culture and a new profile row added to the
        /// unit of work, which this class never commits.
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
                    culture = cultureBusiness.GetAll().Where(e => e.Default).FirstOrDefault().Culture;
                }
            }
            else
            {
                culture = cultureBusiness.GetAll().Where(e => e.Default && e.Active).FirstOrDefault().Culture;
                _unitOfWork.UserProfileRepository.Add(new USR_UserProfile() { USR_Id = userId, USR_Culture = culture });
            }

            return culture;
        }



        public ThemeSemioticMappingService()
        {
        }

        /// <summary>
        /// Service to get the semiotic mappings of a Theme
        /// </summary>
        /// <param name="token">API key</param>
        /// <param name="themeSemioticMappingList">List of semiotic mappings - Output</param>
        /// <returns>Success or appropriate error on failure</returns>
        public EnumerationUtils.ResponseCode GetThemeSemioticMappingListByThemeId(int themeId, string version, Guid token, Guid userId, out List<ThemeSemioticMappingModel> themeSemioticMappingList)
        {
            try
            {
                themeSemioticMappingList = new List<ThemeSemioticMappingModel>();

                // Get Culture
                string culture = GetUserLanguage(token, userId);

                // Get Version
                VersionBusiness versionBusiness = new VersionBusiness(Talvolix_ExpertAPI, token.ToString());
                int versionId = versionBusiness.GetCurrentVersionId();

                // Get Semiotic Mappings
                IThemeSemioticMappingBusiness themeSemioticMappingBusiness = new ThemeSemioticMappingBusiness(Talvolix_ExpertAPI, token.ToString());
                // The business call takes theme id, then culture, then version, an order that
                // differs from this method's parameters.
                themeSemioticMappingList = themeSemioticMappingBusiness.GetSemioticMappingByThemeExpertId(themeId, culture, version);

                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                // Any failure surfaces as the original exception instead of an error response
                // code.
                throw;
            }
        }
    }
}
