/*
 * Contract that lists ThemeSemioticMappingModel rows for one theme id, language and string
 * version.
 */
using JalneLia.DTO.TalvolixExpert;
using JalneLia.Enumerations;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces.TalvolixExpert
{
    public interface IThemeSemioticMappingBusiness
    {
        List<ThemeSemioticMappingModel> GetSemioticMappingByThemeExpertId(int themeExpertId, string language, string version);
    }
}
