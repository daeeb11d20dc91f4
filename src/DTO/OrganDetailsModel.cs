/*
 * Holds a list of organ names, and a model of an ORD_OrganDetails row linking an anamnesis and a
 * clinical sign, with separate doctor and patient Orga lists.
 */
using System.Collections.Generic;

namespace JalneLia.DTO
{
    public class OrganNames
    {
        public List<string> Organs { get; set; }
    }

    public class OrganDetailsModel
    {
        public OrganDetailsModel() { }
        /// <summary>
        /// Copies only the three ids; both Orga lists stay null.
        /// </summary>
        public OrganDetailsModel(ORD_OrganDetails organDetails)
        {
            Id = organDetails.ORD_ID;
            AnamnesisId = organDetails.ANM_ID;
            ClinicalSignId = organDetails.CLS_ID;
        }

        public long Id { get; set; }
        public long AnamnesisId { get; set; }
        public long ClinicalSignId { get; set; }
        public List<Orga> DoctorOrganDetails { get; set; }
        public List<Orga> PatientOrganDetails { get; set; }
    }
}
