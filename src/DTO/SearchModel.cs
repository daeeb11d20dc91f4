/*
 * Holds optional search filters, where null means the filter is not given. SearchModel's second
 * constructor copies Search's six fields one for one.
 */
using System;

namespace JalneLia.DTO
{
    public class SearchModel
    {
        public SearchModel() { }
        /// <summary>
        /// Throws NullReferenceException when s is null.
        /// </summary>
        public SearchModel(Search s)
        {
            this.PatientId = s.PatientId;
            this.DoctorId = s.DoctorId;
            this.InstitutionId = s.InstitutionId;
            this.FromDate = s.FromDate;
            this.ToDate = s.ToDate;
            this.Status = s.Status;
        }
        public int? PatientId { get; set; }

        public int? DoctorId { get; set; }

        public int? InstitutionId { get; set; }

        public DateTime? FromDate { get; set; }

        public DateTime? ToDate { get; set; }

        public int? Status { get; set; }
    }

    public class Search
    {
        public int? PatientId { get; set; }

        public int? DoctorId { get; set; }

        public int? InstitutionId { get; set; }

        public DateTime? FromDate { get; set; }

        public DateTime? ToDate { get; set; }

        public int? Status { get; set; }
    }
}
