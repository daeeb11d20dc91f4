/*
 * Declares operations on clinical-sign foot models and their Intuitim entries: create, modify,
 * delete, existence checks and building an address. Results come back as a ResponseCode, with ids
 * and urls in out parameters.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;

namespace JalneLia.Services.Interfaces
{
    public interface IClinicalSignFootModelService
    {
        EnumerationUtils.ResponseCode CreateFootModelIntuitim(ClinicalSignsFootModel footModel, out long clsFootModelId);
        /// <summary>
        /// The answer comes through the returned ResponseCode, since there is no bool or out value.
        /// </summary>
        EnumerationUtils.ResponseCode IsExistingUniqueId(long clsId, string type);
        EnumerationUtils.ResponseCode CreateTreatmentIntuitim(ClinicalSignsFootModel footModel, out long clsFootModelId);
        /// <summary>
        /// There are two overloads: this one looks up by a clinical-sign id plus a type string, and
        /// the next takes a single id. Both return the url through out.
        /// </summary>
        EnumerationUtils.ResponseCode CreateIntuitimAddress(long clsId, string type, out string url);
        EnumerationUtils.ResponseCode CreateIntuitimAddress(long id, out string url);
        EnumerationUtils.ResponseCode DeleteClinicalSignFootModel(long clsId, string type);
        EnumerationUtils.ResponseCode ModifiedFootModelIntuitim(ClinicalSignsFootModel footModel);
        EnumerationUtils.ResponseCode ModifiedConservativeFootModelIntuitim(ClinicalSignsFootModel footModel);
        EnumerationUtils.ResponseCode DeleteFootModel(long id);
    }
}
