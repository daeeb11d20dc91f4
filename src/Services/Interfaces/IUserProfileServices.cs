/*
 * Declares changing a user's culture string, keyed by the user's Guid.
 */
using JalneLia.Enumerations;
using JalneLia.DTO;

namespace JalneLia.Services.Interfaces
{
    internal interface IUserProfileServices
    {
        EnumerationUtils.ResponseCode EditUserCulture(System.Guid userId, string culture);
    }
}
