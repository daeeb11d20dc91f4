/*
 * Records one blob path for an anamnesis, keyed by ANM_ID and SIG_UniqueID. The integer blob type
 * is optional and may be null.
 */
using System;

namespace JalneLia
{
    public class ANB_Anamnesis_BlobDetails
    {
        public long ANB_ID { get; set; }
        public long ANM_ID { get; set; }
        public string SIG_UniqueID { get; set; }
        public Nullable<int> ANB_BlobType { get; set; }
        public string ANB_BlobPath { get; set; }
    
        public virtual ANM_Anamnesis ANM_Anamnesis { get; set; }
    }
}
