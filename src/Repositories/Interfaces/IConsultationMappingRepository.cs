/*
 * Declares the repository over COM_ConsultationMapping, with only the members IBaseRepository
 * gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IConsultationMappingRepository : IBaseRepository<COM_ConsultationMapping>
    {
    }
}
