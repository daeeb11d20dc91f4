using LorviRo.Repositories.Interfaces;
using JalneLia.Common;
using System;
using System.Data.Entity;
using System.Linq;

namespace JalneLia.Repositories
{
    /// <summary>
    /// User Profile Repository class
    /// </summary>
    public class UserProfileRepository : BaseRepository<USR_UserProfile>, IUserProfileRepository
    {
        /// <summary>
        /// Uses only the base context; this repository keeps no second one.
        /// </summary>
        public UserProfileRepository(DbContext context)
            : base(context)
        {
            
        }
        /// <summary>
        /// Exists method checks if the user profile exists or not
        /// </summary>
        /// <param name="obj"></param>
        /// <returns> Boolean value, true if user profile exists else false</returns>
        public bool Exists(USR_UserProfile obj)
        {
            // Throws if obj is null; existence depends on USR_Id alone.
            var userProfile = FindBy(x => x.USR_Id == obj.USR_Id).FirstOrDefault<USR_UserProfile>();
            if (userProfile != null)
                return true;
            else
                return false;
        }
        /// <summary>
        /// GetById method retrieve user profile base on id as parameter
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public USR_UserProfile GetById(Guid id)
        {
            // Returns null when the id is not found.
            return FindBy(x => x.USR_Id == id).FirstOrDefault();
        }
    }

}
