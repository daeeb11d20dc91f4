/*
 * Adds a single-row lookup by patient id to the PMD_PatientMedicalDetails repository.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IPatientMedicalDetailsRepository : IBaseRepository<PMD_PatientMedicalDetails>
    {
        PMD_PatientMedicalDetails GetByPatientId(int id);
    }
}
