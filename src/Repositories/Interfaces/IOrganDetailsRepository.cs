/*
 * Declares the repository over ORD_OrganDetails, with only the members IBaseRepository gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IOrganDetailsRepository : IBaseRepository<ORD_OrganDetails>
    {
    }
}
