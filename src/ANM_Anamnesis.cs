/*
 * Acts as the root record of an anamnesis. The detail, blob, surgery, treatment, prosthetic,
 * fracture, sprain, foot model, appointment and consultation mapping types shown here each carry
 * ANM_ID back to it; the key is nullable on appointments and mappings. The constructor fills all
 * eleven collections with empty HashSets, so a new instance can take children at once. PAT_ID is
 * nullable, so a record may carry no patient.
 */
using System;
using System.Collections.Generic;
namespace JalneLia
{
    public class ANM_Anamnesis
    {
        public ANM_Anamnesis()
        {
            // The shown child classes do not override Equals, so these sets compare by reference.
            // Adding the same object twice keeps one entry, but two separate objects with equal
            // IDs are both kept.
            this.ANB_Anamnesis_BlobDetails = new HashSet<ANB_Anamnesis_BlobDetails>();
            this.ASU_Anamnesis_Surgery = new HashSet<ASU_Anamnesis_Surgery>();
            this.ATR_Anamnesis_Treatment = new HashSet<ATR_Anamnesis_Treatment>();
            this.APR_Anamnesis_Prosthetic = new HashSet<APR_Anamnesis_Prosthetic>();
            this.AFR_Anamnesis_Fracture = new HashSet<AFR_Anamnesis_Fracture>();
            this.ASP_Anamnesis_Sprain = new HashSet<ASP_Anamnesis_Sprain>();
            this.AND_Anamnesis_Details = new HashSet<AND_Anamnesis_Details>();
            this.APT_Appointments = new HashSet<APT_Appointments>();
            this.AFM_AnamnesisFootModel = new HashSet<AFM_AnamnesisFootModel>();
            this.COM_ConsultationMapping = new HashSet<COM_ConsultationMapping>();
            this.ORD_OrganDetails = new HashSet<ORD_OrganDetails>();
        }

        public long ANM_ID { get; set; }
        public Nullable<long> PAT_ID { get; set; }
        public Nullable<System.DateTime> ANM_CreatedOn { get; set; }
        public Nullable<System.Guid> ANM_CreatedBy { get; set; }
        public Nullable<System.DateTime> ANM_UpdatedOn { get; set; }
        public Nullable<System.Guid> ANM_UpdatedBy { get; set; }
        /// <summary>
        /// This is a non-nullable int, so an unset version reads as 0.
        /// </summary>
        public int VER_ID { get; set; }
    
        public virtual ICollection<ANB_Anamnesis_BlobDetails> ANB_Anamnesis_BlobDetails { get; set; }
        public virtual ICollection<ASU_Anamnesis_Surgery> ASU_Anamnesis_Surgery { get; set; }
        public virtual ICollection<ATR_Anamnesis_Treatment> ATR_Anamnesis_Treatment { get; set; }
        public virtual ICollection<APR_Anamnesis_Prosthetic> APR_Anamnesis_Prosthetic { get; set; }
        public virtual ICollection<AFR_Anamnesis_Fracture> AFR_Anamnesis_Fracture { get; set; }
        public virtual ICollection<ASP_Anamnesis_Sprain> ASP_Anamnesis_Sprain { get; set; }
        public virtual ICollection<AND_Anamnesis_Details> AND_Anamnesis_Details { get; set; }
        public virtual ICollection<APT_Appointments> APT_Appointments { get; set; }
        public virtual ICollection<AFM_AnamnesisFootModel> AFM_AnamnesisFootModel { get; set; }
        public virtual ICollection<COM_ConsultationMapping> COM_ConsultationMapping { get; set; }
        public virtual ICollection<ORD_OrganDetails> ORD_OrganDetails { get; set; }
    }
}
