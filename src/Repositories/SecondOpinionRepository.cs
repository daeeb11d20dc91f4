using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;
using System.Linq;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Second Opinion Repository class
    /// </summary>
    public class SecondOpinionRepository : BaseRepository<SOP_Second_Opinion>, ISecondOpinionRepository
    {
        /// <summary>
        /// Separate context; the lookup below goes through the base context instead.
        /// </summary>
        protected TalvolixPatientDBEntities myContext;

        public SecondOpinionRepository(DbContext context)
            : base(context)
        {
            // Not disposed by this class.
            myContext = new TalvolixPatientDBEntities();
        }

        /// <summary>
        /// GetBySecondOpinionId method retrieve Second Opinion base on Second Opinion Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public SOP_Second_Opinion GetBySecondOpinionId(int id)
        {
            // Returns a single record, or null when no second opinion has this id.
            return FindBy(x => x.SOP_ID == id).FirstOrDefault<SOP_Second_Opinion>();
        }
    }

}
