/*
 * Adds a single lookup by id to the COC_Consent_Case repository.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IConsentCaseRepository : IBaseRepository<COC_Consent_Case>
    {
        COC_Consent_Case GetById(int consentCaseId);
    }
}
