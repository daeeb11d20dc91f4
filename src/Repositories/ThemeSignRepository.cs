using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Theme Sign Repository class
    /// </summary>
    public class ThemeSignRepository : BaseRepository<THS_ThemeSign>, IThemeSignRepository
    {
        /// <summary>
        /// Separate context; the queries below go through the base context.
        /// </summary>
        protected TalvolixPatientDBEntities myContext;

        public ThemeSignRepository(DbContext context)
            : base(context)
        {
            // Not disposed by this class.
            myContext = new TalvolixPatientDBEntities();
        }
        /// <summary>
        /// GetById method retrieve theme sign base on id as parameter
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public THS_ThemeSign GetById(int id)
        {
            return FindBy(x => x.THS_Id == id).FirstOrDefault<THS_ThemeSign>();
        }

        /// <summary>
        /// Returns the SEM_Id of every sign under the theme, one entry per sign, so duplicates
        /// stay.
        /// </summary>
        public List<int> GetByTheme(int themeId)
        {
            // A null SEM_Id becomes -1 rather than being dropped, e.g. signs with SEM_Id 5 and
            // null give [5, -1]. The ?? 0 branch is reached only for non-null values.
            return FindBy(x => x.THE_Id == themeId).Select(x => x.SEM_Id == null ? Convert.ToInt16(-1) : x.SEM_Id ?? 0).ToList();
        }

        /// <summary>
        /// Exists method checks if the theme sign exists or not
        /// </summary>
        /// <param name="obj"></param>
        /// <returns> Boolean value, true if theme sign exists else false</returns>
        public bool Exists(THS_ThemeSign obj)
        {
            // Throws if obj is null; only THS_Id is compared.
            var themeSign = FindBy(x => x.THS_Id == obj.THS_Id).FirstOrDefault<THS_ThemeSign>();
            if (themeSign != null)
                return true;
            else
                return false;
        }
    }

}
