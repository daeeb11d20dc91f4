/*
 * Adds an id lookup and an existence check to the THS_ThemeSign repository; GetByTheme returns int
 * values, not rows.
 */
using JalneLia.Common;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces
{
    public interface IThemeSignRepository : IBaseRepository<THS_ThemeSign>
    {
        THS_ThemeSign GetById(int id);
        bool Exists(THS_ThemeSign obj);
        List<int> GetByTheme(int themeId);
    }
}
