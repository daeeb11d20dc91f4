/*
 * Handles PRO_Prosthetic records only through inherited BaseRepository members, with no extra
 * queries.
 */
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Prosthetic Repository class
    /// </summary>
    public class ProstheticRepository : BaseRepository<PRO_Prosthetic>, IProstheticRepository
    {
        protected TalvolixPatientDBEntities _myContext;

        public ProstheticRepository(DbContext context)
            : base(context)
        {
            // A separate instance from the context passed to the base constructor.
            _myContext = new TalvolixPatientDBEntities();
        }
    }
}
