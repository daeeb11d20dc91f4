/*
 * Builds a display model for one stored patient health attribute. The constructor copies the row's
 * own fields, then asks two lookup services for the sign's name, CSS class, parent labels, From
 * and To and allowed values in the requested language. Each construction makes both lookups, so
 * building a list of N models costs 2N service calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using JalneLia.DTO.TalvolixExpert;

namespace JalneLia.DTO
{
    public class PatientGlobalHealthAttributeModel
    {
        public PatientGlobalHealthAttributeModel() { }

        /// <summary>
        /// c and both services must be non-null. GetBySemAndSigId must return an object with a
        /// non-null Sign, and GetByListId must return at least one item, or a
        /// NullReferenceException follows.
        /// </summary>
        public PatientGlobalHealthAttributeModel(PGA_PatientGlobalHealthAttribute c, ISemioticSignMappingExtendedBusiness xpSemioSignRepo, ISemioticBusiness xpSemioRepo, string language)
        {
            this.Id = c.PGA_Id;
            this.Value = c.PGA_Value;
            this.PatientId = c.PAT_Id;
            // AttributeId takes SIG_Id and SignId takes SEM_Id; the lookups below use the same
            // pair.
            this.AttributeId = c.SIG_Id;
            this.SignId = c.SEM_Id;
            this.Version = c.VER_Id;

            SemioticSignMappingExtendedModel semioMappingModel = xpSemioSignRepo.GetBySemAndSigId(c.SEM_Id, c.SIG_Id, language, -1);
            this.SignName = semioMappingModel.SemName;
            this.ClassCSS = semioMappingModel.ClassCSS;

            // Wraps the single SEM_Id in a list because the lookup takes a list. On an empty
            // result FirstOrDefault gives null, and the next line then throws.
            SemioticModel semioModel = xpSemioRepo.GetByListId(new List<int>() { c.SEM_Id }, language).FirstOrDefault();
            this.SignParentsLabel = semioModel.ParentsLabel;

            // From and To come from the mapped sign, not from the stored row; only Value comes
            // from the row.
            this.Attribute = semioMappingModel.Sign;
            this.From = semioMappingModel.Sign.From;
            this.To = semioMappingModel.Sign.To;
            this.Values = semioMappingModel.Values;
            this.UpdatedDate = c.PGA_UpdatedDate;
            this.UpdatedBy = c.PGA_UpdatedBy;
            this.Order = c.PGA_Order;
            this.DuplicateFromId = c.PGA_DuplicateFromId;
            this.SesId = c.SES_Id;
        }

        public int Id { get; set; }
        public Nullable<double> From { get; set; }
        public Nullable<double> To { get; set; }
        public Nullable<double> Value { get; set; }
        public int PatientId { get; set; }
    
        public int AttributeId { get; set; }
        public int SignId { get; set; }
        public string SignName { get; set; }
        public string SignParentsLabel { get; set; }
        public string ClassCSS { get; set; }
        public SignModel Attribute { get; set; }
        public int Version { get; set; }
        public List<SignValueModel> Values { get; set; }
        public Nullable<System.DateTime> UpdatedDate { get; set; }
        public Nullable<System.Guid> UpdatedBy { get; set; }
        public Nullable<int> Order { get; set; }
        public Nullable<int> DuplicateFromId { get; set; }
        public Nullable<int> SesId { get; set; }
    }
}
