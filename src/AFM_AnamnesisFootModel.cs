/*
 * Holds one foot model record tied to an anamnesis through ANM_ID, with type, token, computed and
 * output strings and nullable creation and update stamps. The constructor starts TRE_Treatment as
 * an empty HashSet, so treatments can be added to a new instance without a null check.
 */
using System;
using System.Collections.Generic;

namespace JalneLia
{
    public class AFM_AnamnesisFootModel
    {
        public AFM_AnamnesisFootModel()
        {
            this.TRE_Treatment = new HashSet<TRE_Treatment>();
        }

        public long AFM_ID { get; set; }
        public long ANM_ID { get; set; }
        public string AFM_Type { get; set; }
        public string AFM_IntuitimToken { get; set; }
        public string AFM_IntuitimComputed { get; set; }
        public Nullable<System.Guid> AFM_UpdatedBy { get; set; }
        public Nullable<System.DateTime> AFM_UpdatedOn { get; set; }
        public string AFM_UniqueId { get; set; }
        public Nullable<System.Guid> AFM_CreatedBy { get; set; }
        public Nullable<System.DateTime> AFM_CreatedOn { get; set; }
        public string AFM_IntuitimOutput { get; set; }
    
        public virtual ANM_Anamnesis ANM_Anamnesis { get; set; }
        public virtual ICollection<TRE_Treatment> TRE_Treatment { get; set; }
    }
}
