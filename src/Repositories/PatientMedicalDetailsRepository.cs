/*
 * Fetches a patient's medical details by patient id through BaseRepository.FindBy on the injected
 * context. myContext is a second context that the constructor creates and this lookup leaves
 * unused.
 */
using System.Linq;
using JalneLia.Repositories.Interfaces;
using JalneLia.Common;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    public class PatientMedicalDetailsRepository : BaseRepository<PMD_PatientMedicalDetails>, IPatientMedicalDetailsRepository
    {

        #region Fields

        protected TalvolixPatientDBEntities myContext;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialises Patient Medical Details Repository with connection to database
        /// </summary>
        /// <param name="context"></param>
        public PatientMedicalDetailsRepository(DbContext context)
            : base(context)
        {
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion

        #region public methods

        public PMD_PatientMedicalDetails GetByPatientId(int id)
        {
            // Matches on PAT_ID with no ordering, so when a patient has several rows, whichever
            // comes first is returned. The result is null when there is none.
            return FindBy(x => x.PAT_ID == id).FirstOrDefault();
        }

        #endregion
    }
}
