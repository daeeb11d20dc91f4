/*
 * Contract for OrganModel lookups by nullable parent id, by single id, or by a list of codes; only
 * the two list forms take a version.
 */
using JalneLia.DTO;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces.TalvolixExpert
{
    public interface IOrganBusiness
    {
        List<OrganModel> GetByParent(int? id, int version, string language);
        OrganModel GetById(int id, string language);

        List<OrganModel> GetByCodeList(List<string> codes, int version, string language);
    }
}
