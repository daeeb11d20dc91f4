/*
 * Copies a stored user profile's user id and culture into a model, and nothing else.
 */
using System;

namespace JalneLia.DTO
{
    public class UserProfileModel
    {
        public UserProfileModel() { }

        public UserProfileModel(USR_UserProfile e)
        {
            this.UserId = e.USR_Id;
            this.Culture = e.USR_Culture;
        }
        public Guid UserId { get; set; }

        public string Culture { get; set; }
    }
}
