/*
 * Fetches the pictures attached to a theme from the expert API, with no culture or version
 * involved. GetPictureByThemeId builds a ThemeExpertBusiness from the lazily read ExpertAPI
 * setting and the caller's token and returns its result through the out parameter.
 */
using JalneLia.DTO.TalvolixExpert;
using JalneLia.Enumerations;
using JalneLia.Repositories.TalvolixExpert;
using System;
using System.Configuration;

namespace JalneLia.Services
{
    public class ThemeService
    {
        private string _talvolixExpertAPI = "";
        /// <summary>
        /// Cached after the first non-empty read of the ExpertAPI app setting.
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

        public ThemeService()
        {
        }

        /// <summary>
        /// Service to get the pictures of a Theme
        /// </summary>
        /// <returns>Success or appropriate error on failure</returns>
        public EnumerationUtils.ResponseCode GetPictureByThemeId(int themeId, Guid token, out PictureModel picture)
        {
            try
            {
                picture = new PictureModel();

                // Get Pictures for a Theme
                ThemeExpertBusiness themeExpertBusiness = new ThemeExpertBusiness(Talvolix_ExpertAPI, token.ToString());

                // Replaces the empty model created above; if the API call throws, the method exits
                // by rethrowing and the caller gets no result.
                picture = themeExpertBusiness.GetPicturesByThemeId(themeId);

                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
