/*
 * Declares creating, reading, editing and checking clinical signs for a case, with ResponseCode
 * results and any data in out parameters.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;
using System.Collections.Generic;

namespace JalneLia.Services.Interfaces
{
    public interface IClinicalSignsServices
    {
        EnumerationUtils.ResponseCode CreateClinicalSigns(ClinicalSignsModel clinicalSignsModel, out long clinicalSignsId);
        EnumerationUtils.ResponseCode GetClinicalSign(int caseId, out List<ClinicalSignsModel> clinicalSignsList);
        EnumerationUtils.ResponseCode EditClinicalSigns(ClinicalSignsModel clinicalSign, int caseId);
        /// <summary>
        /// The out id is a nullable long, so callers must allow for no id being returned.
        /// </summary>
        EnumerationUtils.ResponseCode CheckClinicalSign(int caseId, out long? clinicalSignId);
    }
}
