/*
 * Adds a lookup by case id to the CMD_CasePatientMedicalDetails base repository.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface ICaseMedicalDetailsRepository : IBaseRepository<CMD_CasePatientMedicalDetails>
    {
        CMD_CasePatientMedicalDetails GetByCaseId(int id);
    }
}
