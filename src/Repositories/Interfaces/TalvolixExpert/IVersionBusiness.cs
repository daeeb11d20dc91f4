/*
 * Contract that gives the current version id and a VersionModel by id.
 */
using JalneLia.DTO;
using JalneLia.DTO.TalvolixExpert;

namespace JalneLia.Repositories.Interfaces.TalvolixExpert
{
    public interface IVersionBusiness
    {
        int GetCurrentVersionId();
        VersionModel GetVersion(int id);
    }
}
