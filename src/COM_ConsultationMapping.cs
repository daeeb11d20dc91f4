/*
 * Ties a consultation to an anamnesis, a clinical sign record, both, or neither. CON_ID is
 * required, while ANM_ID and CLS_ID are each nullable.
 */
using System;

namespace JalneLia
{
    public class COM_ConsultationMapping
    {
        public long COM_ID { get; set; }
        public int CON_ID { get; set; }
        public Nullable<long> ANM_ID { get; set; }
        public Nullable<long> CLS_ID { get; set; }
        public Nullable<System.DateTime> COM_UpdatedOn { get; set; }
        public Nullable<System.Guid> COM_UpdatedBy { get; set; }
    
        public virtual ANM_Anamnesis ANM_Anamnesis { get; set; }
        public virtual CLS_ClinicalSigns CLS_ClinicalSigns { get; set; }
        public virtual CON_Consultation CON_Consultation { get; set; }
    }
}
