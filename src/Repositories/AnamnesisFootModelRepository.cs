using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Linq;
using System.Linq.Expressions;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Repository for AFM_AnamnesisFootModel; its operations come from BaseRepository.
    /// </summary>
    public class AnamnesisFootModelRepository : BaseRepository<AFM_AnamnesisFootModel>, IAnamnesisFootModelRepository
    {
        /// <summary>
        /// Anamnesis FootModel repository context 
        /// </summary>
        protected TalvolixPatientDBEntities MyContext;

        /// <summary>
        /// Anamnesis FootModel repository constructor
        /// </summary>
        /// <param name="context">Anamnesis FootModel repository context from inheritance</param>
        public AnamnesisFootModelRepository(System.Data.Entity.DbContext context) : base(context)
        {
            // A fresh context is created here, independent of the injected context given to the
            // base class.
            MyContext = new TalvolixPatientDBEntities();
        }
    }
}
