/*
 * Fetches case therapeutic entities by id and tests whether one is already stored, through the
 * base repository's FindBy; the constructor also creates its own context.
 */
using JalneLia.Repositories.Interfaces;
using System.Linq;
using JalneLia.Common;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Case Therapeutic Entity Repository
    /// </summary>
    public class CaseTherapeuticEntityRepository : BaseRepository<CET_CaseTherapeuticEntity>,ICaseTherapeuticEntityRepository
    {
        #region Properties

        protected TalvolixPatientDBEntities myContext;

        #endregion
        
        #region Constructors

        /// <summary>
        /// Deafult Constructor
        /// </summary>
        /// <param name="context">Unit of work</param>
        public CaseTherapeuticEntityRepository(DbContext context) : base(context)
        {
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion        
                
        #region Public Methods

        /// <summary>
        /// Returns null when no entity has the id.
        /// </summary>
        public CET_CaseTherapeuticEntity GetById(int id)
        {
            return FindBy(x=>x.CET_Id==id).FirstOrDefault();
        }

        /// <summary>
        /// Only CET_Id is compared, so any object carrying a stored id is reported as existing,
        /// whatever its other values are.
        /// </summary>
        public bool Exists(CET_CaseTherapeuticEntity obj)
        {
            if (FindBy(x => x.CET_Id == obj.CET_Id).FirstOrDefault()!=null)
                return true;

               return false;
        }

        #endregion
    }
}
