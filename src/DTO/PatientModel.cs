/*
 * Builds a patient's data from one of three sources: a stored PAT_Patient row, a Cyberen record,
 * or another PatientModel taken over under a new id and user. The three Cyberen constructors share
 * one mapping and differ only in whether they also set USR_ID and UpdatedDate. Each of them turns
 * Gender and Country names into ids by querying the gender and country repositories, using -1 for
 * a missing or unknown name. Fields a source does not supply keep their defaults. For example,
 * MedicalDetails, Password, Login, Culture and LastVisitDate are never set by any constructor.
 */
using JalneLia.DTO.Cyberen;
using JalneLia.Repositories.Interfaces;
using System;
using System.Linq;

namespace JalneLia.DTO
{
    /// <summary>
    /// Patient data carried between storage, the external Cyberen import and services.
    /// </summary>
    public class PatientModel
    {
        public PatientModel() { }

        /// <summary>
        /// Copies the person and contact fields but takes the id and user from the arguments.
        /// BirthName, SocialSecurity, Occupation, UpdatedDate, UpdatedBy, Pat_SignedUp and ShareId
        /// are not copied and stay at defaults.
        /// </summary>
        public PatientModel(PatientModel patient, int patientId, Guid usrId)
        {
            this.Id = patientId;
            this.USR_ID = usrId;
            this.FirstName = patient.FirstName;
            this.LastName = patient.LastName;
            this.Address1 = patient.Address1;
            this.Address2 = patient.Address2;
            this.Address3 = patient.Address3;
            this.ZipCode = patient.ZipCode;
            this.Telephone = patient.Telephone;
            this.Email = patient.Email;
            this.City = patient.City;
            this.Gender = patient.Gender;
            this.Country = patient.Country;
            this.DateOfBirth = patient.DateOfBirth;
            this.PatientCreatedBy = patient.PatientCreatedBy;
        }

        /// <summary>
        /// Builds a patient from a Cyberen record without a user id, so USR_ID stays Guid.Empty.
        /// </summary>
        public PatientModel(CyberenPatient p, IGenderRepository GenderRepo, ICountryRepository CountryRepo, int patientId)
        {
            this.Id = patientId;
            this.FirstName = p.Firstname;
            this.LastName = p.Name;
            this.Address1 = p.Street;
            // Keeps positive codes and maps zero and negatives to 0, so -5 becomes 0 and 1000
            // stays 1000. Box and Number are not copied, so Address2 and Address3 stay null.
            this.ZipCode = p.PostalCode > 0 ? p.PostalCode : 0;
            this.Telephone = p.PhoneNumber;
            this.Email = p.EmailAddress;
            this.City = p.City;
            this.ShareId = p.IdPatient;
            // Gender is -1 when the text is null, empty, the literal "NULL" or matches no
            // GEN_Name; otherwise it is the first match's GEN_Id. A found name runs FindBy twice,
            // once to count and once to fetch.
            this.Gender = String.IsNullOrEmpty(p.Gender) || p.Gender == "NULL" || GenderRepo.FindBy(g => g.GEN_Name == p.Gender).Count() <= 0 ? -1 : GenderRepo.FindBy(g => g.GEN_Name == p.Gender).FirstOrDefault().GEN_Id;
            // Country follows the same rule against CNT_Name and gives -1 when it cannot be
            // resolved.
            this.Country = String.IsNullOrEmpty(p.Country) || p.Country == "NULL" || CountryRepo.FindBy(c => c.CNT_Name == p.Country).Count() <= 0 ? -1 : CountryRepo.FindBy(c => c.CNT_Name == p.Country).FirstOrDefault().CNT_Id;
            this.DateOfBirth = p.Birthdate;
        }

        /// <summary>
        /// Same mapping as the constructor above, plus USR_ID from userId.
        /// </summary>
        public PatientModel(CyberenPatient p, IGenderRepository GenderRepo, ICountryRepository CountryRepo, int patientId, Guid userId)
        {
            this.Id = patientId;
            this.FirstName = p.Firstname;
            this.LastName = p.Name;
            this.Address1 = p.Street;
            this.ZipCode = p.PostalCode > 0 ? p.PostalCode : 0;
            this.Telephone = p.PhoneNumber;
            this.Email = p.EmailAddress;
            this.City = p.City;
            this.ShareId = p.IdPatient;
            this.USR_ID = userId;
            this.Gender = String.IsNullOrEmpty(p.Gender) || p.Gender == "NULL" || GenderRepo.FindBy(g => g.GEN_Name == p.Gender).Count() <= 0 ? -1 : GenderRepo.FindBy(g => g.GEN_Name == p.Gender).FirstOrDefault().GEN_Id;
            this.Country = String.IsNullOrEmpty(p.Country) || p.Country == "NULL" || CountryRepo.FindBy(c => c.CNT_Name == p.Country).Count() <= 0 ? -1 : CountryRepo.FindBy(c => c.CNT_Name == p.Country).FirstOrDefault().CNT_Id;
            this.DateOfBirth = p.Birthdate;
        }

