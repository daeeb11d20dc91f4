/*
 * Property bag linking one theme to one semiotic entry by the nullable ThmId and SemId, with each
 * side's name and thesaurus id carried alongside.
 */
using System;

namespace JalneLia.DTO.TalvolixExpert
{
    public class ThemeSemioticMappingModel
    {
        public int Id { get; set; }
        public int? SemId { get; set; }
        public int? ThmId { get; set; }
        public string SemName { get; set; }
        public string ThmName { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public Guid? UpdateBy { get; set; }
        public int? DuplicateFromId { get; set; }
        public int? ThemeThesaurusId { get; set; }
        public int? SemioThesaurusId { get; set; }
    }
}
