/*
 * Looks up the medical details of a case through the base repository; the constructor also creates
 * a context apart from the injected one given to the base.
 */
using JalneLia.Repositories.Interfaces;
using System.Linq;
using JalneLia.Common;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Case Medical Details Repository
    /// </summary>
    public class CaseMedicalDetailsRepository : BaseRepository<CMD_CasePatientMedicalDetails>,ICaseMedicalDetailsRepository
    {
        #region Properties

        protected TalvolixPatientDBEntities myContext;

        #endregion
        
        #region Constructors

        /// <summary>
        /// Deafult Constructor
        /// </summary>
        /// <param name="context">Unit of work</param>
        public CaseMedicalDetailsRepository(DbContext context) : base(context)
        {
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion        
                
        #region Public Methods

        /// <summary>
        /// Returns the first details row for the case, or null; when one case has several rows,
        /// which one is returned is not fixed.
        /// </summary>
        public CMD_CasePatientMedicalDetails GetByCaseId(int id)
        {
            return FindBy(x=>x.CAS_ID==id).FirstOrDefault();
        }

        #endregion
    }
}
