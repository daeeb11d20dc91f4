/*
 * Contract that serves mapping data keyed by SemId and SigId, with most methods also taking a
 * version and a language.
 */
using JalneLia.DTO.TalvolixExpert;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces.TalvolixExpert
{
    public interface ISemioticSignMappingExtendedBusiness
    {
        SemioticSignMappingModel GetFromReleasedVersion(int semId, int sigId, string language);
        /// <summary>
        /// The version defaults to -1 when omitted, so a caller may pass only semId, sigId and
        /// language.
        /// </summary>
        SemioticSignMappingExtendedModel GetBySemAndSigId(int semId, int sigId, string language, int version = -1);
        List<SemioticSignMappingExtendedModel> GetGeneralHealthAttributes(int version, string language);
        List<SemioticSignMappingModel> GetOrigins(int sesId, int version, string language);
        List<SemioticSignMappingModel> GetAttributesBySemiotics(List<int> listId, int version, string language);
        List<SignModel> GetSignsBySemioticId(int semId, int version, string language);
    }
}
