/*
 * Consultation repository that adds lookups by id and by case id, an existence check, and
 * GetLastConsultationByCaseId, which returns a single result.
 */
using JalneLia.Common;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces
{
    public interface IConsultationRepository : IBaseRepository<CON_Consultation>
    {
        CON_Consultation GetById(int id);
        IEnumerable<CON_Consultation> GetByCaseId(int caseId);
        bool Exists(CON_Consultation obj);

        CON_Consultation GetLastConsultationByCaseId(int caseId);
    }
}
