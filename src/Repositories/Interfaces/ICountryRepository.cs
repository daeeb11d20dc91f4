/*
 * Adds an id lookup and an existence check to the CNT_Country repository.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface ICountryRepository : IBaseRepository<CNT_Country>
    {
        CNT_Country GetById(int id);
        bool Exists(CNT_Country obj);
    }
}
