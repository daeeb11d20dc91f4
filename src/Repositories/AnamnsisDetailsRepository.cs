/*
 * Loads the anamnesis detail rows tied to a consultation by joining the consultation mapping table
 * to the detail table on the anamnesis id, using a context the repository creates itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Anamnesis Details Repository
    /// </summary>
    public class AnamnsisDetailsRepository : BaseRepository<AND_Anamnesis_Details>,IAnamnesisDetailsRepository
    {
        protected TalvolixPatientDBEntities MyContext;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="context"></param>
        public AnamnsisDetailsRepository(DbContext context) : base(context)
        {
            MyContext = new TalvolixPatientDBEntities();
        }

        /// <summary>
        /// Gets the Anamnesis details by case and consultation Id
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="conId"></param>
        /// <returns></returns>
        public List<AND_Anamnesis_Details> GetByLastConsultation(int caseId, int conId)
        {
            try
            {
                // Only the consultation id filters the rows. Each mapping row of that consultation
                // brings in every detail of its anamnesis, so an anamnesis mapped twice yields its
                // details twice, and no match gives an empty list.
                var result = from mapping in MyContext.COM_ConsultationMapping
                             join detail in MyContext.AND_Anamnesis_Details 
                             on mapping.ANM_ID equals detail.ANM_ID 
                             where mapping.CON_ID == conId 
                             select detail;
                // ToList runs the query here, so database errors surface inside this method rather
                // than later.
                return result.ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
