/*
 * Links one anamnesis to one prosthetic through the ANM_ID and PRO_ID keys and their navigation
 * objects, with nullable stamps for who created and last updated the link and when.
 */
using System;

namespace JalneLia
{
    public class APR_Anamnesis_Prosthetic
    {
        public long APR_ID { get; set; }
        public long ANM_ID { get; set; }
        public long PRO_ID { get; set; }
        public Nullable<System.DateTime> APR_CreatedOn { get; set; }
        public Nullable<System.Guid> APR_CreatedBy { get; set; }
        public Nullable<System.DateTime> APR_UpdatedOn { get; set; }
        public Nullable<System.Guid> APR_UpdatedBy { get; set; }
    
        public virtual ANM_Anamnesis ANM_Anamnesis { get; set; }
        public virtual PRO_Prosthetic PRO_Prosthetic { get; set; }
    }
}
