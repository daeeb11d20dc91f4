/*
 * Gives access to SUR_Surgery records only through inherited BaseRepository members, adding no
 * queries.
 */
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Surgery Repository class
    /// </summary>
    public class SurgeryRepository : BaseRepository<SUR_Surgery>, ISurgeryRepository
    {
        protected TalvolixPatientDBEntities _myContext;

        public SurgeryRepository(DbContext context)
            : base(context)
        {
            // A separate instance from the context the base constructor receives.
            _myContext = new TalvolixPatientDBEntities();
        }
    }
}
