/*
 * Copies the CMD_CasePatientMedicalDetails row for one case into a transfer object. Height and
 * weight are doubles, while allergy, smoking and drinking are kept as the free text stored in the
 * row.
 */
namespace JalneLia.DTO
{
    public class CaseMedicalDetailsModel
    {
        public CaseMedicalDetailsModel() { }

        public CaseMedicalDetailsModel(CMD_CasePatientMedicalDetails c)
        {            
            Id = c.CMD_ID;
            // CaseId ties these details to the case they describe.
            CaseId = c.CAS_ID;            
            Height = c.CMD_Height;
            Weight = c.CMD_Weight;
            Allergy = c.CMD_Allergy;
            Smoking = c.CMD_Smoking;
            Drinking = c.CMD_Drinking;
        }
        public int Id { get; set; }
        public int CaseId { get; set; }        
        public double Height { get; set; }
        public double Weight { get; set; }
        public string Allergy { get; set; }
        public string Smoking { get; set; }
        public string Drinking { get; set; }
    }
}
