/*
 * Property bag for one SemId and SigId pairing. Unlike SemioticSignMappingModel, it embeds the
 * whole SignModel and its list of SignValueModel entries in place of a sign name, and it adds
 * three unique-id strings.
 */
using JalneLia.Enumerations;
using System;
using System.Collections.Generic;

namespace JalneLia.DTO.TalvolixExpert
{
    public class SemioticSignMappingExtendedModel
    {
        public int Id { get; set; }
        public int SemId { get; set; }
        public int SigId { get; set; }
        public string SemName { get; set; }
        public SignModel Sign { get; set; }
        public bool GeneralHealthFlag { get; set; }
        /// <summary>
        /// No constructor fills this list, so it stays null until a caller assigns it.
        /// </summary>
        public List<SignValueModel> Values { get; set; }
        public int? DuplicateFromId { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public Guid? UpdateBy { get; set; }
        public double? Value { get; set; }
        public string ClassCSS { get; set; }
        public string SemUniqueId { get; set; }
        public string SignUniqueId { get; set; }
        public string SignValueUniqueId { get; set; }
    }
}
