/*
 * Aggregates back-office calls for doctors, institutions, patients, user details and security
 * codes. Its members repeat signatures from IUserServices, IInstitutionServices and IRoleService,
 * so one implementation can satisfy the same calls. Results are plain values, ints or Guids
 * instead of ResponseCodes.
 */
using JalneLia.DTO;
using JalneLia.DTO.TalvolixBackOffice;
using JalneLia.Enumerations;
using System;
using System.Collections.Generic;

namespace JalneLia.Services.Interfaces.TalvolixBackOffice
{
    internal interface ITalvolixBackOfficeService
    {
        Dictionary<Guid, string> GetDoctorNames(List<System.Guid> ids, System.Guid token);
        Dictionary<int, string> GetInstitutionNameByIds(List<int> ids, System.Guid token);
        bool UserInstitutionExists(int insId, Guid usrId, Guid token);
        int MapUserInstitution(int insId, Guid usrId, Guid token);
        List<System.Guid> GetPatientListByInstitutionId(int institutionId, Guid token);
        List<InstitutionModel> GetInstitutionByUserId(Guid usrId, Guid token);
        Guid SetUserDetails(BackOfficeUserModel usr, Guid token);
        /// <summary>
        /// There are two PutUserDetails overloads: this one also takes a token and the id of the
        /// current user, and the next takes only the target user and the model.
        /// </summary>
        int PutUserDetails(Guid userId, BackOfficeUserModel usr, Guid token, Guid currentUserId);
        int PutUserDetails(Guid userId, BackOfficeUserModel usr);
        BackOfficeUserModel GetUserByUserId(Guid usrId, Guid token);
        BackOfficeUserModel GetUserByUserId(Guid usrId);
        /// <summary>
        /// SetSecurityCode produces a Guid code, and ValidateSecurityCode takes that kind of Guid
        /// back and returns another Guid.
        /// </summary>
        Guid SetSecurityCode(Guid userId, Guid usrId);
        Guid ValidateSecurityCode(Guid securityCode);
        /// <summary>
        /// This overload takes a token and the next does not, matching the token and no-token pairs
        /// on GetUserByUserId and PutUserDetails.
        /// </summary>
        int DeleteSecurityToken(Guid userId, Guid usrId, Guid token);
        int DeleteSecurityToken(Guid userId, Guid usrId);
        int GetRoleValueByUserId(Guid userId, Guid token);
        List<UserModel> GetDoctorListByInstitutionId(int institutionId, Guid token);
        Guid GenerateTokenSignUp(Guid userId);
    }
}
