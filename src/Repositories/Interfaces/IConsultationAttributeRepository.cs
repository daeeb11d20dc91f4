/*
 * Adds to the COA_ConsultationAttribute repository an id lookup, an existence check, and a list
 * query that takes only a case id.
 */
using JalneLia.Common;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces
{
    public interface IConsultationAttributeRepository : IBaseRepository<COA_ConsultationAttribute>
    {
        COA_ConsultationAttribute GetById(int id);
        bool Exists(COA_ConsultationAttribute obj);
        List<COA_ConsultationAttribute> GetByLastConsultation(int caseId);
    }
}
