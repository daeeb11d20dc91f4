/*
 * Search filter for patients, with optional text fields and nullable date, doctor and institution
 * ids.
 */
using System;

namespace JalneLia.DTO
{
    public class PatientSearchQueryModel
    {
        public PatientSearchQueryModel()
        {

        }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public Nullable<DateTime> Birth { get; set; }
        public string SocialSecurity { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public Nullable<int> Doc_Id { get; set; }
        public Nullable<int> Ins_Id { get; set; }
    }
}
