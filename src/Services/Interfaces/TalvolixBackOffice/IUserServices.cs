/*
 * Declares back-office user operations: name lookup, creating and updating user details, reading a
 * user, issuing and validating security codes, deleting tokens and listing patients for
 * appointments. Each method returns a plain value rather than a ResponseCode.
 */
using JalneLia.DTO.TalvolixBackOffice;
using JalneLia.Enumerations;
using System;
using System.Collections.Generic;

namespace JalneLia.Services.Interfaces.TalvolixBackOffice
{
    internal interface IUserServices
    {
        /// <summary>
        /// Get Doctor Name By UserId
        /// </summary>
        /// <param name="ids">List of UserIds</param>
        /// <param name="token">BackOffice_API token</param>
        /// <returns>List of Names</returns>
        Dictionary<Guid, string> GetDoctorNames(List<Guid> ids, Guid token);
        /// <summary>
        /// Returns a Guid, while PutUserDetails returns an int.
        /// </summary>
        Guid SetUserDetails(BackOfficeUserModel usr, Guid token);
        int PutUserDetails(Guid userId, BackOfficeUserModel usr, Guid token, Guid currentUserId);
        int PutUserDetails(Guid userId, BackOfficeUserModel usr);
        BackOfficeUserModel GetUserByUserId(Guid usrId, Guid token);
        BackOfficeUserModel GetUserByUserId(Guid usrId);
        /// <summary>
        /// The Guid produced here is the kind of value ValidateSecurityCode takes.
        /// </summary>
        Guid SetSecurityCode(Guid userId, Guid usrId);
        Guid ValidateSecurityCode(Guid securityCode);
        /// <summary>
        /// The token and no-token overloads mirror those of PutUserDetails and GetUserByUserId.
        /// </summary>
        int DeleteSecurityToken(Guid userId, Guid usrId, Guid token);
        int DeleteSecurityToken(Guid userId, Guid usrId);
        Guid GenerateTokenSignUp(Guid userId);
        /// <summary>
        /// Takes only a token and returns the patients as a list of Guids.
        /// </summary>
        List<Guid> GetPatientsForAppointments(Guid Token);
    }
}
