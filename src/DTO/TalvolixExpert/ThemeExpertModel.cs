/*
 * Property bag for one theme: its raw and normalised names, a picture path, and the audit and
 * DuplicateFromId fields that the other expert models also carry.
 */
using System;

namespace JalneLia.DTO.TalvolixExpert
{
    public class ThemeExpertModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string NameNormalized { get; set; }
        public int? ThesaurusId { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public Guid? UpdateBy { get; set; }
        public int? DuplicateFromId { get; set; }
        public string PicturePath { get; set; }
    }
}
