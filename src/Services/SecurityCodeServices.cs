using JalneLia.Enumerations;
using System;
using JalneLia.Services.TalvolixBackOffice;

// SecurityCodeServices use to expose all Services related to SecurityCode.
namespace JalneLia.Services
{
    /// <summary>
    /// Thin wrapper that turns the back-office call into a ResponseCode.
    /// </summary>
    public class SecurityCodeServices
    {
        UserServices _userServices = new UserServices();

        /// <summary>
        /// Set the SetSecurityCode for the input user
        /// </summary>
        /// <param name="userId">the User Id</param>
        /// <param name="securityCode">the SecurityCode Id</param>
        /// <returns>the ResponseCode</returns>
        public EnumerationUtils.ResponseCode SetSecurityCode(Guid userId, out Guid securityCode)
        {
            try
            {
                // The user id is passed twice, so the user is recorded as acting on their own
                // account. Errors are rethrown, so Success is the only code returned.
                securityCode = _userServices.SetSecurityCode(userId, userId);
                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
