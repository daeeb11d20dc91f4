/*
 * Adds an id lookup and an existence check to the CAO_CaseOrgan base repository.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface ICaseOrganMappingRepository : IBaseRepository<CAO_CaseOrgan>
    {
        CAO_CaseOrgan GetById(int id);
        bool Exists(CAO_CaseOrgan obj);
    }
}
