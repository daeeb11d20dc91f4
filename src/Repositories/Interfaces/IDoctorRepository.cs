/*
 * Adds an id lookup and an existence check to the DOC_Doctor repository.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IDoctorRepository : IBaseRepository<DOC_Doctor>
    {
        DOC_Doctor GetById(int id);

        bool Exists(DOC_Doctor obj);
    }
}
