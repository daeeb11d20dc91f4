/*
 * Declares the repository over ATR_Anamnesis_Treatment, with only the members IBaseRepository
 * gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IAnamnesisTreatmentRepository : IBaseRepository<ATR_Anamnesis_Treatment>
    {
    }
}
