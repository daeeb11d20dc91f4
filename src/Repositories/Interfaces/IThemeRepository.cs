/*
 * Adds an id lookup, an existence check and a per-doctor list to the THE_Theme repository.
 */
using JalneLia.Common;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces
{
    public interface IThemeRepository : IBaseRepository<THE_Theme>
    {
        THE_Theme GetById(int id);
        bool Exists(THE_Theme obj);
        List<THE_Theme> GetByDoctor(int doctorId);
    }
}
