/*
 * Links one anamnesis to one fracture by holding both keys, ANM_ID and FRA_ID, and the matching
 * navigation objects. Each row is a single pair, with nullable stamps for who created and last
 * updated it and when.
 */
using System;

namespace JalneLia
{
    public class AFR_Anamnesis_Fracture
    {
        public long AFR_ID { get; set; }
        public long ANM_ID { get; set; }
        public long FRA_ID { get; set; }
        public Nullable<System.DateTime> AFR_CreatedOn { get; set; }
        public Nullable<System.Guid> AFR_CreatedBy { get; set; }
        public Nullable<System.DateTime> AFR_UpdatedOn { get; set; }
        public Nullable<System.Guid> AFR_UpdatedBy { get; set; }
    
        public virtual ANM_Anamnesis ANM_Anamnesis { get; set; }
        public virtual FRA_Fracture FRA_Fracture { get; set; }
    }
}
