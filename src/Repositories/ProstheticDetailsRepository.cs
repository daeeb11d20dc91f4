/*
 * Provides PRD_Prosthetic_Details access solely through the inherited BaseRepository members; the
 * class defines no queries.
 */
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// ProstheticDetails Repository class
    /// </summary>
    public class ProstheticDetailsRepository : BaseRepository<PRD_Prosthetic_Details>, IProstheticDetailsRepository
    {
        protected TalvolixPatientDBEntities _myContext;

        public ProstheticDetailsRepository(DbContext context)
            : base(context)
        {
            // Creates its own instance rather than reusing the context given to the base.
            _myContext = new TalvolixPatientDBEntities();
        }
    }
}
