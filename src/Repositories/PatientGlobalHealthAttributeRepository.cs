/*
 * Fetches patient global health attributes by PGA_Id and checks whether one exists. Both use
 * BaseRepository.FindBy on the injected context, and myContext holds a separately created context
 * that these methods do not read.
 */
using System;
using System.Linq;
using JalneLia.Repositories.Interfaces;
using JalneLia.Common;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    public class PatientGlobalHealthAttributeRepository : BaseRepository<PGA_PatientGlobalHealthAttribute>, IPatientGlobalHealthAttributeRepository
    {
        #region Fields

        protected TalvolixPatientDBEntities myContext;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialises Patient Global Health Attribute Repository with connection to database
        /// </summary>
        /// <param name="context"></param>
        public PatientGlobalHealthAttributeRepository(DbContext context)
            : base(context)
        {
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion

        #region public methods

        public PGA_PatientGlobalHealthAttribute GetById(int id)
        {
            // Returns null when no row has this PGA_Id.
            return FindBy(x => x.PGA_Id == id).FirstOrDefault();
        }

        public Boolean Exists(PGA_PatientGlobalHealthAttribute obj)
        {
            // Existence is judged by PGA_Id alone, so the other fields of obj are ignored.
            if (FindBy(x => x.PGA_Id == obj.PGA_Id).FirstOrDefault() != null)
                return true;
            return false;
        }
        #endregion
    }
}
