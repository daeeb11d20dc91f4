/*
 * Declares the repository over the V_Patient type, with only the members IBaseRepository gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IPatientViewRepository : IBaseRepository<V_Patient>
    {
    }
}
