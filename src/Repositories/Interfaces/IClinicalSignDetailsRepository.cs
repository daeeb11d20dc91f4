/*
 * Adds to the CLD_ClinicalSign_Details repository one list query keyed by a case id and a
 * consultation id.
 */
using JalneLia.Common;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces
{
    public interface IClinicalSignDetailsRepository : IBaseRepository<CLD_ClinicalSign_Details>
    {
        List<CLD_ClinicalSign_Details> GetByLastConsultation(int caseId, int conId);
    }
}
