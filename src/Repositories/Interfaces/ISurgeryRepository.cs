/*
 * Declares the repository over SUR_Surgery, with only the members IBaseRepository gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface ISurgeryRepository : IBaseRepository<SUR_Surgery>
    {
    }
}
