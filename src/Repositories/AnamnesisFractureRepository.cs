using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Linq;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Repository for AFR_Anamnesis_Fracture; query and persistence operations are inherited from
    /// BaseRepository.
    /// </summary>
    public class AnamnesisFractureRepository : BaseRepository<AFR_Anamnesis_Fracture>, IAnamnesisFractureRepository
    {
        /// <summary>
        /// Anamnesis Fracture repository context 
        /// </summary>
        protected TalvolixPatientDBEntities _myContext;

        /// <summary>
        /// Anamnesis Fracture repository constructor
        /// </summary>
        /// <param name="context">Anamnesis Fracture repository context from inheritance</param>
        public AnamnesisFractureRepository(System.Data.Entity.DbContext context) : base(context)
        {
            // This is a separate context instance, so it does not share tracking with the context
            // passed to base.
            _myContext = new TalvolixPatientDBEntities();
        }
    }
}
