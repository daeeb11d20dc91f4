/*
 * Property bag for one therapeutic entity in a tree shaped by ParentId and IsParent, with an
 * optional Order. Its audit field is UpdatedBy, not UpdateBy.
 */
using System;

namespace JalneLia.DTO.TalvolixExpert
{
    public class TherapeuticEntityModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? ParentId { get; set; }
        public bool? IsParent { get; set; }
        public int? Order { get; set; }
        public int? ThesaurusId { get; set; }
        public Guid? UpdatedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public int? DuplicateFromId { get; set; }
    }
}
