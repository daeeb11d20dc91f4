/*
 * Defines a score with its calculation rule text and label, a thesaurus link, a general-health
 * flag and a CSS class; PatientScoreAttributeModel refers to it by ScoreId.
 */
using System;

namespace JalneLia.DTO.TalvolixExpert
{
    public class ScoreModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string CalculationRule { get; set; }
        public string CalculationRuleLabel { get; set; }
        public Nullable<System.DateTime> UpdatedDate { get; set; }
        public Nullable<System.Guid> UpdateBy { get; set; }
        public Nullable<int> ThesaurusId { get; set; }
        public Nullable<int> DuplicateFromId { get; set; }
        public bool GeneralHealthFlag { get; set; }
        public string ClassCSS { get; set; }
    }
}
