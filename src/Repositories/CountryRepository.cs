/*
 * Fetches countries by CNT_Id and checks whether a country exists. Both go through
 * BaseRepository.FindBy on the injected context, while myContext is a separate context that the
 * constructor creates and that these methods leave unused.
 */
using System;
using System.Linq;
using JalneLia.Repositories.Interfaces;
using JalneLia.Common;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    public class CountryRepository : BaseRepository<CNT_Country>, ICountryRepository
    {

        #region Fields

        protected TalvolixPatientDBEntities myContext;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialises Country Repository with connection to database
        /// </summary>
        /// <param name="context"></param>
        public CountryRepository(DbContext context)
            : base(context)
        {
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion

        #region public methods

        public CNT_Country GetById(int id)
        {
            return FindBy(x => x.CNT_Id == id).FirstOrDefault();
        }

        public Boolean Exists(CNT_Country obj)
        {
            // Only CNT_Id is compared, so any other differing fields on obj do not affect the
            // result.
            if (FindBy(x => x.CNT_Id == obj.CNT_Id).FirstOrDefault() != null)
                return true;
            return false;
        }

        #endregion
    }
}
