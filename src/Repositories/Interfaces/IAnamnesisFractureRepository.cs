/*
 * Declares the repository over AFR_Anamnesis_Fracture, with only the members IBaseRepository
 * gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IAnamnesisFractureRepository : IBaseRepository<AFR_Anamnesis_Fracture>
    {
    }
}
