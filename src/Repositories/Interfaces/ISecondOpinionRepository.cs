/*
 * Adds a lookup by id to the SOP_Second_Opinion repository.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface ISecondOpinionRepository : IBaseRepository<SOP_Second_Opinion>
    {
        SOP_Second_Opinion GetBySecondOpinionId(int id);
    }
}
