/*
 * Reads anamnesis records through a context the repository creates itself, letting callers filter
 * by anamnesis id, patient id or both, where a zero id means that filter is not applied.
 */
using System.Collections.Generic;
using System.Linq;
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Anamnesis Reopsitory
    /// </summary>
    public class AnamnesisRepository : BaseRepository<ANM_Anamnesis>,IAnamnesisRepository
    {
        protected TalvolixPatientDBEntities MyContext;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="context"></param>
        public AnamnesisRepository(DbContext context) : base(context)
        {
            MyContext = new TalvolixPatientDBEntities();
        }
        /// <summary>
        /// With anamnesisId 0 and patientId 7, every anamnesis of patient 7 is returned. With 5 and
        /// 0, only anamnesis 5 is returned. With both non-zero, a row must match both ids.
        /// </summary>
        public List<ANM_Anamnesis> GetAnamnesisList(long anamnesisId, long patientId)
        {
            return (from a in MyContext.ANM_Anamnesis
                    where (a.ANM_ID == anamnesisId && a.PAT_ID == patientId)
                    || (anamnesisId == 0 && a.PAT_ID == patientId) 
                    || (a.ANM_ID == anamnesisId && patientId == 0)
                    select a).ToList();
        }
    }
}
