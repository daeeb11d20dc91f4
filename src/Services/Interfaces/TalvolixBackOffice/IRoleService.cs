/*
 * Declares fetching a user's role as an int value, given the user id and a Guid token.
 */
using System;
using JalneLia.Enumerations;
using JalneLia.DTO;
using JalneLia.DTO.TalvolixBackOffice;

namespace JalneLia.Services.Interfaces.TalvolixBackOffice
{
    internal interface IRoleService
    {
        int GetRoleValueByUserId(Guid userId, Guid token);
    }
}
