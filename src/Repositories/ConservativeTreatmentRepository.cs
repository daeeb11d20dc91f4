/*
 * Repository for TRE_Treatment rows that adds nothing to BaseRepository. Data access runs on the
 * DbContext passed in, and _myContext holds a second context that the constructor creates on its
 * own.
 */
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    public class ConservativeTreatmentRepository : BaseRepository<TRE_Treatment>, IConservativeTreatmentRepository
    {
        #region Properties
        protected TalvolixPatientDBEntities _myContext;
        #endregion

        #region Constructor
        public ConservativeTreatmentRepository(DbContext context)
            : base(context)
        {
            _myContext = new TalvolixPatientDBEntities();
        }
        #endregion
    }
}
