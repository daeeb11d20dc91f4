/*
 * Repository for ORD_OrganDetails rows that adds nothing to BaseRepository. Access runs on the
 * injected DbContext, and _myContext holds a context that the constructor creates separately.
 */
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    public class OrganDetailsRepository : BaseRepository<ORD_OrganDetails>, IOrganDetailsRepository
    {
        #region Fields
        protected TalvolixPatientDBEntities _myContext;
        #endregion

        #region Constructor
        public OrganDetailsRepository(DbContext context)
            : base(context)
        {
            _myContext = new TalvolixPatientDBEntities();
        }
        #endregion
    }
}
