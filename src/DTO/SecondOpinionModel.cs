/*
 * Copies a stored second-opinion row into a model, taking the numeric status and its text from the
 * related status object.
 */
using System;

namespace JalneLia.DTO
{
    public class SecondOpinionModel
    {
        public SecondOpinionModel() { }

        /// <summary>
        /// Reads SOS_SecondOpinion_Status, which must be non-null or the constructor throws
        /// NullReferenceException. UpdatedBy is not set and stays null.
        /// </summary>
        public SecondOpinionModel(SOP_Second_Opinion c)
        {
            this.Id = c.SOP_ID;
            this.CaseId = c.CAS_ID;
            this.DoctorId = c.DOC_ID;
            this.DoctorEmail = c.SOP_DoctorEmail;
            this.Notes = c.SOP_Notes;
            this.Status = c.SOS_SecondOpinion_Status.SOS_StatusValue;
            this.StatusName = c.SOS_SecondOpinion_Status.SOS_StatusText;
            this.ReportCode = c.SOP_ReportCode;
        }

        public int Id { get; set; }

        public int CaseId { get; set; }

        public int DoctorId { get; set; }

        public string DoctorEmail { get; set; }

        public string Notes { get; set; }

        public int Status { get; set; }

        public string StatusName { get; set; }

        public Guid ReportCode { get; set; }

        public Guid? UpdatedBy { get; set; }
    }
}
