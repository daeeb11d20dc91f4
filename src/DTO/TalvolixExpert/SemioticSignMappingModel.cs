/*
 * Flat property bag for one SemId and SigId pairing, with both names carried as strings; its
 * constructor presets SigId.
 */
using JalneLia.Enumerations;
using System;

namespace JalneLia.DTO.TalvolixExpert
{
    public class SemioticSignMappingModel
    {
        public int Id { get; set; }
        public int SemId { get; set; }
        public int SigId { get; set; }
        public string SemName { get; set; }
        public string SigName { get; set; }
        public bool GeneralHealthFlag { get; set; }
        public string ClassCSS { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public Guid? UpdateBy { get; set; }
        public int? DuplicateFromId { get; set; }
        public double? Value { get; set; }

        public SemioticSignMappingModel() : base ()
        {
            // An object that was never filled in reads SigId -1 rather than the int default of 0.
            SigId = -1;
        }
    }
}
