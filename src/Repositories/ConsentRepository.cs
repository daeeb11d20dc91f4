/*
 * Loads consents through BaseRepository on the injected context and adds doctor and status data
 * read from a second context that the class creates itself. GetConsentDetail finds consents by id
 * through FindBy. GetConsentDetailList then joins each consent to its source doctor, destination
 * doctor and status, and flattens the result into one anonymous row per match.
 */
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
        /// Created in the constructor rather than taken from the caller, so it is a different
        /// instance from the context BaseRepository uses. GetConsentDetailList reads doctors and
        /// statuses through it.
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
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion

        #region public methods

        public COS_Consent GetByConsentId(int id)
        {
            // FirstOrDefault gives null when no consent has this COS_ID.
            return FindBy(x => x.COS_ID == id).FirstOrDefault();
        }

        /// <summary>
        /// Get Concent Details List from consent List
        /// </summary>
        /// <param name="consents"></param>
        /// <returns></returns>
        public IEnumerable<dynamic> GetConsentDetailList(List<COS_Consent> consents)
        {
            // Because consents is an in-memory list, these are LINQ to Objects inner joins that
            // enumerate DOC_Doctor and CST_ConsentStatus from myContext. A consent is dropped if
            // its source doctor, destination doctor or status has no matching row, and an empty
            // list gives an empty result. For example, a consent with SOURCE_DOC_ID 3 and
            // DES_DOC_ID 5 becomes one row whose SOURCE_USR_ID and DESTINATION_USR_ID are the
            // USR_Id values of doctors 3 and 5.
            return consents.Join(myContext.DOC_Doctor,
                                consent => consent.SOURCE_DOC_ID, 
                                sourceDoctor => sourceDoctor.DOC_Id, 
                                (consent, sourceDoctor) => new { consent, sourceDoctor })
            .Join(myContext.DOC_Doctor,
             withSource => withSource.consent.DES_DOC_ID,
             destinationDoctor => destinationDoctor.DOC_Id,
             (withSource, destinationDoctor) => new { withSource, destinationDoctor })
            .Join(myContext.CST_ConsentStatus,
             withDestination => withDestination.withSource.consent.CST_ID,
             status => status.CST_ID,
             (withDestination, status) => new {
                 withDestination.withSource.consent.COS_ID,
                 withDestination.withSource.consent.PAT_ID,
                 withDestination.withSource.consent.SOURCE_DOC_ID,
                 SOURCE_USR_ID = withDestination.withSource.sourceDoctor.USR_Id,
                 DESTINATION_DOC_ID = withDestination.withSource.consent.DES_DOC_ID,
                 DESTINATION_USR_ID = withDestination.destinationDoctor.USR_Id,
                 withDestination.withSource.consent.CON_CreatedOn,
                 withDestination.withSource.consent.CON_CreatedBy,
                 withDestination.withSource.consent.CST_ID,
                 CST_Status_Label = status.CST_Status_Label,                    
                 withDestination.withSource.consent.COS_StatusChangedOn,
                 withDestination.withSource.consent.COS_UpdatedBy,
                 withDestination.withSource.consent.COS_Document_Path,
                 withDestination.withSource.consent.COS_Rejected_Reason,
                 withDestination.withSource.consent.COS_Movement_Status,
                 withDestination.withSource.consent.COS_Description,
                 withDestination.withSource.consent.INS_ID,
                 COS_Updated_On = withDestination.withSource.consent.COS_UpdatedOn
             }).ToList();                                              
        }       

        public IEnumerable<dynamic> GetConsentDetail(int consentId)
        {
            // Wraps the matching consents in a list so the same joins apply. The result is empty
            // when no consent has this id or when one of its joins finds no row.
            return GetConsentDetailList(FindBy(x => x.COS_ID == consentId).ToList());
        }

        #endregion
    }
}
