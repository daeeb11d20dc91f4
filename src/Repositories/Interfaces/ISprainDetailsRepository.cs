/*
 * Declares the repository over SPD_Sprain_Details, with only the members IBaseRepository gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface ISprainDetailsRepository : IBaseRepository<SPD_Sprain_Details>
    {
    }
}
