/*
 * Entity for one ORD_OrganDetails row, tied by non-nullable ANM_ID and CLS_ID to an ANM_Anamnesis
 * and a CLS_ClinicalSigns row; THE_ID is a plain long with no navigation property.
 */
namespace JalneLia
{
    using System;
    
    public partial class ORD_OrganDetails
    {
        public long ORD_ID { get; set; }
        public long ANM_ID { get; set; }
        public long CLS_ID { get; set; }
        public string ORD_Type { get; set; }
        public Nullable<System.Guid> ORD_CreatedBy { get; set; }
        public long THE_ID { get; set; }
        public string ORD_CreatorRole { get; set; }
    
        public virtual ANM_Anamnesis ANM_Anamnesis { get; set; }
        public virtual CLS_ClinicalSigns CLS_ClinicalSigns { get; set; }
    }
}
