/*
 * Serves SPR_Sprain data purely through inherited BaseRepository members, adding no queries.
 */
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Sprain Repository class
    /// </summary>
    public class SprainRepository : BaseRepository<SPR_Sprain>, ISprainRepository
    {
        protected TalvolixPatientDBEntities _myContext;

        public SprainRepository(DbContext context)
            : base(context)
        {
            // Its own instance, distinct from the context given to the base constructor.
            _myContext = new TalvolixPatientDBEntities();
        }
    }
}
