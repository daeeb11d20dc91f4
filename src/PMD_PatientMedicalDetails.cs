/*
 * Entity for a PMD_PatientMedicalDetails row with nullable height and weight doubles and allergy,
 * smoking and drinking strings; PAT_ID is nullable, so the row can exist without a patient.
 */
namespace JalneLia
{
    using System;
    
    public partial class PMD_PatientMedicalDetails
    {
        public int PMD_ID { get; set; }
        public Nullable<int> PAT_ID { get; set; }
        public Nullable<double> PMD_Height { get; set; }
        public Nullable<double> PMD_Weight { get; set; }
        public string PMD_Allergy { get; set; }
        public string PMD_Smoking { get; set; }
        public string PMD_Drinking { get; set; }
    
        public virtual PAT_Patient PAT_Patient { get; set; }
    }
}
