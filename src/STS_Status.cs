/*
 * Lookup entity for case statuses, holding a name and a nullable order, plus the CAS_Case rows
 * that use it, started as an empty HashSet.
 */
namespace JalneLia
{
    using System;
    using System.Collections.Generic;
    
    public partial class STS_Status
    {
        public STS_Status()
        {
            this.CAS_Case = new HashSet<CAS_Case>();
        }
    
        public int STS_Id { get; set; }
        public string STS_Name { get; set; }
        public Nullable<int> STS_Order { get; set; }
    
        public virtual ICollection<CAS_Case> CAS_Case { get; set; }
    }
}
