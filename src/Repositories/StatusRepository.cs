using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System;
using System.Data.Entity;
using System.Linq;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Status Repository class
    /// </summary>
    public class StatusRepository : BaseRepository<STS_Status>, IStatusRepository
    {
        /// <summary>
        /// Separate context; lookups here use the base context instead.
        /// </summary>
        protected TalvolixPatientDBEntities myContext;

        public StatusRepository(DbContext context)
            : base(context)
        {
            // Not disposed by this class.
            myContext = new TalvolixPatientDBEntities();
        }
        
        /// <summary>
        /// GetById method retrieve Status base on id as parameter
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public STS_Status GetById(int id)
        {
            // Returns null when no status has this id.
            return FindBy(x => x.STS_Id == id).FirstOrDefault<STS_Status>();
        }

        /// <summary>
        /// Exists method checks if the status exists or not
        /// </summary>
        /// <param name="obj"></param>
        /// <returns> Boolean value, true if status exists else false</returns>
        public bool Exists(STS_Status obj)
        {
            // Throws if obj is null; only STS_Id decides existence.
            var status = FindBy(x => x.STS_Id == obj.STS_Id).FirstOrDefault<STS_Status>();
            if (status != null)
                return true;
            else
                return false;
        }
    }
}
