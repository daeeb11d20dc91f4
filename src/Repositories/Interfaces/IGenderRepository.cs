/*
 * Adds an id lookup and an existence check to the GEN_Gender repository.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IGenderRepository : IBaseRepository<GEN_Gender>
    {
        GEN_Gender GetById(int id);
        bool Exists(GEN_Gender obj);
    }
}
