/*
 * Entity for a GEN_Gender lookup row (int key, name, update stamps), with the PAT_Patient rows
 * that reference it through PAT_Patient.GEN_Id, started as an empty HashSet.
 */
namespace JalneLia
{
    using System;
    using System.Collections.Generic;
    
    public partial class GEN_Gender
    {
        public GEN_Gender()
        {
            this.PAT_Patient = new HashSet<PAT_Patient>();
        }
    
        public int GEN_Id { get; set; }
        public string GEN_Name { get; set; }
        public Nullable<System.DateTime> GEN_UpdatedDate { get; set; }
        public Nullable<System.Guid> GEN_UpdatedBy { get; set; }
    
        public virtual ICollection<PAT_Patient> PAT_Patient { get; set; }
    }
}
