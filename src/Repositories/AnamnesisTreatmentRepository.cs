/*
 * Repository for ATR_Anamnesis_Treatment rows with no queries of its own. All reads and writes go
 * through BaseRepository on the DbContext passed in, while MyContext holds a second context that
 * the constructor creates.
 */
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    public class AnamnesisTreatmentRepository : BaseRepository<ATR_Anamnesis_Treatment>, IAnamnesisTreatmentRepository
    {
        #region Fields
        protected TalvolixPatientDBEntities MyContext;
        #endregion

        #region Constructor
        public AnamnesisTreatmentRepository(DbContext context)
            : base(context)
        {
            MyContext = new TalvolixPatientDBEntities();
        }
        #endregion
    }
}
