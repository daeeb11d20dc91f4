/*
 * Declares creating and reading a conservative treatment by its long id, with a ResponseCode
 * status.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;

namespace JalneLia.Services.Interfaces
{
    internal interface IConservativeTreatmentServices
    {
        EnumerationUtils.ResponseCode CreateTreatment(ConservativeTreatmentModel treatment, out long id);
        EnumerationUtils.ResponseCode GetConservativeTreatment(long id, out ConservativeTreatmentModel result);
    }
}
