/*
 * Fetches case-organ mappings by id and checks whether one is already stored, both through the
 * base repository's FindBy.
 */
using JalneLia.Repositories.Interfaces;
using System.Linq;
using JalneLia.Common;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Case Organ Mapping Repository
    /// </summary>
    public class CaseOrganMappingRepository : BaseRepository<CAO_CaseOrgan>,ICaseOrganMappingRepository
    {
        #region Properties

        protected TalvolixPatientDBEntities myContext;

        #endregion

        #region Constructors

        /// <summary>
        /// Deafult Constructor
        /// </summary>
        /// <param name="context">Unit of work</param>
        public CaseOrganMappingRepository(DbContext context) : base(context)
        {
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion        

        #region Public Methods

        public CAO_CaseOrgan GetById(int id)
        {
            return FindBy(x=>x.CAO_Id==id).FirstOrDefault();
        }

        /// <summary>
        /// Only CAO_Id is compared, so a mapping with different content but the same id counts as
        /// existing; an object whose id is 0 counts only if a stored row has id 0.
        /// </summary>
        public bool Exists(CAO_CaseOrgan obj)
        {
            if (FindBy(x => x.CAO_Id == obj.CAO_Id).FirstOrDefault()!=null)
                return true;

               return false;
        }

        #endregion
    }
}
