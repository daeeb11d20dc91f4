/*
 * Declares the repository over TRE_Treatment, with only the members IBaseRepository gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IConservativeTreatmentRepository : IBaseRepository<TRE_Treatment>
    {
    }
}
