/*
 * Declares the repository over CLS_ClinicalSigns, with only the members IBaseRepository gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IClinicalSignsRepository : IBaseRepository<CLS_ClinicalSigns>
    {
    }
}
