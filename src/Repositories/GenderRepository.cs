/*
 * Fetches genders by GEN_Id and checks whether a gender exists. Both go through
 * BaseRepository.FindBy on the injected context, and myContext is a second context that the
 * constructor creates and neither method reads.
 */
using System;
using System.Linq;
using JalneLia.Repositories.Interfaces;
using JalneLia.Common;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    public class GenderRepository : BaseRepository<GEN_Gender>, IGenderRepository
    {
        #region Fields

        protected TalvolixPatientDBEntities myContext;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialises Gender Repository with connection to database
        /// </summary>
        /// <param name="context"></param>
        public GenderRepository(DbContext context)
            : base(context)
        {
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion

        #region public methods

        public GEN_Gender GetById(int id)
        {
            // FirstOrDefault gives null when no gender has this GEN_Id.
            return FindBy(x => x.GEN_Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Check if object exists in Database
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public Boolean Exists(GEN_Gender obj)
        {
            // Only GEN_Id is compared, so two objects with the same id but different fields both
            // count as existing.
            if (FindBy(x => x.GEN_Id == obj.GEN_Id).FirstOrDefault() != null)
                return true;
            return false;
        }
        #endregion
    }
}
