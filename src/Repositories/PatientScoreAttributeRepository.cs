using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System;
using System.Data.Entity;
using System.Linq;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Patient Score Attribute Repository class
    /// </summary>
    public class PatientScoreAttributeRepository : BaseRepository<PSA_PatientScoreAttribute>, IPatientScoreAttributeRepository
    {
        /// <summary>
        /// Second context, independent of the one passed to the base constructor.
        /// </summary>
        protected TalvolixPatientDBEntities myContext;

        public PatientScoreAttributeRepository(DbContext context)
            : base(context)
        {
            // Not disposed by this class.
            myContext = new TalvolixPatientDBEntities();
        }

        /// <summary>
        /// GetById method retrieve patient score attribute base on id as parameter
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public PSA_PatientScoreAttribute GetById(int id)
        {
            // Returns null when the id is not found.
            return FindBy(x => x.PSA_Id == id).FirstOrDefault<PSA_PatientScoreAttribute>();
        }
        /// <summary>
        /// Exists method checks if the patient score attribute exists or not
        /// </summary>
        /// <param name="obj"></param>
        /// <returns> Boolean value, true if patient score attribute exists else false</returns>
        public bool Exists(PSA_PatientScoreAttribute obj)
        {
            // Throws if obj is null; existence is decided by PSA_Id alone.
            var scoreAttribute = FindBy(x => x.PSA_Id == obj.PSA_Id).FirstOrDefault<PSA_PatientScoreAttribute>();
            if (scoreAttribute != null)
                return true;
            else
                return false;
        }
    }

}
