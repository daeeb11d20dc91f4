/*
 * Declares creating a consultation mapping, with its long id returned through out.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;

namespace JalneLia.Services.Interfaces
{
    public interface IConsultationMappingService
    {
        EnumerationUtils.ResponseCode CreateConsultationMapping(ConsultationMappingModel consultationMapping, out long consultationMappingId);
    }
}
