/*
 * Fetches doctors by DOC_Id and checks whether a doctor exists. Both use BaseRepository.FindBy on
 * the injected context, and myContext is a separately created context that these methods do not
 * use.
 */
using System;
using System.Linq;
using JalneLia.Repositories.Interfaces;
using JalneLia.Common;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    public class DoctorRepository : BaseRepository<DOC_Doctor>, IDoctorRepository
    {

        #region Fields

        protected TalvolixPatientDBEntities myContext;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialises Doctor Repository with connection to database
        /// </summary>
        /// <param name="context"></param>
        public DoctorRepository(DbContext context)
            : base(context)
        {
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion

        #region public methods

        public DOC_Doctor GetById(int id)
        {
            return FindBy(x => x.DOC_Id == id).FirstOrDefault();
        }

        public Boolean Exists(DOC_Doctor obj)
        {
            // Existence depends on DOC_Id alone, not on the rest of obj's fields.
            if (FindBy(x => x.DOC_Id == obj.DOC_Id).FirstOrDefault() != null)
                return true;
            return false;
        }

        #endregion
    }
}
