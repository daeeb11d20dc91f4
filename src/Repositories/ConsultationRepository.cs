/*
 * Queries consultations through BaseRepository.FindBy on the injected context: by id, all
 * consultations of a case, an existence check by id, and the most recent consultation of a case.
 * The myContext created in the constructor is not used by these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalneLia.Repositories.Interfaces;
using JalneLia.Common;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    public class ConsultationRepository : BaseRepository<CON_Consultation>, IConsultationRepository
    {
        #region Fields

        protected TalvolixPatientDBEntities myContext;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialises Consultation Repository with connection to database
        /// </summary>
        /// <param name="context"></param>
        public ConsultationRepository(DbContext context)
            : base(context)
        {
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion

        #region public methods

        public CON_Consultation GetById(int id)
        {
            return FindBy(x => x.CON_Id  == id).FirstOrDefault();
        }

        public IEnumerable<CON_Consultation> GetByCaseId(int caseId)
        {
            // No ToList or FirstOrDefault is applied here, so the sequence from FindBy is handed
            // back as is.
            return FindBy(x => x.CAS_Id == caseId).AsEnumerable();
        }

        public Boolean Exists(CON_Consultation obj)
        {
            // Existence is decided by CON_Id alone.
            if (FindBy(x => x.CON_Id == obj.CON_Id).FirstOrDefault() != null)
                return true;
            return false;
        }

        public CON_Consultation GetLastConsultationByCaseId(int caseId)
        {
            // Latest date wins, and CON_Id breaks ties. For two consultations on the same date
            // with ids 7 and 9, id 9 is returned. The result is null when the case has no
            // consultations.
            return FindBy(x => x.CAS_Id == caseId).OrderByDescending(e=>e.CON_Date).ThenByDescending(e=>e.CON_Id).FirstOrDefault();
        }
        #endregion
    }
}
