/*
 * Groups one therapeutic entity with the semiotic mappings that matched and did not match, its
 * methods, a score and a selection flag.
 */
using System.Collections.Generic;

namespace JalneLia.DTO.TalvolixExpert
{
    public class DiagnosticEntityModel
    {
        public TherapeuticEntityModel Entity { get; set; }
        public List<EntitySemioMappingModel> Matching { get; set; }
        public List<EntitySemioMappingModel> Mismatching { get; set; }
        public List<TherapeuticMethodModel> Methods { get; set; }
        public double Score { get; set; }
        public bool Selected { get; set; }
    }
}
