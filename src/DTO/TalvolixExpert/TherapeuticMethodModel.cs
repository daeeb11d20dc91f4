/*
 * Property bag for one therapeutic method in a ParentId and IsParent tree, with a free-text
 * Comment and audit fields.
 */
using System;

namespace JalneLia.DTO.TalvolixExpert
{
    public class TherapeuticMethodModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? ParentId { get; set; }
        public bool? IsParent { get; set; }
        public string Comment { get; set; }
        public int? ThesaurusId { get; set; }
        public Guid? UpdatedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public int? DuplicateFromId { get; set; }
        /// <summary>
        /// This is a plain bool, so it is false unless set, unlike the nullable IsParent.
        /// </summary>
        public bool Selected { get; set; }
    }
}
