/*
 * Copies a COM_ConsultationMapping row into a flat model that links a consultation to an optional
 * anamnesis and an optional clinical sign record.
 */
using System;

namespace JalneLia.DTO
{
    public class ConsultationMappingModel
    {
        public long Id { get; set; }
        public int ConsultationId { get; set; }
        public long? AnamnesisId { get; set; }
        public long? ClinicalSignId { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Guid? UpdatedBy { get; set; }
        /// <summary>
        /// Not set by the entity constructor, so it stays null unless the caller assigns it.
        /// </summary>
        public int? caseId { get; set; }

        public ConsultationMappingModel()
        {

        }

        /// <summary>
        /// Only the row columns are copied; caseId is left untouched.
        /// </summary>
        public ConsultationMappingModel(COM_ConsultationMapping conMapping)
        {
            Id = conMapping.COM_ID;
            ConsultationId = conMapping.CON_ID;
            AnamnesisId = conMapping.ANM_ID;
            ClinicalSignId = conMapping.CLS_ID;
            UpdatedOn = conMapping.COM_UpdatedOn;
            UpdatedBy = conMapping.COM_UpdatedBy;
         
        }
    }
}
