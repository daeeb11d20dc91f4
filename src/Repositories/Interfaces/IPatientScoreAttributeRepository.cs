/*
 * Adds an id lookup and an existence check to the PSA_PatientScoreAttribute base repository.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IPatientScoreAttributeRepository : IBaseRepository<PSA_PatientScoreAttribute>
    {
        PSA_PatientScoreAttribute GetById(int id);
        bool Exists(PSA_PatientScoreAttribute obj);
    }
}
