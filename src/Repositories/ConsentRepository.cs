using System.Collections.Generic;
using System.Linq;
using JalneLia.Repositories.Interfaces;
using JalneLia.Common;
using System.Data.Entity;
using JalneLia;

namespace JalneLia.Repositories
{
    public class ConsentRepository : BaseRepository<COS_Consent>, IConsentRepository
    {

        #region Fields

        /// <summary>
        /// Used only for the joins in GetConsentDetailList, never for the base repository queries.
        /// </summary>
        protected TalvolixPatientDBEntities myContext;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialises Consent Repository with connection to database
        /// </summary>
        /// <param name="context"></param>
        public ConsentRepository(DbContext context)
            : base(context)
        {
            // This context is separate from the one passed to the base class, so changes tracked
            // by one are not seen by the other.
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion

        #region public methods

        public COS_Consent GetByConsentId(int id)
        {
            // Returns null when no consent has this id.
            return FindBy(x => x.COS_ID == id).FirstOrDefault();
        }

        /// <summary>
        /// Get Concent Details List from consent List
        /// </summary>
        /// <param name="consents"></param>
        /// <returns></returns>
        public IEnumerable<dynamic> GetConsentDetailList(List<COS_Consent> consents)
        {
            // The join runs in memory over the given list, not in the database, so every doctor
            // and status row is loaded before matching. A consent whose source doctor, destination
            // doctor or status has no match is dropped from the result, never returned with empty
            // fields.
            return consents.Join(myContext.DOC_Doctor,
                                a => a.SOURCE_DOC_ID, 
                                b => b.DOC_Id, 
                                (a, b) => new { a, b })
            .Join(myContext.DOC_Doctor,
             arg => arg.a.DES_DOC_ID,
             c => c.DOC_Id,
             (arg, c) => new { arg, c })
            .Join(myContext.CST_ConsentStatus,
             arg => arg.arg.a.CST_ID,
             d => d.CST_ID,
             (arg, d) => new {
                 arg.arg.a.COS_ID,
                 arg.arg.a.PAT_ID,
                 arg.arg.a.SOURCE_DOC_ID,
                 SOURCE_USR_ID = arg.arg.b.USR_Id,
                 DESTINATION_DOC_ID = arg.arg.a.DES_DOC_ID,
                 DESTINATION_USR_ID = arg.c.USR_Id,
                 arg.arg.a.CON_CreatedOn,
                 arg.arg.a.CON_CreatedBy,
                 arg.arg.a.CST_ID,
                 CST_Status_Label = d.CST_Status_Label,                    
                 arg.arg.a.COS_StatusChangedOn,
                 arg.arg.a.COS_UpdatedBy,
                 arg.arg.a.COS_Document_Path,
                 arg.arg.a.COS_Rejected_Reason,
                 arg.arg.a.COS_Movement_Status,
                 arg.arg.a.COS_Description,
                 arg.arg.a.INS_ID,
                 COS_Updated_On = arg.arg.a.COS_UpdatedOn
             }).ToList();                                              
        }       

        public IEnumerable<dynamic> GetConsentDetail(int consentId)
        {
            return GetConsentDetailList(FindBy(x => x.COS_ID == consentId).ToList());
        }

        #endregion
    }
}
