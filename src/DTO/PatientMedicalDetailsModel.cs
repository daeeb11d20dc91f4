/*
 * Copies a stored medical-details row into a model with the same fields under plain names. The
 * parameterless constructor leaves every field null or zero for callers to fill.
 */
using System;

namespace JalneLia.DTO
{
    public class PatientMedicalDetailsModel
    {
        public PatientMedicalDetailsModel() { }

        /// <summary>
        /// Throws NullReferenceException when c is null, since it reads c's members directly.
        /// </summary>
        public PatientMedicalDetailsModel(PMD_PatientMedicalDetails c)
        {
            this.Id = c.PMD_ID;
            this.PatientId = c.PAT_ID;
            this.Height = c.PMD_Height;
            this.Weight = c.PMD_Weight;
            this.Allergy = c.PMD_Allergy;
            this.Smoking = c.PMD_Smoking;
            this.Drinking = c.PMD_Drinking;
        }

        public int Id { get; set; }

        public Nullable<int> PatientId { get; set; }

        public Nullable<double> Height { get; set; }

        public Nullable<double> Weight { get; set; }

        public string Allergy { get; set; }

        public string Smoking { get; set; }

        public string Drinking { get; set; }
    }
}
