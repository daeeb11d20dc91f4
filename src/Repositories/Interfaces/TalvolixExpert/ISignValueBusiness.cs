/*
 * Contract that returns a sign's SignValueModel list for a version, or one SignValueModel by id.
 */
using JalneLia.DTO.TalvolixExpert;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces.TalvolixExpert
{
    public interface ISignValueBusiness
    {
        List<SignValueModel> GetBySignId(int Id, int version);
        SignValueModel GetFromReleasedVersion(int id);
    }
}
