/*
 * Ties one organ, by the nullable ORG_Id, to a case by CAS_Id, with a code and an optional integer
 * distance.
 */
using System;

namespace JalneLia
{
    public class CAO_CaseOrgan
    {
        public int CAO_Id { get; set; }
        public int CAS_Id { get; set; }
        public Nullable<int> ORG_Id { get; set; }
        public string CAO_Code { get; set; }
        public Nullable<int> CAO_Distance { get; set; }
    
        public virtual CAS_Case CAS_Case { get; set; }
    }
}
