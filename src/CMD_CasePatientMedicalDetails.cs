/*
 * Keeps height, weight and three text habit fields for one case, linked through CAS_ID.
 */
namespace JalneLia
{
    public class CMD_CasePatientMedicalDetails
    {
        public int CMD_ID { get; set; }
        public int CAS_ID { get; set; }
        /// <summary>
        /// A double defaults to 0, so an unset height or weight cannot be told apart from a stored
        /// zero.
        /// </summary>
        public double CMD_Height { get; set; }
        public double CMD_Weight { get; set; }
        public string CMD_Allergy { get; set; }
        public string CMD_Smoking { get; set; }
        public string CMD_Drinking { get; set; }
    
        public virtual CAS_Case CAS_Case { get; set; }
    }
}
