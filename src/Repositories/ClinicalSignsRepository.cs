/*
 * Gives clinical-sign records the shared base repository behaviour, with no queries of its own.
 */
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Clinical Signs Repository
    /// </summary>
    public class ClinicalSignsRepository : BaseRepository<CLS_ClinicalSigns>,IClinicalSignsRepository
    {
        /// <summary>
        /// Holds a context made by the constructor, not the one passed to the base.
        /// </summary>
        protected TalvolixPatientDBEntities MyContext;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="context"></param>
        public ClinicalSignsRepository(DbContext context) : base(context)
        {
            MyContext = new TalvolixPatientDBEntities();
        }
    }
}
