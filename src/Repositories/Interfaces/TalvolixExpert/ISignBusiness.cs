/*
 * Contract for a SignModel lookup by id and a list query by version and language.
 */
using JalneLia.DTO.TalvolixExpert;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces.TalvolixExpert
{
    public interface ISignBusiness
    {
        SignModel GetById(int Id);
        List<SignModel> GetGeneralHealthAttributes(int version, string language);
    }
}
