/*
 * User profile contract keyed by Guid in which every call also takes a culture string; Add, Update
 * and Delete each return a Guid.
 */
using JalneLia.DTO;
using System;

namespace JalneLia.Repositories.Interfaces.TalvolixExpert
{
    public interface IUserProfileBusiness
    {
        UserProfileModel GetById(Guid UserId, String cultureStr);
        Guid Add(UserProfileModel userProfile, String cultureStr);
        Guid Update(UserProfileModel userProfile, String cultureStr);
        Guid Delete(Guid UserId, String cultureStr);
        bool Exists(Guid UserId, String cultureStr);
    }
}
