/*
 * Flat models built from consent, consent-case, consultation, consultation attachment,
 * consultation attribute and doctor rows. Each has a parameterless constructor and a constructor
 * that copies the row's columns one to one. Several also have display or helper members that their
 * entity constructor never sets, such as names and labels, value lists and CSS classes. The caller
 * must fill those after construction. ConsultationModel can hold its ConsultationAttributeModel
 * items in its attributes field, which nothing here fills.
 */
using System;
using System.Collections.Generic;
using JalneLia.DTO.TalvolixExpert;

namespace JalneLia.DTO
{
    public class ConsentCaseMapping
    {
        public ConsentCaseMapping()
        {

        }

        /// <summary>
        /// Copies the consent-to-case link with the time it was moved.
        /// </summary>
        public ConsentCaseMapping(COC_Consent_Case c)
        {
            Id = c.COC_ID;
            ConsentId = c.COS_ID;
            CaseId = c.CAS_ID;
            ConsentMovedOn = c.COC_MovedOn;
        }

        public int Id { get; set; }
        public int ConsentId { get; set; }
        public int CaseId { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so the parameterless constructor leaves it at DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime ConsentMovedOn { get; set; }
    }

    public class ConsentModel
    {
        public ConsentModel()
        {

        }

        /// <summary>
        /// Copies the COS_Consent columns. StatusName, InstitutionName, SourceDoctorName,
        /// DestinationDoctorName and FileName are not set here and stay null until the caller fills
        /// them.
        /// </summary>
        public ConsentModel(COS_Consent c)
        {
            Id = c.COS_ID;
            PatientId = c.PAT_ID;
            SourceDoctorId = c.SOURCE_DOC_ID;
            DestinationDoctorId = c.DES_DOC_ID;
            // Filled from the row's CON_CreatedOn and CON_CreatedBy columns, whose prefix differs
            // from the other COS_ columns.
            CreatedOn = c.CON_CreatedOn;
            CreatedBy = c.CON_CreatedBy;
            StatusId = c.CST_ID;
            StatusChangedOn = c.COS_StatusChangedOn;
            UpdatedBy = c.COS_UpdatedBy;
            DocumentPath = c.COS_Document_Path;
            RejectedReason = c.COS_Rejected_Reason;
            MovementStatus = c.COS_Movement_Status;
            Description = c.COS_Description;
            InstitutionId = c.INS_ID;
            UpdatedOn = c.COS_UpdatedOn;
        }

        public int Id { get; set; }
        public Nullable<int> PatientId { get; set; }
        public Nullable<int> SourceDoctorId { get; set; }
        public Nullable<int> DestinationDoctorId { get; set; }
        public Nullable<DateTime> CreatedOn { get; set; }
        public Nullable<Guid> CreatedBy { get; set; }
        public Nullable<int> StatusId { get; set; }
        /// <summary>
        /// Display text, set only by code outside this constructor.
        /// </summary>
        public string StatusName { get; set; }
        public Nullable<DateTime> StatusChangedOn { get; set; }
        public Nullable<Guid> UpdatedBy { get; set; }
        public string DocumentPath { get; set; }
        public string RejectedReason { get; set; }
        /// <summary>
        /// Nullable, so three states are possible: true, false or not set.
        /// </summary>
        public Nullable<bool> MovementStatus { get; set; }
        public string Description { get; set; }
        public Nullable<int> InstitutionId { get; set; }
        public string InstitutionName { get; set; }
        public string SourceDoctorName { get; set; }
        public string DestinationDoctorName { get; set; }
        public Nullable<DateTime> UpdatedOn { get; set; }
        public string FileName { get; set; }
    }

    public class ConsultationAttachmentModel
    {
        public ConsultationAttachmentModel()
        {

        }

        /// <summary>
        /// Copies the attachment's id, owning consultation, both file-name strings and the date.
        /// </summary>
        public ConsultationAttachmentModel(COT_ConsultationAttachment c)
        {
            Id = c.COT_Id;
            ConsultationId = c.CON_Id;
            Filename = c.COT_Filename;
            Longname = c.COT_Longname;
            Date = c.COT_Date;
        }

        public int Id { get; set; }
        public int ConsultationId { get; set; }
        public string Filename { get; set; }
        public string Longname { get; set; }
        public Nullable<DateTime> Date { get; set; }
    }

