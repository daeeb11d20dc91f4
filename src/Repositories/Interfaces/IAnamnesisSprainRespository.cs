/*
 * Declares the repository over ASP_Anamnesis_Sprain, with only the members IBaseRepository gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IAnamnesisSprainRespository : IBaseRepository<ASP_Anamnesis_Sprain>
    {
    }
}
