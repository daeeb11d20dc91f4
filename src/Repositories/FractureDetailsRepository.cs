/*
 * Repository for FRD_Fracture_Details rows that adds nothing to BaseRepository. Access runs on the
 * injected DbContext, and _myContext is a second context that the constructor creates.
 */
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    public class FractureDetailsRepository : BaseRepository<FRD_Fracture_Details>, IFractureDetailsRepository
    {
        #region Fields
        protected TalvolixPatientDBEntities _myContext;
        #endregion

        #region Constructor
        public FractureDetailsRepository(DbContext context)
            : base(context)
        {
            _myContext = new TalvolixPatientDBEntities();
        }
        #endregion
    }
}
