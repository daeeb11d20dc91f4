/*
 * Describes a semiotic item that can sit under a parent through IdParent.
 */
using System;

namespace JalneLia.DTO.TalvolixExpert
{
    public class SemioticModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public Nullable<int> IdParent { get; set; }
        public Nullable<bool> IsParent { get; set; }
        public Nullable<int> ThesaurusId { get; set; }
        public Nullable<System.DateTime> UpdatedDate { get; set; }
        public Nullable<System.Guid> UpdateBy { get; set; }
        public Nullable<int> DuplicateFromId { get; set; }
        /// <summary>
        /// PatientGlobalHealthAttributeModel copies this into SignParentsLabel and reads nothing
        /// else from this model.
        /// </summary>
        public string ParentsLabel { get; set; }
    }
}
