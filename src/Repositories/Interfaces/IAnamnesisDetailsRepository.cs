/*
 * Adds to the AND_Anamnesis_Details repository one list query keyed by a case id and a
 * consultation id.
 */
using JalneLia.Common;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces
{
    public interface IAnamnesisDetailsRepository : IBaseRepository<AND_Anamnesis_Details>
    {
        List<AND_Anamnesis_Details> GetByLastConsultation(int caseId, int conId);
    }
}
