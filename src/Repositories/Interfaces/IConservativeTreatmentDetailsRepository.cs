/*
 * Declares the repository over TRD_Treatment_Details, with only the members IBaseRepository gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IConservativeTreatmentDetailsRepository : IBaseRepository<TRD_Treatment_Details>
    {
    }
}
