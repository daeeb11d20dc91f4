/*
 * Property bag for one value of a sign, tied to it by SigId, with a local name, a default name and
 * an optional number.
 */
using JalneLia.Enumerations;
using System;

namespace JalneLia.DTO.TalvolixExpert
{
    public class SignValueModel
    {
        public int Id { get; set; }
        public int SigId { get; set; }
        public string LocalName { get; set; }
        public string DefaultName { get; set; }
        public double? Value { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public Guid? UpdateBy { get; set; }
    }
}
