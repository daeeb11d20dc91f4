/*
 * Serves SPD_Sprain_Details data purely through inherited BaseRepository members; no queries are
 * added here.
 */
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// SprainDetails Repository class
    /// </summary>
    public class SprainDetailsRepository : BaseRepository<SPD_Sprain_Details>, ISprainDetailsRepository
    {
        protected TalvolixPatientDBEntities _myContext;

        public SprainDetailsRepository(DbContext context)
            : base(context)
        {
            // Its own instance, distinct from the context the base constructor receives.
            _myContext = new TalvolixPatientDBEntities();
        }
    }
}
