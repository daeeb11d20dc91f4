/*
 * Declares the repository over FRA_Fracture, with only the members IBaseRepository gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IFractureRepository : IBaseRepository<FRA_Fracture>
    {
    }
}
