/*
 * Repository for FRA_Fracture rows with no methods of its own. BaseRepository works on the
 * DbContext passed in, and _myContext holds a separately created context.
 */
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    public class FractureRepository : BaseRepository<FRA_Fracture>, IFractureRepository
    {
        #region Fields
        protected TalvolixPatientDBEntities _myContext;
        #endregion

        #region Constructor
        public FractureRepository(DbContext context)
            : base(context)
        {
            _myContext = new TalvolixPatientDBEntities();
        }
        #endregion
    }
}
