/*
 * Holds a user's identity, contact, personal, health and login data. It has only a parameterless
 * constructor and one derived property that joins the first and last names.
 */
using System;

namespace JalneLia.DTO
{
    public class UserModel
    {
        public Guid UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        /// <summary>
        /// Joins the two names with one space. C# concatenation treats null as empty, so FirstName
        /// "A" with a null LastName gives "A " with a trailing space, and both null give " ".
        /// </summary>
        public string FullName {
            get {
                return FirstName + " " + LastName;
            }
        }
        public string SocialSecurity { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        /// <summary>
        /// Nullable int, so a missing zip code stays null.
        /// </summary>
        public Nullable<int> ZipCode { get; set; }
        public string Telephone { get; set; }
        public string Email { get; set; }
        public string Occupation { get; set; }
        public string City { get; set; }
        /// <summary>
        /// Gender and Country are ints defaulting to 0. Their label strings are separate members
        /// that nothing here keeps in step.
        /// </summary>
        public int Gender { get; set; }
        public string GenderLabel { get; set; }
        public int Country { get; set; }
        public string CountryLabel { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value stays DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DateOfBirth { get; set; }
        /// <summary>
        /// Doubles default to 0 when not assigned.
        /// </summary>
        public double Height { get; set; }
        public double Weight { get; set; }
        public string Allergy { get; set; }
        public string Smoking { get; set; }
        public string Drinking { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public Nullable<int> RoleValue { get; set; }
        public string ExpertVersion { get; set; }
        public string ApplicationVersion { get; set; }
        public string Language { get; set; }
        public int Id { get; set; }
        public Guid Token { get; set; }

        /// <summary>
        /// Sets nothing, so strings are null and value types keep their defaults.
        /// </summary>
        public UserModel() { }

    }
}
