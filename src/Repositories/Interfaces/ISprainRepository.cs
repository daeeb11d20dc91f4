/*
 * Declares the repository over SPR_Sprain, with only the members IBaseRepository gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface ISprainRepository : IBaseRepository<SPR_Sprain>
    {
    }
}
