using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Linq;
using System.Linq.Expressions;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Repository for ANB_Anamnesis_BlobDetails; querying is inherited from BaseRepository.
    /// </summary>
    public class AnamnesisBlobDetailsRepository : BaseRepository<ANB_Anamnesis_BlobDetails>, IAnamnesisBlobDetailsRepository
    {
        /// <summary>
        /// Anamnesis BlobDetails repository context 
        /// </summary>
        protected TalvolixPatientDBEntities MyContext;

        /// <summary>
        /// Anamnesis BlobDetails repository constructor
        /// </summary>
        /// <param name="context">Anamnesis BlobDetails repository context from inheritance</param>
        public AnamnesisBlobDetailsRepository(System.Data.Entity.DbContext context) : base(context)
        {
            // This opens a second context that is separate from the one passed to the base, so
            // changes made through one are not seen by the other.
            MyContext = new TalvolixPatientDBEntities();
        }
    }
}
