using System;
using System.Collections.Generic;

namespace JalneLia.DTO
{
    /// <summary>
    /// Class containing case model.
    /// </summary>
    public class CaseModel
    {
        /// <summary>
        /// A public field rather than a property, so it is null unless a caller sets it.
        /// </summary>
        public List<ConsultationModel> ListConsultation;

        public CaseModel() { }

        /// <summary>
        /// Consultation counts, names, medical details and the mapping list are not filled here.
        /// </summary>
        public CaseModel(CAS_Case c)
        {
            Id = c.CAS_Id;
            Title = c.CAS_Title;
            Description = c.CAS_Description;
            PatientId = c.PAT_Id;
            StatusId = c.STS_Id;
            UpdatedDate = c.CAS_UpdatedDate;
            UpdatedBy = c.CAS_UpdatedBy;
            // A null organ id becomes 0, so 0 stands for "no organ".
            OrganId = c.ORG_Id ?? 0;
            IntuitimToken = c.CAS_IntuitimToken;
            IntuitimComputed = c.CAS_IntuitimComputed;
            Institution_Id = c.INS_Id;
            Doctor_Id = c.DOC_Id;
        }

        /// <summary>
        /// Gets or sets the case identifier.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the case Title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the case Description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the patientId identifier.
        /// </summary>
        public int PatientId { get; set; }

        /// <summary>
        /// Gets or sets the number of consultations.
        /// </summary>
        public int NumConsultations { get; set; }

        /// <summary>
        /// Gets or sets the last consultation date.
        /// </summary>
        public DateTime? LastConsultationDate { get; set; }

        /// <summary>
        /// Gets or sets the caseStatus identifier.
        /// </summary>
        public int? StatusId { get; set; }

        /// <summary>
        /// Gets or sets the case status name.
        /// </summary>
        public string StatusName { get; set; }

        /// <summary>
        /// Gets or sets the case update date.
        /// </summary>
        public DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// Gets or sets the case updater.
        /// </summary>
        public Guid? UpdatedBy { get; set; }

        /// <summary>
        /// Gets or sets the OrganId.
        /// </summary>
        public int OrganId { get; set; }

        /// <summary>
        /// Gets or sets the IntuitimToken.
        /// </summary>
        public string IntuitimToken { get; set; }

        /// <summary>
        /// Gets or sets the IntuitimComputed.
        /// </summary>
        public string IntuitimComputed { get; set; }

        /// <summary>
        /// Gets or sets the Institution_Id.
        /// </summary>
        public int? Institution_Id { get; set; }

        /// <summary>
        /// Gets or sets the Doctor_Id.
        /// </summary>
        public int? Doctor_Id { get; set; }

        public string DoctorName { get; set; }
        public string PatientName { get; set; }
        public string InstitutionName { get; set; }
        public CaseMedicalDetailsModel MedicalDetails { get; set; }
        public int LastconsultationId { get; set; }
        /// <summary>
        /// A public field left null by both constructors.
        /// </summary>
        public List<ConsultationMappingModel> ConsultationMappingList;
    }
}
