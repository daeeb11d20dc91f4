/*
 * Fetches a consent-case link by its id through the base repository's FindBy; the constructor also
 * creates a context of its own, separate from the injected one.
 */
using JalneLia.Repositories.Interfaces;
using System.Linq;
using JalneLia.Common;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Consent Case Repository
    /// </summary>
    public class ConsentCaseRepository : BaseRepository<COC_Consent_Case>,IConsentCaseRepository
    {
        #region Properties

        protected TalvolixPatientDBEntities myContext;

        #endregion
        
        #region Constructors

        /// <summary>
        /// Deafult Constructor
        /// </summary>
        /// <param name="context">Unit of work</param>
        public ConsentCaseRepository(DbContext context) : base(context)
        {
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion        
                
        #region Public Methods

        public COC_Consent_Case GetById(int consentCaseId)
        {
            // COC_ID is matched exactly, returning the first match, or null when no row has the
            // id.
            return FindBy(x => x.COC_ID == consentCaseId).FirstOrDefault();
        }

        #endregion
    }
}
