/*
 * Holds one foot model record for a clinical sign record, keyed by CLS_ID, with type, token,
 * computed and output strings and nullable audit stamps. Its fields mirror AFM_AnamnesisFootModel,
 * but it has no treatment collection.
 */
using System;

namespace JalneLia
{
    public class CFM_ClinicalSignFootModel
    {
        public long CFM_ID { get; set; }
        public long CLS_ID { get; set; }
        public string CFM_Type { get; set; }
        public string CFM_IntuitimToken { get; set; }
        public string CFM_IntuitimComputed { get; set; }
        public Nullable<System.Guid> CFM_UpdatedBy { get; set; }
        public Nullable<System.DateTime> CFM_UpdatedOn { get; set; }
        public string CFM_UniqueId { get; set; }
        public Nullable<System.Guid> CFM_CreatedBy { get; set; }
        public Nullable<System.DateTime> CFM_CreatedOn { get; set; }
        public string CFM_IntuitimOutput { get; set; }
    
        public virtual CLS_ClinicalSigns CLS_ClinicalSigns { get; set; }
    }
}
