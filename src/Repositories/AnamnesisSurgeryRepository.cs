/*
 * Gives surgery-anamnesis records the shared base repository behaviour, with no queries of its
 * own.
 */
using JalneLia.Repositories.Interfaces;
using JalneLia.Common;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Anamnesis Surgery Repository
    /// </summary>
    public class AnamnesisSurgeryRepository : BaseRepository<ASU_Anamnesis_Surgery>,IAnamnesisSurgeryRepository
    {
        /// <summary>
        /// Holds a context built in the constructor, a different instance from the one handed to
        /// the base class.
        /// </summary>
        protected TalvolixPatientDBEntities MyContext;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="context"></param>
        public AnamnesisSurgeryRepository(DbContext context) : base(context)
        {
            MyContext = new TalvolixPatientDBEntities();
        }
    }
}
