/*
 * Links one anamnesis to one sprain by the ANM_ID and SPR_ID keys and the matching navigation
 * objects, with nullable creation and update stamps for the link.
 */
using System;

namespace JalneLia
{
    public class ASP_Anamnesis_Sprain
    {
        public long ASP_ID { get; set; }
        public long ANM_ID { get; set; }
        public long SPR_ID { get; set; }
        public Nullable<System.DateTime> ASP_CreatedOn { get; set; }
        public Nullable<System.Guid> ASP_CreatedBy { get; set; }
        public Nullable<System.DateTime> ASP_UpdatedOn { get; set; }
        public Nullable<System.Guid> ASP_UpdatedBy { get; set; }
    
        public virtual ANM_Anamnesis ANM_Anamnesis { get; set; }
        public virtual SPR_Sprain SPR_Sprain { get; set; }
    }
}