        /// <summary>
        /// Same mapping again, also setting UpdatedDate; UpdatedBy is not set and stays Guid.Empty.
        /// </summary>
        public PatientModel(CyberenPatient p, IGenderRepository GenderRepo, ICountryRepository CountryRepo, int patientId, Guid userId, DateTime updatedDate)
        {
            this.Id = patientId;
            this.FirstName = p.Firstname;
            this.LastName = p.Name;
            this.Address1 = p.Street;
            this.ZipCode = p.PostalCode > 0 ? p.PostalCode : 0;
            this.Telephone = p.PhoneNumber;
            this.Email = p.EmailAddress;
            this.City = p.City;
            this.ShareId = p.IdPatient;
            this.USR_ID = userId;
            this.Gender = String.IsNullOrEmpty(p.Gender) || p.Gender == "NULL" || GenderRepo.FindBy(g => g.GEN_Name == p.Gender).Count() <= 0 ? -1 : GenderRepo.FindBy(g => g.GEN_Name == p.Gender).FirstOrDefault().GEN_Id;
            this.Country = String.IsNullOrEmpty(p.Country) || p.Country == "NULL" || CountryRepo.FindBy(c => c.CNT_Name == p.Country).Count() <= 0 ? -1 : CountryRepo.FindBy(c => c.CNT_Name == p.Country).FirstOrDefault().CNT_Id;
            this.DateOfBirth = p.Birthdate;
            this.UpdatedDate = updatedDate;
        }

        /// <summary>
        /// Passes GEN_Id and CNT_Id through unchanged, so no -1 substitution happens on this path.
        /// </summary>
        public PatientModel(PAT_Patient c)
        {
            this.Id = c.PAT_Id;
            this.FirstName = c.PAT_FirstName;
            this.LastName = c.PAT_LastName;
            this.BirthName = c.PAT_BirthName;
            this.DateOfBirth = c.PAT_DateOfBirth;
            this.SocialSecurity = c.PAT_SocialSecurity;
            this.Address1 = c.PAT_Address1;
            this.Address2 = c.PAT_Address2;
            this.Address3 = c.PAT_Address3;
            this.ZipCode = c.PAT_ZipCode;
            this.Telephone = c.PAT_Telephone;
            this.Email = c.PAT_Email;
            this.Occupation = c.PAT_Occupation;
            this.Gender = c.GEN_Id;
            this.City = c.PAT_City;
            this.Country = c.CNT_Id;
            this.UpdatedDate = c.PAT_UpdatedDate;
            this.UpdatedBy = c.PAT_UpdatedBy;
            this.USR_ID = c.USR_ID;
            this.Pat_SignedUp = c.PAT_SignedUp;
            this.PatientCreatedBy=c.PAT_CreatedBy;
        }

        public int Id { get; set; }

        /// <summary>
        /// Holds the Cyberen IdPatient when the patient was imported, and stays 0 otherwise.
        /// </summary>
        public int ShareId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string BirthName { get; set; }

        public string SocialSecurity { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string Address3 { get; set; }

        /// <summary>
        /// Nullable, yet every Cyberen constructor sets it, to 0 when no positive code is given.
        /// </summary>
        public Nullable<int> ZipCode { get; set; }

        public string Telephone { get; set; }

        public string Email { get; set; }

        public string Occupation { get; set; }

        public string City { get; set; }

        /// <summary>
        /// Not nullable, so a model built neither from a row nor by the last Cyberen constructor
        /// carries DateTime.MinValue unless a caller sets it.
        /// </summary>
        public DateTime UpdatedDate { get; set; }

        public Guid UpdatedBy { get; set; }

        /// <summary>
        /// A gender id, or -1 when a Cyberen import could not resolve the name.
        /// </summary>
        public int Gender { get; set; }

        /// <summary>
        /// A country id, or -1 when a Cyberen import could not resolve the name.
        /// </summary>
        public int Country { get; set; }

        public Guid USR_ID { get; set; }

        public bool Pat_SignedUp { get; set; }

        public Nullable<DateTime> DateOfBirth { get; set; }

        public PatientMedicalDetailsModel MedicalDetails { get; set; }

        public string Password { get; set; }

        public string Login { get; set; }

        public string Culture { get; set; }

        public DateTime LastVisitDate { get; set; }

        public Guid? PatientCreatedBy { get; set; }
    }
}
