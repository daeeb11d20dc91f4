/*
 * Declares the repository over APR_Anamnesis_Prosthetic, with only the members IBaseRepository
 * gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IAnamnesisProstheticRepository : IBaseRepository<APR_Anamnesis_Prosthetic>
    {
    }
}
