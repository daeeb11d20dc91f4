/*
 * Declares reading organ details for a pair of long ids into a single OrganDetailsModel.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;

namespace JalneLia.Services.Interfaces
{
    internal interface IOrganDetailsService
    {
        EnumerationUtils.ResponseCode GetOrganDetails(long anmId, long cliId, out OrganDetailsModel organList);
    }
}
