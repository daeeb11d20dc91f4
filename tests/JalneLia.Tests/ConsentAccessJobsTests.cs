/*
 * Drives the consent, second opinion and access validation services against the test database, and
 * reads sent mails back as files from a configured folder. OpenConsent gives a patient two cases
 * of the source doctor in institution 2. It has AddConsent propose moving them to the destination
 * doctor, then looks the consent up by patient. The consent tests then approve, reject, edit,
 * filter or delete it. Mail finds a mail of this run by its content. Token is one Guid passed to
 * every call that takes a token.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using JalneLia.DTO;
using JalneLia.Services;
using Xunit;
using static JalneLia.Enumerations.EnumerationUtils;
using static JalneLia.Tests.TestData;

namespace JalneLia.Tests
{
    /// <summary>
    /// J23 consent to move a doctor's patients, J24 second opinion, J25 access checks.
    /// Consents are made from Paul Durand's cases in institution 2 and go to Anne Martin.
    /// </summary>
    public class ConsentAccessJobsTests
    {
        /// <summary>
        /// A single Guid shared by every call here that takes a token.
        /// </summary>
        static readonly Guid Token = Guid.NewGuid();

        /// <summary>
        /// The case is stamped as updated by the source doctor. The caller picks the owning doctor
        /// and the institution, and the consent tests pick institution 2 to match AddConsent.
        /// </summary>
        static int Case(int patientId, int doctorId, int institutionId)
        {
            var model = new CaseModel { Title = "Ankle", PatientId = patientId, StatusId = 1, Doctor_Id = doctorId, Institution_Id = institutionId, UpdatedBy = PaulDurand, UpdatedDate = DateTime.UtcNow };
            Assert.Equal(ResponseCode.Success, new CaseServices().CreateCase(model, out int caseId));
            return caseId;
        }

        /// <summary>The one mail of this run that holds the text (the folder outlives the database).</summary>
        static string Mail(string text) => Directory.GetFiles(ConfigurationManager.AppSettings["StubMailFolder"])
            .Where(f => File.GetLastWriteTimeUtc(f) >= Started).Select(File.ReadAllText).Single(m => m.Contains(text));

        /// <summary>
        /// Set one second before the class is first used. Mail skips files last written before it,
        /// but Single still fails if two mails of this run contain the text.
        /// </summary>
        static readonly DateTime Started = DateTime.UtcNow.AddSeconds(-1);

        /// <summary>A patient with two cases of Paul in institution 2, and the open consent made for them.</summary>
        static (int PatientId, int[] Cases, ConsentModel Consent) OpenConsent()
        {
            var patient = Patient();
            int paul = Doctor(PaulDurand);
            Doctor(AnneMartin);
            int[] cases = { Case(patient.Id, paul, 2), Case(patient.Id, paul, 2) };
            // AddConsent returns the ids of the consents it made for the source doctor's patients
            // in institution 2.
            Assert.Equal(ResponseCode.Success, new ConsentServices().AddConsent(PaulDurand, AnneMartin, 2, PaulDurand, out List<int> ids));
            Assert.Equal(ResponseCode.Success, new ConsentServices().GetConsentByPateintIdStatusId(patient.Id, 0, Token, out var consents));
            // Assert.Single requires exactly one consent for this patient, and its id must be one
            // of those AddConsent returned.
            Assert.Contains(Assert.Single(consents).Id, ids);
            return (patient.Id, cases, consents[0]);
        }

        [Fact]
        public void J23_ConsentIsMailedAndItsApprovalMovesThePatientsCases()
        {
            var (patientId, cases, consent) = OpenConsent();
            Assert.Equal(("Paul Durand", "Anne Martin", "North Sports Medicine Centre", "Open"), (consent.SourceDoctorName, consent.DestinationDoctorName, consent.InstitutionName, consent.StatusName));
            var services = new ConsentServices();
            Assert.Equal(ResponseCode.Success, services.SendConsentMail("Paul Durand", "Anne Martin", "North Sports Medicine Centre", new List<int> { consent.Id }));
            // The link path ends with a quote, so a mail for consent 41 does not match when the
            // consent id is 4.
            Assert.Contains("To: patient@example.org", Mail("/patientconsent/" + consent.Id + "\""));

            Assert.Equal(ResponseCode.Success, services.ApproveConsent(consent.Id, AnneMartin));
            var unitOfWork = new UnitOfWork.UnitOfWork();
            // Approval moves every case of the consent to the destination doctor.
            Assert.All(cases, c => Assert.Equal(Doctor(AnneMartin), unitOfWork.CaseRepository.FindBy(e => e.CAS_Id == c).Single().DOC_Id));
            // Links are sorted before comparing, because the cases array is in creation order and
            // the repository order is not asserted.
            Assert.Equal(cases, unitOfWork.ConsentCaseRepository.FindBy(e => e.COS_ID == consent.Id).Select(e => e.CAS_ID).OrderBy(e => e));
            Assert.Equal(ResponseCode.Success, services.GetConsentDetailsByConsentId(consent.Id, Token, out var approved));
            // Approval sets StatusId 2 and MovementStatus true on the consent.
            Assert.Equal((2, "Approved", true), (approved.StatusId, approved.StatusName, approved.MovementStatus));
        }

        [Fact]
        public void ConsentIsApprovedOrRejectedOnlyWhileOpen()
        {
            var services = new ConsentServices();
            var rejected = OpenConsent();
            Assert.Equal(ResponseCode.Success, services.RejectConsent(rejected.Consent.Id, "Stays with Dr Durand", AnneMartin));
            // After rejection the consent is no longer open, so a later approve or reject reports
            // DataNotFound.
            Assert.Equal(ResponseCode.DataNotFound, services.ApproveConsent(rejected.Consent.Id, AnneMartin));
            Assert.Equal(ResponseCode.DataNotFound, services.RejectConsent(rejected.Consent.Id, "again", AnneMartin));
            Assert.Equal(ResponseCode.Success, services.GetConsentDetailsByConsentId(rejected.Consent.Id, Token, out var detail));
            // The reason is kept, and MovementStatus stays false.
            Assert.Equal((3, "Stays with Dr Durand", false), (detail.StatusId, detail.RejectedReason, detail.MovementStatus));
            var unitOfWork = new UnitOfWork.UnitOfWork();
            // A rejected consent moves nothing: both cases keep the source doctor.
            Assert.All(rejected.Cases, c => Assert.Equal(Doctor(PaulDurand), unitOfWork.CaseRepository.FindBy(e => e.CAS_Id == c).Single().DOC_Id));

            var approved = OpenConsent();
            Assert.Equal(ResponseCode.Success, services.ApproveConsent(approved.Consent.Id, AnneMartin));
            Assert.Equal(ResponseCode.DataNotFound, services.RejectConsent(approved.Consent.Id, "late", AnneMartin));
            Assert.Equal(ResponseCode.DataNotFound, services.ApproveConsent(approved.Consent.Id, AnneMartin));
        }

        [Fact]
        public void ConsentEditsShowInTheFiltersUntilDeleted()
        {
            var (patientId, _, consent) = OpenConsent();
            var services = new ConsentServices();
            Assert.Equal(ResponseCode.Success, services.AddDescription(consent.Id, "Dr Durand retires", PaulDurand));
            Assert.Equal(ResponseCode.Success, services.UpdateConsentDocument(consent.Id, PaulDurand, @"C:\consents\Consent_01_20190312143005123.pdf"));
            // Fields set to 0 are left out of the filter. This search matches on patient,
            // destination doctor and status 1, and still finds the consent with SourceDoctorId 0.
            Assert.Equal(ResponseCode.Success, services.FilterConsent(new ConsentModel { PatientId = patientId, SourceDoctorId = 0, DestinationDoctorId = Doctor(AnneMartin), InstitutionId = 0, StatusId = 1 }, Token, out var found));
            // FileName is derived from the stored path rather than copied: the folder is dropped
            // and the last part of the name is rewritten.
            Assert.Equal(("Dr Durand retires", "Consent_01_12Mar2019.pdf"), (Assert.Single(found).Description, found[0].FileName));
            Assert.Equal(ResponseCode.Success, services.FilterConsent(new ConsentModel { PatientId = patientId, SourceDoctorId = 0, DestinationDoctorId = 0, InstitutionId = 0, StatusId = 2 }, Token, out found));
            Assert.Empty(found);
            // This overload takes a predicate over the entity columns instead of a model.
            Assert.Equal(ResponseCode.Success, services.FilterConsent(c => c.PAT_ID == patientId && c.SOURCE_DOC_ID == consent.SourceDoctorId, Token, out found));
            Assert.Equal(consent.Id, Assert.Single(found).Id);

            Assert.Equal(ResponseCode.Success, services.DeleteConsent(consent.Id));
            // After deletion, the details call still returns Success but with a null model. Edits
            // report DataNotFound.
            Assert.Equal(ResponseCode.Success, services.GetConsentDetailsByConsentId(consent.Id, Token, out var gone));
            Assert.Null(gone);
            Assert.Equal(ResponseCode.DataNotFound, services.AddDescription(consent.Id, "x", PaulDurand));
            Assert.Equal(ResponseCode.DataNotFound, services.UpdateConsentDocument(consent.Id, PaulDurand, "x"));
        }

        [Fact]
        public void AddConsentNeedsBothDoctorsAndCasesOfTheSource()
        {
            Doctor(AnneMartin);
            var services = new ConsentServices();
            // An unknown destination doctor, an unknown source doctor, or an institution where the
            // source has no cases each give DataNotFound. The ids list is left empty, not null.
            Assert.Equal(ResponseCode.DataNotFound, services.AddConsent(AnneMartin, Guid.NewGuid(), 1, AnneMartin, out var ids));
            Assert.Equal(ResponseCode.DataNotFound, services.AddConsent(Guid.NewGuid(), AnneMartin, 1, AnneMartin, out ids));
            Assert.Equal(ResponseCode.DataNotFound, services.AddConsent(AnneMartin, PaulDurand, 99, AnneMartin, out ids));
            Assert.Empty(ids);
        }

        [Fact]
        public void J24_SecondOpinionMailsTheReportLinkThatOnlyItsDoctorOpens()
        {
            var patient = Patient();
            int caseId = Case(patient.Id, Doctor(PaulDurand), 1);
            // The notes contain angle brackets so the test can check they arrive escaped in the
            // mail.
            var model = new SecondOpinionModel { CaseId = caseId, DoctorId = Doctor(AnneMartin), DoctorEmail = "anne.martin@example.org", Notes = "Pain <since> May", UpdatedBy = patient.UserId };
            var services = new SecondOpinionServices();
            Assert.Equal(ResponseCode.Success, services.CreateSecondOpinion(model, out int id));
            var row = new UnitOfWork.UnitOfWork().SecondOpinionRepository.GetBySecondOpinionId(id);
            Assert.Equal((int)SecondOpinionStatus.New, row.SOP_Status);
            // The mail is found by the report link built from the row's report code.
            string mail = Mail("/view_report/" + row.SOP_ReportCode);
            Assert.Contains("To: anne.martin@example.org", mail);
            Assert.Contains("Pain &lt;since&gt; May", mail);

            // Only the doctor named on the second opinion opens the report, and gets its case id
            // back.
            Assert.Equal(ResponseCode.Success, services.ValidateReportCode(row.SOP_ReportCode, AnneMartin, out int opened));
            Assert.Equal(caseId, opened);
            Assert.Equal(ResponseCode.DataNotFound, services.ValidateReportCode(row.SOP_ReportCode, PaulDurand, out opened));
            Assert.Equal(ResponseCode.DataNotFound, services.ValidateReportCode(row.SOP_ReportCode, patient.UserId, out opened));
            Assert.Equal(ResponseCode.DataNotFound, services.ValidateReportCode(Guid.NewGuid(), AnneMartin, out opened));
            // Every refusal leaves the case id at 0.
            Assert.Equal(0, opened);
        }

        [Fact]
        public void J25_AccessChecksGrantTheOwnerAndRefuseAStranger()
        {
            var owner = Patient();
            var stranger = Patient();
            int paul = Doctor(PaulDurand), anne = Doctor(AnneMartin);
            int caseId = Case(owner.Id, paul, 1);
            var unitOfWork = new UnitOfWork.UnitOfWork();
            // The consent is inserted straight through the repository, not through AddConsent.
            var consent = unitOfWork.ConsentRepository.Add(new COS_Consent { PAT_ID = owner.Id, SOURCE_DOC_ID = paul, DES_DOC_ID = anne, CST_ID = 1, INS_ID = 1 });
            unitOfWork.Commit();
            var check = new ValidationServices();
            // Verdict asserts Success, then returns the verdict. Arguments are evaluated left to
            // right, so ok is read after the call has set it.
            bool Verdict(ResponseCode code, bool verdict) { Assert.Equal(ResponseCode.Success, code); return verdict; }

            Assert.True(Verdict(check.ValidateCaseListForPatient(owner.Id, owner.UserId, out bool ok), ok));
            Assert.True(Verdict(check.ValidateCaseListForPatient(owner.Id, PaulDurand, out ok), ok));
            Assert.False(Verdict(check.ValidateCaseListForPatient(owner.Id, stranger.UserId, out ok), ok));
            // The destination doctor of a consent that has not been approved may not list the
            // patient's cases.
            Assert.False(Verdict(check.ValidateCaseListForPatient(owner.Id, AnneMartin, out ok), ok));

            Assert.True(Verdict(check.ValidateCaseDetail(caseId, owner.UserId, 0, out ok), ok));
            Assert.True(Verdict(check.ValidateCaseDetail(caseId, PaulDurand, 0, out ok), ok));
            Assert.True(Verdict(check.ValidateCaseDetail(caseId, PaulDurand, owner.Id, out ok), ok));
            // A non-zero patient id must match the case's patient. A zero skips that match, as the
            // two lines above show.
            Assert.False(Verdict(check.ValidateCaseDetail(caseId, PaulDurand, stranger.Id, out ok), ok));
            Assert.False(Verdict(check.ValidateCaseDetail(caseId, stranger.UserId, owner.Id, out ok), ok));
            Assert.False(Verdict(check.ValidateCaseDetail(caseId, AnneMartin, 0, out ok), ok));

            // A consent is open to its patient, its destination doctor, and to a back office user of its institution.
            Assert.True(Verdict(check.ValidateConsentDetailForPatient(consent.COS_ID, owner.UserId, 2, Token, out ok), ok));
            Assert.True(Verdict(check.ValidateConsentDetailForPatient(consent.COS_ID, AnneMartin, 2, Token, out ok), ok));
            // The third argument changes the verdict for a user tied to nothing: 1 grants access,
            // 2 refuses it. The source doctor is refused even with 1.
            Assert.True(Verdict(check.ValidateConsentDetailForPatient(consent.COS_ID, Guid.NewGuid(), 1, Token, out ok), ok));
            Assert.False(Verdict(check.ValidateConsentDetailForPatient(consent.COS_ID, Guid.NewGuid(), 2, Token, out ok), ok));
            Assert.False(Verdict(check.ValidateConsentDetailForPatient(consent.COS_ID, PaulDurand, 1, Token, out ok), ok));
            Assert.False(Verdict(check.ValidateConsentDetailForPatient(consent.COS_ID, stranger.UserId, 1, Token, out ok), ok));

            Assert.True(Verdict(check.ValidateDiagnose(caseId, PaulDurand, owner.Id, out ok), ok));
            // Only the case's doctor may diagnose; neither the patient nor the consent's
            // destination doctor may.
            Assert.False(Verdict(check.ValidateDiagnose(caseId, owner.UserId, owner.Id, out ok), ok));
            Assert.False(Verdict(check.ValidateDiagnose(caseId, AnneMartin, owner.Id, out ok), ok));
        }
    }
}
