/*
 * Entity for an SOP_Second_Opinion row that joins a CAS_Case, a DOC_Doctor and a
 * SOS_SecondOpinion_Status through required int keys, and carries a doctor email, notes, a Guid
 * report code and an optional updater.
 */
namespace JalneLia
{
    using System;
    
    public partial class SOP_Second_Opinion
    {
        public int SOP_ID { get; set; }
        public int CAS_ID { get; set; }
        public int DOC_ID { get; set; }
        public string SOP_DoctorEmail { get; set; }
        public string SOP_Notes { get; set; }
        public int SOP_Status { get; set; }
        public System.Guid SOP_ReportCode { get; set; }
        public Nullable<System.Guid> SOP_UpdatedBy { get; set; }
    
        public virtual DOC_Doctor DOC_Doctor { get; set; }
        public virtual SOS_SecondOpinion_Status SOS_SecondOpinion_Status { get; set; }
        public virtual CAS_Case CAS_Case { get; set; }
    }
}
