/*
 * Entity for one PSA_PatientScoreAttribute row, holding a nullable double score value with order
 * and update stamps, owned by one patient through PAT_Id; VER_Id and SCO_Id are plain ints with no
 * navigation property.
 */
namespace JalneLia
{
    using System;
    
    public partial class PSA_PatientScoreAttribute
    {
        public int PSA_Id { get; set; }
        public Nullable<double> PSA_Value { get; set; }
        public Nullable<System.DateTime> PSA_UpdatedDate { get; set; }
        public Nullable<System.Guid> PSA_UpdatedBy { get; set; }
        public Nullable<int> PSA_Order { get; set; }
        public int PAT_Id { get; set; }
        public int VER_Id { get; set; }
        public Nullable<int> PSA_DuplicateFromId { get; set; }
        public int SCO_Id { get; set; }
    
        public virtual PAT_Patient PAT_Patient { get; set; }
    }
}
