/*
 * Adds an id lookup and an existence check to the STS_Status repository.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IStatusRepository : IBaseRepository<STS_Status>
    {
        STS_Status GetById(int id);
        bool Exists(STS_Status obj);
    }
}
