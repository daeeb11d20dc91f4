/*
 * Holds report data keyed by SignAttr: one dictionary of values plus two lists of such
 * dictionaries for surgical treatments. No constructor creates the lists, so both start null.
 */
using JalneLia.Services;
using System.Collections.Generic;

namespace JalneLia.DTO
{
    public class AnamesisReportModel
    {
        public Dictionary<SignAttr, string> data { get; set; }
        public List<Dictionary<SignAttr, string>> SurgicalTreatments { get; set; }
        public List<Dictionary<SignAttr, string>> SurgicalPreviousTreatments{ get; set; }

        public AnamesisReportModel(Dictionary<SignAttr, string> dictionary)
        {
            data = dictionary;
        }

        public AnamesisReportModel()
        {
        }
    }
}
