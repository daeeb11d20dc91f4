/*
 * Repository for COM_ConsultationMapping rows with no queries of its own. All access is inherited
 * from BaseRepository on the DbContext passed in, and myContext holds a second context that the
 * constructor creates but this class never reads.
 */
using JalneLia.Repositories.Interfaces;
using JalneLia.Common;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    public class ConsultationMappingRepository : BaseRepository<COM_ConsultationMapping>, IConsultationMappingRepository
    {
        #region Fields

        protected TalvolixPatientDBEntities myContext;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialises Consultation Mapping Repository with connection to database
        /// </summary>
        /// <param name="context"></param>
        public ConsultationMappingRepository(DbContext context)
            : base(context)
        {
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion
    }
}
