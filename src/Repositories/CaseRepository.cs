/*
 * Reads cases and edits case fields. Lookups and the existence check use the base repository's
 * FindBy. The update methods load matching cases into a context created here, change one field and
 * return that context, leaving the save to the caller.
 */
using JalneLia.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using JalneLia.Common;
using JalneLia.Enumerations;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Case Repository
    /// </summary>
    public class CaseRepository : BaseRepository<CAS_Case>,ICaseRepository
    {
        #region Properties

        protected TalvolixPatientDBEntities myContext;

        #endregion
        
        #region Constructors

        /// <summary>
        /// Deafult Constructor
        /// </summary>
        /// <param name="context">Unit of work</param>
        public CaseRepository(DbContext context) : base(context)
        {
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion        
                
        #region Public Methods

        public CAS_Case GetById(int id)
        {
            return FindBy(x=>x.CAS_Id==id).FirstOrDefault();
        }

        /// <summary>
        /// Existence is decided by CAS_Id alone; other fields are not compared.
        /// </summary>
        public bool Exists(CAS_Case obj)
        {
            if (FindBy(x => x.CAS_Id == obj.CAS_Id).FirstOrDefault()!=null)
                return true;

               return false;
        }

        /// <summary>
        /// Update Intuition Token for case
        /// </summary>
        /// <param name="id"></param>
        /// <param name="intuitimToken"></param>
        /// <returns></returns>
        public DbContext UpdateIntuitimToken(int id, Guid intuitimToken)
        {
            // The Guid is stored in its default string form, 32 hex digits with hyphens; nothing
            // changes when no case has the id.
            myContext.CAS_Case.Where(p => p.CAS_Id == id).ToList().ForEach(x => { x.CAS_IntuitimToken = intuitimToken.ToString();});
            return myContext;
        }

        /// <summary>
        /// Update Intuition Computed
        /// </summary>
        /// <param name="id"></param>
        /// <param name="intuitimComputed"></param>
        /// <returns></returns>
        public DbContext UpdateIntuitimComputed(int id, string intuitimComputed)
        {
            myContext.CAS_Case.Where(p => p.CAS_Id == id).ToList().ForEach(x => { x.CAS_IntuitimComputed = intuitimComputed.ToString(); });
            return myContext;
        }

        /// <summary>
        /// Update Case status to closed
        /// </summary>
        /// <param name="caseId"></param>
        /// <returns></returns>
        public DbContext UpdateCaseClosed(int caseId)
        {
            // Closing sets STS_Id to the Closed value of CaseStatus and touches no other field;
            // the change is only tracked until the returned context is saved.
            myContext.CAS_Case.Where(p => p.CAS_Id == caseId).ToList().ForEach(x => { x.STS_Id = (int)EnumerationUtils.CaseStatus.Closed; }); 
            return myContext;
        }

        public List<CAS_Case> GetBySourceDoctorInstitutionPatient(int sourceDocId, int instutionId, int patientId)
        {
            // All three ids must match; an empty list means no case links that source doctor,
            // institution and patient.
            return FindBy(x => x.DOC_Id== sourceDocId && x.INS_Id== instutionId && x.PAT_Id== patientId).ToList();
        }


        #endregion
    }
}
