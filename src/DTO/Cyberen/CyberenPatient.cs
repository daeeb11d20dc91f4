/*
 * Holds a patient record in the shape it arrives from Cyberen. PatientModel's Cyberen constructors
 * read it, turn Gender and Country text into ids and copy most other fields across.
 */
using System;

namespace JalneLia.DTO.Cyberen
{
    /// <summary>
    /// Patient record as received from the Cyberen system.
    /// </summary>
    public class CyberenPatient
    {

        public Nullable<DateTime> Birthdate { get; set; }
        public string Box { get; set; } //(Complément d'adresse)
        public string City { get; set; }
        public string EmailAddress { get; set; }
        public string FileReference { get; set; }
        public string Firstname { get; set; }
        public string Gender { get; set; } //(attention on peut ne pas connaitre)
        public int InstitutionId { get; set; }
        public string Name { get; set; }
        public string Niss { get; set; }
        public string Number { get; set; }
        public string PatientReference { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>
        /// PatientModel keeps a positive value and turns zero or a negative one into 0.
        /// </summary>
        public int PostalCode { get; set; }
        public string Street { get; set; }
        public string Country { get; set; }
        /// <summary>
        /// Copied into PatientModel.ShareId by the Cyberen constructors.
        /// </summary>
        public int IdPatient { get; set; }
    }
}
