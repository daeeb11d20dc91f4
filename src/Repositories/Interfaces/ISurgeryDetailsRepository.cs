/*
 * Declares the repository over SUD_Surgery_Details, with only the members IBaseRepository gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface ISurgeryDetailsRepository : IBaseRepository<SUD_Surgery_Details>
    {
    }
}
