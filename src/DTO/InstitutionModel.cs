/*
 * Maps a stored Institution row onto a serializable InstitutionModel through the second
 * constructor. That constructor copies each INS_ field except INS_UpdatedDate and INS_UpdatedBy.
 * The parameterless constructor lets callers fill the properties themselves. Only members marked
 * DataMember take part in data contract serialization.
 */
using System;
using System.Runtime.Serialization;

namespace JalneLia.DTO
{
    [DataContract]
    public class InstitutionModel
    {
        public InstitutionModel() { }

        /// <summary>
        /// Reads institution's members without a check, so a null argument throws
        /// NullReferenceException.
        /// </summary>
        public InstitutionModel(Institution institution)
        {
            this.InstitutionId = institution.INS_ID;
            this.Name = institution.INS_Name;
            this.ContactPerson = institution.INS_ContactPerson;
            this.Phone = institution.INS_Phone;
            this.Email = institution.INS_Email;
            this.Address = institution.INS_Address;
            this.isDeleted = institution.INS_IsDeleted;
        }

        [DataMember]
        public int InstitutionId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string Phone { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string ContactPerson { get; set; }

        /// <summary>
        /// DataMember sets no Name here, so this lower-case property name is also the serialized
        /// member name.
        /// </summary>
        [DataMember]
        public bool isDeleted { get; set; }
    }

    public class Institution
    {
        public int INS_ID { get; set; }
        public string INS_Name { get; set; }

        public string INS_Address { get; set; }

        public string INS_Phone { get; set; }

        public string INS_Email { get; set; }

        public string INS_ContactPerson { get; set; }

        public DateTime INS_UpdatedDate { get; set; }

        public Guid INS_UpdatedBy { get; set; }

        public bool INS_IsDeleted { get; set; }
    }



}
