/*
 * Property bag for one sign: its name, an optional From to To range with an Increment step, a
 * numeric DataType beside its display label, and audit fields.
 */
using JalneLia.Enumerations;
using System;

namespace JalneLia.DTO.TalvolixExpert
{
    public class SignModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public double? From { get; set; }
        public double? To { get; set; }
        public double? Increment { get; set; }
        public int DataType { get; set; }
        public string DataTypeLabel { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public Guid? UpdateBy { get; set; }
        public int? ThesaurusId { get; set; }
    }
}
