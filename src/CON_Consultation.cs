/*
 * Holds one consultation with its date, description and expert version. It owns its attributes,
 * attachments and its mappings to anamnesis and clinical sign records, and the constructor starts
 * all three collections empty.
 */
using System;
using System.Collections.Generic;

namespace JalneLia
{
    public class CON_Consultation
    {
        public CON_Consultation()
        {
            this.COA_ConsultationAttribute = new HashSet<COA_ConsultationAttribute>();
            this.COT_ConsultationAttachment = new HashSet<COT_ConsultationAttachment>();
            this.COM_ConsultationMapping = new HashSet<COM_ConsultationMapping>();
        }

        public int CON_Id { get; set; }
        public Nullable<System.DateTime> CON_Date { get; set; }
        public string CON_Description { get; set; }
        /// <summary>
        /// This is a non-nullable int, so it reads 0 when unset.
        /// </summary>
        public int CON_ExpertVersion { get; set; }
        public Nullable<System.DateTime> CON_UpdatedDate { get; set; }
        public Nullable<System.Guid> CON_UpdatedBy { get; set; }
        /// <summary>
        /// Nullable, so a consultation can exist without a case.
        /// </summary>
        public Nullable<int> CAS_Id { get; set; }
    
        public virtual ICollection<COA_ConsultationAttribute> COA_ConsultationAttribute { get; set; }
        public virtual ICollection<COT_ConsultationAttachment> COT_ConsultationAttachment { get; set; }
        public virtual ICollection<COM_ConsultationMapping> COM_ConsultationMapping { get; set; }
        public virtual CAS_Case CAS_Case { get; set; }
    }
}
