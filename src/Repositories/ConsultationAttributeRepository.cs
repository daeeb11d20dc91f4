/*
 * Reads consultation attributes in two ways. Single-row lookups and the existence check go through
 * BaseRepository.FindBy on the injected context. GetByLastConsultation calls a stored-procedure
 * function on the second context that the constructor creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalneLia.Repositories.Interfaces;
using JalneLia.Common;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    public class ConsultationAttributeRepository : BaseRepository<COA_ConsultationAttribute>, IConsultationAttributeRepository
    {
        #region Fields

        protected TalvolixPatientDBEntities myContext;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialises Consultation Attribute Repository with connection to database
        /// </summary>
        /// <param name="context"></param>
        public ConsultationAttributeRepository(DbContext context)
            : base(context)
        {
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion

        #region public methods

        public COA_ConsultationAttribute GetById(int id)
        {
            return FindBy(x => x.COA_Id == id).FirstOrDefault();
        }

        public List<COA_ConsultationAttribute> GetByLastConsultation(int caseId)
        {
            // Runs proc_GetConsAttributesFromLast on myContext, not on the base context, and
            // ToList reads every row it returns before the method exits.
            return myContext.proc_GetConsAttributesFromLast(caseId).ToList();
        }

        public Boolean Exists(COA_ConsultationAttribute obj)
        {
            // Only COA_Id is compared, so an object with a matching id counts as existing even if
            // its other fields differ.
            if (FindBy(x => x.COA_Id == obj.COA_Id).FirstOrDefault() != null)
                return true;
            return false;
        }
        #endregion
    }
}
