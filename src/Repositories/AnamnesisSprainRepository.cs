/*
 * Gives sprain-anamnesis records the shared base repository behaviour; the injected context goes
 * to the base, and the field holds one built by the constructor.
 */
using JalneLia.Repositories.Interfaces;
using JalneLia.Common;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    public class AnamnesisSprainRepository : BaseRepository<ASP_Anamnesis_Sprain>, IAnamnesisSprainRespository
    {
        protected TalvolixPatientDBEntities _myContext;

        public AnamnesisSprainRepository(DbContext context) : base(context)
        {
            _myContext = new TalvolixPatientDBEntities();
        }
    }
}
