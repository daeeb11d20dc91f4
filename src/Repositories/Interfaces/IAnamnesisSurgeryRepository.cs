/*
 * Declares the repository over ASU_Anamnesis_Surgery, with only the members IBaseRepository gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IAnamnesisSurgeryRepository : IBaseRepository<ASU_Anamnesis_Surgery>
    {
    }
}
