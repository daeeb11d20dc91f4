/*
 * Institutions are addressed by int id, while users and patients are addressed by Guid. Every call
 * except MapUserToInstitution hands its answer back through an out parameter, so a caller checks
 * the returned code before it reads that value.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;
using System;
using System.Collections.Generic;

namespace JalneLia.Services.Interfaces
{
    /// <summary>
    /// The service-level contract over the back office institution client: ResponseCode results
    /// with the data in out parameters.
    /// </summary>
    internal interface IInstitutionServices
    {
        EnumerationUtils.ResponseCode GetInstitutionDetails(int institutionId, Guid token, out InstitutionModel resultInstitution);
        EnumerationUtils.ResponseCode GetAllInstitution(Guid Token, out List<InstitutionModel> resultInstitution);
        EnumerationUtils.ResponseCode GetInstitutionByUserId(Guid userId, Guid token, out List<InstitutionModel> institutionList);
        EnumerationUtils.ResponseCode MapUserToInstitution(int institutionId, Guid userId, Guid token);
        /// <summary>
        /// The yes or no answer comes back in the out bool, apart from the returned code, which
        /// reports only how the call went.
        /// </summary>
        EnumerationUtils.ResponseCode CheckUserExistsInInstitution(int institutionId, Guid userId, Guid token, out bool result);
        /// <summary>
        /// The names come back keyed by the int ids that were passed in.
        /// </summary>
        EnumerationUtils.ResponseCode GetInstitutionNameByIds(List<int> institutionIds, Guid token, out Dictionary<int, string> institutionDictionary);
        EnumerationUtils.ResponseCode GetPatientsByInstitutitonId(int institutionId, Guid token, out List<Guid> patientUserIdList);
        /// <summary>
        /// Takes a list of patient user Guids and one institution id, and hands back a separate
        /// Guid list rather than changing the one passed in.
        /// </summary>
        EnumerationUtils.ResponseCode CheckPatientUserIdsInInstitutitonId(List<Guid> patientUserIdList, int institutionId, Guid token, out List<Guid> resultPatientUserIdList);
        EnumerationUtils.ResponseCode GetInstitutionById(int institutionId, Guid token, out InstitutionModel institution);
    }
}
