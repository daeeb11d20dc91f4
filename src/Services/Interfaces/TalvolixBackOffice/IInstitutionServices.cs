/*
 * Declares institution lookups and the mapping of users to institutions for the back office.
 * Unlike the other service interfaces, its methods return data directly instead of a ResponseCode,
 * and every one takes a Guid token.
 */
using JalneLia.DTO;
using JalneLia.DTO.TalvolixBackOffice;
using JalneLia.Enumerations;
using System;
using System.Collections.Generic;

namespace JalneLia.Services.Interfaces.TalvolixBackOffice
{
    internal interface IInstitutionServices
    {
        List<InstitutionModel> GetAllInstitution(Guid token);
        List<InstitutionModel> GetInstitutionByUserId(Guid usrId, Guid token);
        /// <summary>
        /// Returns a plain int rather than a ResponseCode.
        /// </summary>
        int MapUserInstitution(int insId, Guid usrId, Guid token);
        Boolean UserInstitutionExists(int insId, Guid usrId, Guid token);
        Dictionary<int, string> GetInstitutionNameByIds(List<int> ids, Guid token);
        List<UserModel> GetDoctorListByInstitutionId(int institutionId, Guid token);
    }
}
