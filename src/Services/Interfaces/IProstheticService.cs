/*
 * Declares creating and reading a prosthetic record by its long id, with a ResponseCode status.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;

namespace JalneLia.Services.Interfaces
{
    internal interface IProstheticService
    {
        EnumerationUtils.ResponseCode CreateProsthetic(ProstheticModel prosthetic, out long prostheticId);
        EnumerationUtils.ResponseCode GetProsthetic(long prostheticId, out ProstheticModel prostheticResult);
    }
}