    public class ConsultationAttributeModel
    {
        public ConsultationAttributeModel()
        {

        }

        /// <summary>
        /// Copies the COA_ConsultationAttribute columns. Attribute, From, To, SignName,
        /// SignParentsLabel, Values and ClassCSS are not set here and stay null.
        /// </summary>
        public ConsultationAttributeModel(COA_ConsultationAttribute c)
        {
            Id = c.COA_Id;
            Value = c.COA_Value;
            ConsultationId = c.CON_Id;
            // SignId receives the row's SEM_Id and AttributeId receives its SIG_Id.
            SignId = c.SEM_Id;
            AttributeId = c.SIG_Id;
            UpdatedDate = c.COA_UpdatedDate;
            UpdatedBy = c.COA_UpdatedBy;
            Order = c.COA_Order;
            GeneralHealthFlag = c.COA_GeneralHealthFlag;
            ThemeExpertId = c.COA_ThemeExpertId;
        }

        public int Id { get; set; }
        /// <summary>
        /// Nullable; a row with no COA_Value keeps null, not 0.
        /// </summary>
        public Nullable<double> Value { get; set; }
        public int ConsultationId { get; set; }
        public int SignId { get; set; }
        public int AttributeId { get; set; }

        /// <summary>
        /// These members are set only by callers after construction.
        /// </summary>
        public SignModel Attribute { get; set; }
        public Nullable<double> From { get; set; }
        public Nullable<double> To { get; set; }

        public string SignName { get; set; }
        public string SignParentsLabel { get; set; }

        public List<SignValueModel> Values { get; set; }
        public Nullable<DateTime> UpdatedDate { get; set; }
        public Nullable<Guid> UpdatedBy { get; set; }
        public Nullable<int> Order { get; set; }
        /// <summary>
        /// A plain bool copied straight from COA_GeneralHealthFlag; the parameterless constructor
        /// leaves it false.
        /// </summary>
        public bool GeneralHealthFlag { get; set; }
        public string ClassCSS { get; set; }
        public Nullable<int> ThemeExpertId { get; set; }
    }

    public class ConsultationModel
    {
        public ConsultationModel()
        {

        }

        /// <summary>
        /// Copies the consultation row. ExpertVersionStr and attributes are not set here.
        /// </summary>
        public ConsultationModel(CON_Consultation c)
        {
            Id = c.CON_Id;
            Date = c.CON_Date;
            Description = c.CON_Description;
            CaseId = c.CAS_Id;
            ExpertVersion = c.CON_ExpertVersion;
            UpdatedDate = c.CON_UpdatedDate;
            UpdatedBy = c.CON_UpdatedBy;
        }

        public int Id { get; set; }
        public Nullable<DateTime> Date { get; set; }
        public string Description { get; set; }
        public Nullable<int> CaseId { get; set; }
        /// <summary>
        /// Non-nullable, so the parameterless constructor leaves it at 0.
        /// </summary>
        public int ExpertVersion { get; set; }
        public Nullable<DateTime> UpdatedDate { get; set; }
        public Nullable<Guid> UpdatedBy { get; set; }
        public string ExpertVersionStr { get; set; }
        /// <summary>
        /// A public field, not a property, and neither constructor creates it, so it is null until
        /// assigned.
        /// </summary>
        public List<ConsultationAttributeModel> attributes;
    }

    public class DoctorModel
    {
        public DoctorModel()
        {

        }

        /// <summary>
        /// Copies the doctor row. Email, Password and Culture are not set here and stay null.
        /// </summary>
        public DoctorModel(DOC_Doctor c)
        {
            Id = c.DOC_Id;
            FirstName = c.DOC_FirstName;
            LastName = c.DOC_LastName;
            UserId = c.USR_Id;
            // Filled from DOC_NoPreviousConnection.
            IsNew = c.DOC_NoPreviousConnection;
            UpdatedDate = c.DOC_UpdatedDate;
            UpdatedBy = c.DOC_UpdatedBy;
        }

        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IsNew { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Non-nullable, so the parameterless constructor leaves it as a default Guid.
        /// </summary>
        public Guid UserId { get; set; }
        public Nullable<DateTime> UpdatedDate { get; set; }
        public Nullable<Guid> UpdatedBy { get; set; }
        public string Password { get; set; }
        public string Culture { get; set; }
    }
}
