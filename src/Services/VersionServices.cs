using System;
using System.Configuration;
using JalneLia.DTO.TalvolixExpert;
using JalneLia.Enumerations;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using JalneLia.Repositories.TalvolixExpert;

namespace JalneLia.Services
{
    /// <summary>
    /// Wraps the version business object behind the ExpertAPI setting and reports outcomes as
    /// response codes, while failures surface as exceptions.
    /// </summary>
    public class VersionServices
    {
        #region Properties

        private string _talvolixExpertAPI = "";
        private string Talvolix_ExpertAPI
        {
            get
            {
                // An empty string marks "not yet read". If the setting is absent, AppSettings
                // returns null, the cache stays null and this check never passes again.
                if (_talvolixExpertAPI == "")
                {
                    _talvolixExpertAPI = ConfigurationManager.AppSettings["ExpertAPI"];
                }
                return _talvolixExpertAPI;
            }
        }

        #endregion

        #region For Expert

        /// <summary>
        /// Version Services constructor
        /// Get new instance of Version Services
        /// </summary>
        public VersionServices() {}

        /// <summary>
        /// Gets the Current version id from Talvolix Expert API
        /// </summary>
        /// <param name="token"></param>
        /// <param name="versionId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetCurrentReleaseVersionId(Guid token, out int versionId)
        {
            try
            {
                // A new business object is built on every call, with the token passed as its
                // string form.
                IVersionBusiness versionBusiness = new VersionBusiness(Talvolix_ExpertAPI, token.ToString());
                // Only the success code is ever returned. Any failure propagates as an exception,
                // so callers never receive a non-success code from this method.
                versionId = versionBusiness.GetCurrentVersionId();

                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception ex)
            {
                // "throw ex" resets the stack trace to this line, unlike the bare "throw" in
                // GetVersion.
                throw ex;
            }
        }

        /// <summary>
        /// Gets a Version by Id from Talvolix Expert API
        /// </summary>
        /// <param name="token"></param>
        /// <param name="versionId"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetVersion(Guid token, int versionId, out VersionModel version)
        {
            try
            {
                IVersionBusiness versionBusiness = new VersionBusiness(Talvolix_ExpertAPI, token.ToString());
                // The version is passed through as the business object returns it, without a null
                // check.
                version = versionBusiness.GetVersion(versionId);

                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        #endregion
    }
}
