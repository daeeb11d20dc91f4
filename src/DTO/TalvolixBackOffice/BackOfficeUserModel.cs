using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace JalneLia.DTO.TalvolixBackOffice
{
    /// <summary>
    /// WCF contract for a back-office user; only DataMember members are serialized.
    /// </summary>
    [DataContract]
    public class BackOfficeUserModel
    {
        public BackOfficeUserModel() { }

        /// <summary>
        /// Copies neither the stored password nor the salt, security code or Active Directory flag,
        /// so Password, Salt, SecurityCode and IsAD stay at defaults.
        /// </summary>
        public BackOfficeUserModel(USR_User user)
        {
            this.UserId = user.USR_ID;
            this.FirstName = user.USR_FirstName;
            this.LastName = user.USR_LastName;
            this.Email = user.USR_Email;
            this.IsActive = user.USR_Active;
            this.IsDeleted = user.USR_Deleted;
            this.IsAdmin = user.USR_IsAdmin;
            this.Login = user.USR_Login;
            this.UserSpecificId = user.USR_UserSpecificID;
            this.GenderId = user.USR_GenderId;
        }

        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        /// <summary>
        /// Computed; the setter ignores what it is given and is there only because a data contract
        /// serializer refuses a member without one. With a null name part the result still includes
        /// the space, e.g. "Ann " for a missing last name.
        /// </summary>
        [DataMember]
        public string FullName
        {
            get
            {
                return FirstName + " " + LastName;
            }
            private set { }
        }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string Salt { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public bool IsDeleted { get; set; }

        [DataMember]
        public bool IsAD { get; set; }

        [DataMember]
        public bool IsAdmin { get; set; }

        [DataMember]
        public string Login { get; set; }

        [DataMember]
        public Guid SecurityCode { get; set; }

        /// <summary>
        /// Not a DataMember, so it never reaches service clients.
        /// </summary>
        public string UserSpecificId { get; set; }

        [DataMember]
        public int roleValue { get; set; }

        /// <summary>
        /// Not serialized; institution ids must be supplied on the server side.
        /// </summary>
        public List<int> institutions { get; set; }


        [DataMember]
        public Nullable<int> GenderId { get; set; }
    }

    /// <summary>
    /// Storage-side shape of a back-office user.
    /// </summary>
    public class USR_User
    {
        public System.Guid USR_ID { get; set; }
        public string USR_LastName { get; set; }
        public string USR_FirstName { get; set; }
        public string USR_Email { get; set; }
        public string USR_Password { get; set; }
        public bool USR_Active { get; set; }
        public bool USR_Deleted { get; set; }
        public bool USR_ActiveDirectory { get; set; }
        public bool USR_IsAdmin { get; set; }
        public Nullable<System.DateTime> USR_UpdatedDate { get; set; }
        public Nullable<System.Guid> USR_UpdatedBy { get; set; }
        public string USR_Login { get; set; }
        public Nullable<System.Guid> USR_SecurityCode { get; set; }
        public string USR_Salt { get; set; }
        public string USR_UserSpecificID { get; set; }
        public Nullable<int> USR_GenderId { get; set; }
    }
}
