/*
 * Gives access to SUD_Surgery_Details records only through inherited BaseRepository members; it
 * adds no queries.
 */
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// SurgeryDetails Repository class
    /// </summary>
    public class SurgeryDetailsRepository : BaseRepository<SUD_Surgery_Details>, ISurgeryDetailsRepository
    {
        protected TalvolixPatientDBEntities _myContext;

        public SurgeryDetailsRepository(DbContext context)
            : base(context)
        {
            // Creates a separate instance instead of reusing the context passed to the base.
            _myContext = new TalvolixPatientDBEntities();
        }
    }
}
