using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Theme Repository class
    /// </summary>
    public class ThemeRepository : BaseRepository<THE_Theme>, IThemeRepository
    {
        /// <summary>
        /// Separate context; the queries below go through the base context.
        /// </summary>
        protected TalvolixPatientDBEntities myContext;

        public ThemeRepository(DbContext context)
            : base(context)
        {
            // Not disposed by this class.
            myContext = new TalvolixPatientDBEntities();
        }
        /// <summary>
        /// GetById method retrieve theme base on id as parameter
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public THE_Theme GetById(int id)
        {
            // Returns null when no theme has this id.
            return FindBy(x => x.THE_Id == id).FirstOrDefault<THE_Theme>();
        }
        /// <summary>
        /// GetByDoctor method returns the list of themes based on doctor id
        /// </summary>
        /// <param name="doctorId"></param>
        /// <returns> List of themes </returns>
        public List<THE_Theme>GetByDoctor(int doctorId)
        {
            // Returns an empty list, never null, when the doctor has no themes.
            return FindBy(x => x.DOC_Id == doctorId).ToList();
        }

        /// <summary>
        /// Exists method checks if the theme exists or not
        /// </summary>
        /// <param name="obj"></param>
        /// <returns> Boolean value, true if theme exists else false</returns>
        public bool Exists(THE_Theme obj)
        {
            // Throws if obj is null; only THE_Id is compared.
            var theme = FindBy(x => x.THE_Id == obj.THE_Id).FirstOrDefault<THE_Theme>();
            if (theme != null)
                return true;
            else
                return false;
        }
    }

}
