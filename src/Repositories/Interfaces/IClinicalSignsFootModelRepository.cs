/*
 * Declares the repository over CFM_ClinicalSignFootModel, with only the members IBaseRepository
 * gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IClinicalSignsFootModelRepository : IBaseRepository<CFM_ClinicalSignFootModel>
    {
    }
}
