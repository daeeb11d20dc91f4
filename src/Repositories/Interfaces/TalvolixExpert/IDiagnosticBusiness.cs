/*
 * Contract that builds DiagnosticEntityModel lists either from SemioticSignMappingExtendedModel
 * inputs with an expert version and language, or from entity ids with a version.
 */
using JalneLia.DTO.TalvolixExpert;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces.TalvolixExpert
{
    public interface IDiagnosticBusiness
    {

        List<DiagnosticEntityModel> Diagnose(List<SemioticSignMappingExtendedModel> values, int expertVersion, string userLanguage);

        List<DiagnosticEntityModel> GetDiagnosticsFromEntitiesIds(List<int> ids, int expertVersion);
    }
}
