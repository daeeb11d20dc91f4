/*
 * Repository for TRD_Treatment_Details rows that adds nothing to BaseRepository. Queries run on
 * the injected DbContext, and _myContext is a separate context that the constructor creates on its
 * own.
 */
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    public class ConservativeTreatmentsDetailsRepository : BaseRepository<TRD_Treatment_Details>, IConservativeTreatmentDetailsRepository
    {
        #region Properties
        protected TalvolixPatientDBEntities _myContext;
        #endregion

        #region Constructor
        public ConservativeTreatmentsDetailsRepository(DbContext context)
            : base(context)
        {
            _myContext = new TalvolixPatientDBEntities();
        }
        #endregion
    }
}
