/*
 * Contract for SemioticModel lookups by an id list or a nullable parent id. GetReleaseIds maps one
 * int list to another, and GetPicturesByIdList keys picture lists by id.
 */
using JalneLia.DTO.TalvolixExpert;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces.TalvolixExpert
{
    public interface ISemioticBusiness
    {
        List<SemioticModel> GetByListId(List<int> Ids, string language);

        List<SemioticModel> GetByParentId(int? id, int version, string language);

        List<int> GetReleaseIds(List<int> oldVersionIds, string language);

        IDictionary<int, List<PictureModel>> GetPicturesByIdList(List<int> semioIds);
    }
}
