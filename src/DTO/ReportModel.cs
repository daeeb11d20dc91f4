/*
 * Carries report data. ReportModel gathers one case's names, consultation count, last date,
 * status, diagnostic results and pictures, while ReportTemplateModel names a report and its path.
 */
using JalneLia.DTO.TalvolixExpert;
using System;
using System.Collections.Generic;

namespace JalneLia.DTO
{
    public class ReportModel
    {
        /// <summary>
        /// Sets nothing, so the lists, the dictionary and CaseDetails stay null until a caller
        /// assigns them.
        /// </summary>
        public ReportModel() { }
        public int CaseId { get; set; }
        public string PatientName { get; set; }
        public string DoctorName { get; set; }
        public string InstitutionName { get; set; }
        public int NumberofConsultation { get; set; }
        public DateTime LastConsultationDate { get; set; }
        public string Status { get; set; }
        public List<DiagnosticEntityModel> DiagnosticModel { get; set; }
        public IDictionary<int, List<PictureModel>> ThemePictures { get; set; }
        public CaseModel CaseDetails { get; set; }
    }

    public class ReportTemplateModel
    {
        public ReportTemplateModel()
        { }
        public int Id { get; set; }
        public string ReportName { get; set; }
        public string ReportPath { get; set; }
    }
}
