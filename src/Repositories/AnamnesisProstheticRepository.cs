using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Linq;
using System.Linq.Expressions;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Repository for APR_Anamnesis_Prosthetic; it relies on BaseRepository for data access.
    /// </summary>
    public class AnamnesisProstheticRepository : BaseRepository<APR_Anamnesis_Prosthetic>, IAnamnesisProstheticRepository
    {
        /// <summary>
        /// Anamnesis Prosthetic repository context 
        /// </summary>
        protected TalvolixPatientDBEntities _myContext;

        /// <summary>
        /// Anamnesis Prosthetic repository constructor
        /// </summary>
        /// <param name="context">Anamnesis Prosthetic repository context from inheritance</param>
        public AnamnesisProstheticRepository(System.Data.Entity.DbContext context) : base(context)
        {
            // This creates its own context, distinct from the injected context, so entity tracking
            // is not shared between the two.
            _myContext = new TalvolixPatientDBEntities();
        }
    }
}
