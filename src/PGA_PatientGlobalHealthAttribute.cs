/*
 * Entity for one PGA_PatientGlobalHealthAttribute row, holding a nullable double value with an
 * order and update stamps, owned by one patient through PAT_Id and also keyed by SIG_Id, SEM_Id
 * and VER_Id.
 */
namespace JalneLia
{
    using System;
    
    public partial class PGA_PatientGlobalHealthAttribute
    {
        public int PGA_Id { get; set; }
        public Nullable<double> PGA_Value { get; set; }
        public Nullable<System.DateTime> PGA_UpdatedDate { get; set; }
        public Nullable<System.Guid> PGA_UpdatedBy { get; set; }
        public Nullable<int> PGA_Order { get; set; }
        public int PAT_Id { get; set; }
        public int SIG_Id { get; set; }
        public int SEM_Id { get; set; }
        public int VER_Id { get; set; }
        public Nullable<int> PGA_DuplicateFromId { get; set; }
        public Nullable<int> SES_Id { get; set; }
    
        /// <summary>
        /// Only the patient has a navigation property; the other ids are plain ints.
        /// </summary>
        public virtual PAT_Patient PAT_Patient { get; set; }
    }
}
