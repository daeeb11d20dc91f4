/*
 * Contract that returns lists of CultureModel and LanguageModel, plus one LanguageModel looked up
 * by a culture string.
 */
using JalneLia.DTO.TalvolixExpert;
using LorviTra.Models;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces.TalvolixExpert
{
    public interface ICultureBusiness
    {
        List<CultureModel> GetAllCultures();

        List<LanguageModel> GetAll();
        LanguageModel GetByCulture(string culture);
    }
}
