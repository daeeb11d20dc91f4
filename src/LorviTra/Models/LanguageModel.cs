/*
 * A flat model for one language: a label, a culture, active and default flags, and the last
 * update's date, updater key and updater name.
 */
using System;

namespace LorviTra.Models
{
    public class LanguageModel
    {
        public int Id { get; set; }
        public string Label { get; set; }
        public string Culture { get; set; }
        public bool Active { get; set; }
        public bool Default { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public string UpdatedByFullname { get; set; }
        public Guid? UpdatedBy { get; set; }
    }
}
