/*
 * Adds an id lookup and an existence check to the CET_CaseTherapeuticEntity base repository.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface ICaseTherapeuticEntityRepository : IBaseRepository<CET_CaseTherapeuticEntity>
    {
        CET_CaseTherapeuticEntity GetById(int id);

        bool Exists(CET_CaseTherapeuticEntity obj);
    }
}
