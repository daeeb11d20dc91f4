/*
 * Entity for a user profile row keyed by a Guid, storing a culture string.
 */
namespace JalneLia
{
    using System;
    
    public partial class USR_UserProfile
    {
        public System.Guid USR_Id { get; set; }
        public string USR_Culture { get; set; }
    }
}
