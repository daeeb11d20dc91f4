/*
 * Entity Framework 6 database-first context: it opens the database named in configuration, exposes
 * one DbSet per mapped entity type, and wraps stored function imports. Because the model comes
 * from the mapping metadata in the connection string, OnModelCreating throws rather than building
 * a model from these classes. Each function wrapper turns a nullable case id into an
 * ObjectParameter and runs it through the underlying ObjectContext, returning an ObjectResult that
 * reads rows as it is enumerated and can be enumerated only once.
 */
namespace JalneLia
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    
    public partial class TalvolixPatientDBEntities : DbContext
    {
        /// <summary>
        /// Reads the connection string named TalvolixPatientDBEntities from configuration. That
        /// entry must exist and carry the model mapping metadata.
        /// </summary>
        public TalvolixPatientDBEntities()
            : base("name=TalvolixPatientDBEntities")
        {
        }
    
        /// <summary>
        /// Entity Framework calls this only when it would build a model by convention, which
        /// happens when the connection string has no mapping metadata; throwing
        /// UnintentionalCodeFirstException stops it from inferring a model that would not match the
        /// database-first mapping.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// A set works only if its type is in the mapping metadata; querying a type added here but
        /// missing from the model fails with an error that it is not part of the model.
        /// </summary>
        public virtual DbSet<CAO_CaseOrgan> CAO_CaseOrgan { get; set; }
        public virtual DbSet<CET_CaseTherapeuticEntity> CET_CaseTherapeuticEntity { get; set; }
        public virtual DbSet<CMD_CasePatientMedicalDetails> CMD_CasePatientMedicalDetails { get; set; }
        public virtual DbSet<CNT_Country> CNT_Country { get; set; }
        public virtual DbSet<COA_ConsultationAttribute> COA_ConsultationAttribute { get; set; }
        public virtual DbSet<COC_Consent_Case> COC_Consent_Case { get; set; }
        public virtual DbSet<CON_Consultation> CON_Consultation { get; set; }
        public virtual DbSet<COT_ConsultationAttachment> COT_ConsultationAttachment { get; set; }
        public virtual DbSet<CST_ConsentStatus> CST_ConsentStatus { get; set; }
        public virtual DbSet<CTM_ChosenTreatmentMethod> CTM_ChosenTreatmentMethod { get; set; }
        public virtual DbSet<DOC_Doctor> DOC_Doctor { get; set; }
        public virtual DbSet<GEN_Gender> GEN_Gender { get; set; }
        public virtual DbSet<PGA_PatientGlobalHealthAttribute> PGA_PatientGlobalHealthAttribute { get; set; }
        public virtual DbSet<PSA_PatientScoreAttribute> PSA_PatientScoreAttribute { get; set; }
        public virtual DbSet<RPT_ReportTemplates> RPT_ReportTemplates { get; set; }
        public virtual DbSet<STS_Status> STS_Status { get; set; }
        public virtual DbSet<sysdiagram> sysdiagrams { get; set; }
        public virtual DbSet<THE_Theme> THE_Theme { get; set; }
        public virtual DbSet<THS_ThemeSign> THS_ThemeSign { get; set; }
        public virtual DbSet<USR_UserProfile> USR_UserProfile { get; set; }
        public virtual DbSet<V_Patient> V_Patient { get; set; }
        public virtual DbSet<PAT_Patient> PAT_Patient { get; set; }
        public virtual DbSet<PMD_PatientMedicalDetails> PMD_PatientMedicalDetails { get; set; }
        public virtual DbSet<AST_Appointment_Status> AST_Appointment_Status { get; set; }
        public virtual DbSet<V_Appointment> V_Appointment { get; set; }
        public virtual DbSet<COS_Consent> COS_Consent { get; set; }
        public virtual DbSet<SOP_Second_Opinion> SOP_Second_Opinion { get; set; }
        public virtual DbSet<SOS_SecondOpinion_Status> SOS_SecondOpinion_Status { get; set; }
        public virtual DbSet<ANM_Anamnesis> ANM_Anamnesis { get; set; }
        public virtual DbSet<ANB_Anamnesis_BlobDetails> ANB_Anamnesis_BlobDetails { get; set; }
        public virtual DbSet<SUD_Surgery_Details> SUD_Surgery_Details { get; set; }
        public virtual DbSet<SUR_Surgery> SUR_Surgery { get; set; }
        public virtual DbSet<ASU_Anamnesis_Surgery> ASU_Anamnesis_Surgery { get; set; }
        public virtual DbSet<ATR_Anamnesis_Treatment> ATR_Anamnesis_Treatment { get; set; }
        public virtual DbSet<PRD_Prosthetic_Details> PRD_Prosthetic_Details { get; set; }
        public virtual DbSet<PRO_Prosthetic> PRO_Prosthetic { get; set; }
        public virtual DbSet<FRA_Fracture> FRA_Fracture { get; set; }
        public virtual DbSet<FRD_Fracture_Details> FRD_Fracture_Details { get; set; }
        public virtual DbSet<SPD_Sprain_Details> SPD_Sprain_Details { get; set; }
        public virtual DbSet<SPR_Sprain> SPR_Sprain { get; set; }
        public virtual DbSet<APR_Anamnesis_Prosthetic> APR_Anamnesis_Prosthetic { get; set; }
        public virtual DbSet<AFR_Anamnesis_Fracture> AFR_Anamnesis_Fracture { get; set; }
        public virtual DbSet<ASP_Anamnesis_Sprain> ASP_Anamnesis_Sprain { get; set; }
        public virtual DbSet<CLD_ClinicalSign_Details> CLD_ClinicalSign_Details { get; set; }
        public virtual DbSet<CLS_ClinicalSigns> CLS_ClinicalSigns { get; set; }
        public virtual DbSet<AND_Anamnesis_Details> AND_Anamnesis_Details { get; set; }
        public virtual DbSet<APT_Appointments> APT_Appointments { get; set; }
        public virtual DbSet<AFM_AnamnesisFootModel> AFM_AnamnesisFootModel { get; set; }
        public virtual DbSet<COM_ConsultationMapping> COM_ConsultationMapping { get; set; }
        public virtual DbSet<CAS_Case> CAS_Case { get; set; }
        public virtual DbSet<TRE_Treatment> TRE_Treatment { get; set; }
        public virtual DbSet<TRD_Treatment_Details> TRD_Treatment_Details { get; set; }
        public virtual DbSet<ORD_OrganDetails> ORD_OrganDetails { get; set; }
        public virtual DbSet<CFM_ClinicalSignFootModel> CFM_ClinicalSignFootModel { get; set; }
    
        /// <summary>
        /// Runs the GetConsultationAttributesFromLast function import. When caseId is null, the
        /// parameter is built from typeof(int) with no value, so the function still gets an
        /// int-typed CaseId but receives a database null. For example, caseId 42 passes 42, and a
        /// null caseId passes a typed null instead of leaving the argument out.
        /// </summary>
        public virtual ObjectResult<GetConsultationAttributesFromLast_Result> GetConsultationAttributesFromLast(Nullable<int> caseId)
        {
            var caseIdParameter = caseId.HasValue ?
                new ObjectParameter("CaseId", caseId) :
                new ObjectParameter("CaseId", typeof(int));
    
            // The cast reaches the ObjectContext beneath this DbContext, because ExecuteFunction
            // is defined there and not on DbContext.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<GetConsultationAttributesFromLast_Result>("GetConsultationAttributesFromLast", caseIdParameter);
        }
    
        /// <summary>
        /// Same CaseId handling, but rows are read as COA_ConsultationAttribute entities; with no
        /// merge option given, AppendOnly applies, so entities this context already tracks keep
        /// their in-memory values.
        /// </summary>
        public virtual ObjectResult<COA_ConsultationAttribute> proc_GetConsAttributesFromLast(Nullable<int> caseId)
        {
            var caseIdParameter = caseId.HasValue ?
                new ObjectParameter("CaseId", caseId) :
                new ObjectParameter("CaseId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<COA_ConsultationAttribute>("proc_GetConsAttributesFromLast", caseIdParameter);
        }
    
        /// <summary>
        /// Overload taking a MergeOption, such as OverwriteChanges to refresh tracked
        /// COA_ConsultationAttribute entities from the returned rows, or NoTracking to return them
        /// without attaching them to the context.
        /// </summary>
        public virtual ObjectResult<COA_ConsultationAttribute> proc_GetConsAttributesFromLast(Nullable<int> caseId, MergeOption mergeOption)
        {
            var caseIdParameter = caseId.HasValue ?
                new ObjectParameter("CaseId", caseId) :
                new ObjectParameter("CaseId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<COA_ConsultationAttribute>("proc_GetConsAttributesFromLast", mergeOption, caseIdParameter);
        }
    }
}
