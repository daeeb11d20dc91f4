/*
 * Contract for ThemeExpertModel lookups whose version is a string, unlike the int versions
 * elsewhere, plus picture lists keyed by theme id.
 */
using JalneLia.DTO.TalvolixExpert;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces.TalvolixExpert
{
    public interface IThemeExpertBusiness
    {
        List<ThemeExpertModel> GetAllThemeExpert(string language, string version);
        ThemeExpertModel GetThemeExpertById(string language, int themeId, string version);

        IDictionary<int, List<PictureModel>> GetPicturesByIdList(List<int> themeIds);
    }
}
