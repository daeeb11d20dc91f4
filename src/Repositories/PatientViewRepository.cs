/*
 * Exposes V_Patient data through inherited BaseRepository members only; it adds no queries of its
 * own.
 */
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Patient View Repository class
    /// </summary>
    public class PatientViewRepository : BaseRepository<V_Patient>, IPatientViewRepository
    {
        protected TalvolixPatientDBEntities myContext;

        public PatientViewRepository(DbContext context)
            : base(context)
        {
            // A fresh instance, separate from the context handed to the base constructor.
            myContext = new TalvolixPatientDBEntities();
        }

    }

}
