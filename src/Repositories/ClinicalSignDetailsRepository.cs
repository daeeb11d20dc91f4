using System;
using System.Collections.Generic;
using System.Linq;
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Clinical Sign Details Repository
    /// </summary>
    public class ClinicalSignDetailsRepository : BaseRepository<CLD_ClinicalSign_Details>, IClinicalSignDetailsRepository
    {
        /// <summary>
        /// Queries in this class go through this context, not the one handed to the base
        /// constructor.
        /// </summary>
        protected TalvolixPatientDBEntities MyContext;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="context"></param>
        public ClinicalSignDetailsRepository(DbContext context) : base(context)
        {
            // A new context is built here; the context passed in goes only to the base class.
            MyContext = new TalvolixPatientDBEntities();
        }

        /// <summary>
        /// Gets the Clinical Signs details by case and consultation Id
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="conId"></param>
        /// <returns></returns>
        public List<CLD_ClinicalSign_Details> GetByLastConsultation(int caseId, int conId)
        {
            try
            {
                // Only conId filters the rows. The inner join on CLS_ID returns the details of
                // every clinical sign mapped to that consultation.
                var result = from mapping in MyContext.COM_ConsultationMapping
                             join detail in MyContext.CLD_ClinicalSign_Details
                             on mapping.CLS_ID equals detail.CLS_ID
                             where mapping.CON_ID == conId
                             select detail;
                return result.ToList();
            }
            catch (Exception)
            {
                // Rethrowing with bare throw keeps the original stack trace.
                throw;
            }
        }
    }
}
