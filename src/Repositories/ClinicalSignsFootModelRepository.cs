/*
 * Gives clinical-sign foot model records the shared base repository behaviour; the injected
 * context goes to the base, and the field gets one created here.
 */
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    public class ClinicalSignsFootModelRepository : BaseRepository<CFM_ClinicalSignFootModel>,IClinicalSignsFootModelRepository
    {
        protected TalvolixPatientDBEntities MyContext;

        public ClinicalSignsFootModelRepository(DbContext context):base(context)
        {
            MyContext = new TalvolixPatientDBEntities();
        }
    }
}
