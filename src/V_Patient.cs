/*
 * Holds one patient row: id, names, optional birth date, CON_Date, city, and nullable doctor and
 * share ids.
 */
using System;
using JalneLia.DTO;

namespace JalneLia
{
    public class V_Patient
    {
        public int PAT_Id { get; set; }
        public string PAT_FirstName { get; set; }
        public string PAT_LastName { get; set; }
        public DateTime? PAT_DateOfBirth { get; set; }
        public DateTime CON_Date { get; set; }
        public string PAT_City { get; set; }
        public int? DOC_Id { get; set; }
        public int? PAT_ShareId { get; set; }

    }
}
