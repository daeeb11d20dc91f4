/*
 * Adds a Guid lookup and an existence check to the USR_UserProfile base repository.
 */
using JalneLia;
using JalneLia.Common;
using System;

namespace LorviRo.Repositories.Interfaces
{
    public interface IUserProfileRepository : IBaseRepository<USR_UserProfile>
    {
        USR_UserProfile GetById(Guid id);
        bool Exists(USR_UserProfile obj);
    }
}
