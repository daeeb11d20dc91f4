/*
 * Declares creating and reading a surgery by its long id, with a ResponseCode status and the data
 * in out parameters.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;

namespace JalneLia.Services.Interfaces
{
    internal interface ISurgeryServices
    {
        EnumerationUtils.ResponseCode CreateSurgery(SurgeryModel surgery, out long id);
        EnumerationUtils.ResponseCode GetSurgery(long id, out SurgeryModel result);
    }
}
