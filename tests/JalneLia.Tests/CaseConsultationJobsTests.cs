/*
 * Drives the case, consultation, catalogue, diagnosis, therapy and report services, and checks
 * response codes, returned models and, in places, repository rows. The helpers NewCase,
 * Consultation, Sign and Close each build one request and assert Success, so broken setup fails
 * inside the helper and not at a later assertion. All calls share the static Token and User, and
 * each test starts from a new patient and case made by NewCase or TestData.Patient, which keeps
 * per-patient lookups limited to that test's rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalneLia.DTO;
using JalneLia.Services;
using Xunit;
using static JalneLia.Enumerations.EnumerationUtils;

namespace JalneLia.Tests
{
    /// <summary>
    /// Cases, consultations, the expert catalogue, diagnosis, therapy and the case report (J12-J17),
    /// against SQLite and the stand-ins (expert data in stubs/expert.json).
    /// </summary>
    public class CaseConsultationJobsTests
    {
        /// <summary>
        /// Created once when the class is first used and passed unchanged to every call that takes
        /// a token.
        /// </summary>
        private static readonly Guid Token = Guid.NewGuid();
        private static readonly Guid User = TestData.AnneMartin;

        /// <summary>
        /// Creates a new patient on each call, so a search by patient id finds only this test's
        /// cases. The case is opened with status 1, the first doctor and institution 1.
        /// </summary>
        private static (int CaseId, int PatientId) NewCase()
        {
            var patient = TestData.Patient();
            var model = new CaseModel { Title = "Ankle", PatientId = patient.Id, StatusId = 1, Doctor_Id = TestData.Doctor(TestData.AnneMartin), Institution_Id = 1, UpdatedBy = User, UpdatedDate = DateTime.UtcNow };
            Assert.Equal(ResponseCode.Success, new CaseServices().CreateCase(model, out int caseId));
            return (caseId, patient.Id);
        }

        private static int Consultation(int caseId, DateTime date)
        {
            // UpdatedDate is set equal to Date, so a later comparison of the last consultation
            // date against UpdatedDate holds.
            var model = new ConsultationModel { CaseId = caseId, Date = date, UpdatedDate = date, UpdatedBy = User, Description = "visit" };
            Assert.Equal(ResponseCode.Success, new ConsultationServices().CreateConsultation(model, Token, out int id));
            return id;
        }

        /// <summary>
        /// semId goes into SignId and sigId into AttributeId, matching the pairs the tests write as
        /// (sign, attribute). The returned id is 0 when a pair from another version has no mapping,
        /// and the call still asserts Success.
        /// </summary>
        private static int Sign(int conId, int semId, int sigId, double value, int lastVersion = 0)
        {
            var model = new ConsultationAttributeModel { ConsultationId = conId, SignId = semId, AttributeId = sigId, Value = value, ThemeExpertId = 1, UpdatedBy = User, UpdatedDate = DateTime.UtcNow };
            Assert.Equal(ResponseCode.Success, new ConsultationAttributeServices().CreateConsultationAttributes(lastVersion, Token, User, model, out int id));
            return id;
        }

        /// <summary>
        /// Sends one accepted therapy entry for entity 1 with the given treatment ids. The tests
        /// then read the case as closed, with status 3.
        /// </summary>
        private static void Close(int caseId, params int[] methods)
        {
            var therapy = new CaseTherapeuticEntityModel { CaseId = caseId, TherapeuticEntityId = 1, Accepted = true, Date = DateTime.UtcNow, UpdatedBy = User, SelectedTreatments = methods.ToList() };
            Assert.Equal(ResponseCode.Success, new CaseTherapeuticEntityService().CreateTherapeuticEntityFromList(new List<CaseTherapeuticEntityModel> { therapy }));
        }

        [Fact]
        public void CasesAreCreatedEditedAndFoundWithTheirNames()
        {
            var (caseId, patientId) = NewCase();
            // Consultations are added out of date order, so the later check shows the last
            // consultation date is the greatest date, not the last one inserted.
            Consultation(caseId, new DateTime(2021, 5, 3));
            Consultation(caseId, new DateTime(2021, 4, 1));
            var services = new CaseServices();
            Assert.Equal(ResponseCode.Success, services.UpdateDescription(caseId, new CaseModel { Description = "Sprain", UpdatedBy = User }));
            // An unknown case id gives DataNotFound rather than an exception.
            Assert.Equal(ResponseCode.DataNotFound, services.UpdateDescription(-1, new CaseModel()));
            services.CreateCase(new CaseModel { Title = "Empty", PatientId = patientId, StatusId = 1, Doctor_Id = TestData.Doctor(User), Institution_Id = 1 }, out int emptyId);

            // Filters left null are not set, as SearchModel says.
            Assert.Equal(ResponseCode.Success, services.FindCase(Token, new SearchModel { PatientId = patientId }, out var found));
            // The patient has two cases, but only the one with consultations is found.
            var c = Assert.Single(found);
            Assert.Equal((caseId, "Sprain", 2, new DateTime(2021, 5, 3)), (c.Id, c.Description, c.NumConsultations, c.LastConsultationDate));
            Assert.Equal(("Anne Martin", "Foot and Ankle Clinic"), (c.DoctorName, c.InstitutionName));
            // Only the start of the patient name is checked; the rest depends on the generated
            // patient.
            Assert.StartsWith("Marie Test", c.PatientName);
            Assert.Equal(2, c.ConsultationMappingList.Count);
            // The matched case that has no consultation yet is left out of the list, not deleted.
            new CaseServices().GetCaseByPatientId(patientId, out var cases);
            // The patient lookup returns both cases in creation order, which shows the case
            // without consultations still exists.
            Assert.Equal(new[] { caseId, emptyId }, cases.Select(e => e.CAS_Id));
        }

        [Fact]
        public void ConsultationsCarryThePreviousSignsForward()
        {
            var (caseId, patientId) = NewCase();
            var services = new ConsultationServices();
            int first = Consultation(caseId, new DateTime(2021, 1, 10));
            Sign(first, 11, 100, 6);
            // Creating a consultation also creates one mapping row that points back to it.
            Assert.Equal(ResponseCode.Success, new ConsultationMappingService().GetAllByConsultationId(first, out var mappings));
            Assert.Equal(first, Assert.Single(mappings).ConsultationId);

            // The new consultation is created for expert version 1 and takes over the signs of the
            // previous one.
            Assert.Equal(ResponseCode.Success, services.AddConsultation(caseId, 1, User));
            services.GetLastConsultationByCaseId(caseId, out var last);
            Assert.NotEqual(first, last.Id);
            Assert.Equal(ResponseCode.Success, new ConsultationAttributeServices().GetConsultationAttributeByConsultationTheme(last.Id, 1, 1, Token, User, out var copied));
            // The copied entry keeps the sign, the attribute and the value 6 of the first
            // consultation.
            Assert.Equal((11, 100, 6.0), (copied[0].SignId, copied[0].AttributeId, copied[0].Value.Value));
            Assert.Equal(ResponseCode.Success, services.GetLastConsultationDate(patientId, out var date));
            Assert.Equal(last.UpdatedDate, date);
            Assert.Equal(ResponseCode.Success, services.GetConsultationDetails(first, out var details));
            // A consultation created through the helper reports its case and expert version 1.
            Assert.Equal((caseId, 1), (details.CaseId.Value, details.ExpertVersion));
            Assert.Equal(ResponseCode.DataNotFound, services.GetConsultationDetails(-1, out _));
        }

        [Fact]
        public void FirstConsultationOfACaseCanBeAdded()
        {
            var (caseId, _) = NewCase();
            // Adding works even when the case has no earlier consultation to copy signs from.
            Assert.Equal(ResponseCode.Success, new ConsultationServices().AddConsultation(caseId, 1, User));
            new ConsultationServices().GetLastConsultationByCaseId(caseId, out var last);
            Assert.Equal((caseId, 1), (last.CaseId.Value, last.ExpertVersion));
        }

        [Fact]
        public void ConsultationSignsAreRecordedFromTheCatalogue()
        {
            var (caseId, _) = NewCase();
            int conId = Consultation(caseId, DateTime.UtcNow);
            // The version is passed here as the string "1", while other calls take it as a number.
            Assert.Equal(ResponseCode.Success, new ThemeExpertServices().GetThemeExpertByThemeIdVersion(1, "1", Token, User, out var theme));
            Assert.Equal("Ankle", theme.Name);
            Assert.Equal(ResponseCode.Success, new ThemeService().GetPictureByThemeId(1, Token, out var picture));
            Assert.Equal("ankle.svg", picture.FileName);
            Assert.Equal(ResponseCode.Success, new ThemeSemioticMappingService().GetThemeSemioticMappingListByThemeId(1, "1", Token, User, out var semiotics));
            Assert.Equal(new int?[] { 11, 13 }, semiotics.Select(s => s.SemId));
            // Version -1 is passed to the sign lookup and to the reads below; it returns the
            // attributes 100 and 101 in that order.
            Assert.Equal(ResponseCode.Success, new SignServices().GetConsultationAttributeBySemioticIdVersion(11, -1, Token, User, out var signs));
            Assert.Equal(new[] { 100, 101 }, signs.Select(s => s.AttributeId));
            Assert.Equal(("Ankle pain", "Pain", 3), (signs[1].SignName, signs[1].SignParentsLabel, signs[1].Values.Count));
            Assert.Equal(ResponseCode.Success, new SignServices().GetSignValueParameters("102", Token, User, out var parameters));
            // The numeric values come back in the order 2, 1, 0.
            Assert.Equal(new double?[] { 2, 1, 0 }, parameters.Select(p => p.NumericalValue));

            Sign(conId, 11, 101, 1001);
            Sign(conId, 13, 102, 1013);
            // Only the entries of sign 13 are removed; the deleted flag of this call is not
            // checked.
            Assert.Equal(ResponseCode.Success, new ConsultationAttributeServices().DeleteConsultationAttributeBySemioticId(conId, 13, out bool deleted));
            Assert.Equal(ResponseCode.Success, new ConsultationAttributeServices().GetConsultationAttributeByConsultationTheme(conId, 1, -1, Token, User, out var recorded));
            // Only the sign 11 entry remains, and its first value carries a local name.
            Assert.Equal(("Ankle pain", "Lateral"), (Assert.Single(recorded).SignName, recorded[0].Values[0].LocalName));
            Assert.Equal(ResponseCode.Success, new ConsultationAttributeServices().DeleteConsultationAttributeByThemeId(conId, 1, out deleted));
            Assert.True(deleted);
            // Once every entry of the theme is deleted, the read answers DataNotFound rather than
            // Success with an empty list.
            Assert.Equal(ResponseCode.DataNotFound, new ConsultationAttributeServices().GetConsultationAttributeByConsultationTheme(conId, 1, -1, Token, User, out _));
        }

        [Fact]
        public void SignsOfAnOlderVersionAreRemappedAndOrphansDropped()
        {
            var (caseId, _) = NewCase();
            int conId = Consultation(caseId, DateTime.UtcNow);
            // Recorded against another version (9): (4, 53) is the origin of mapping 206 (14, 103);
            // (4, 99) has no successor.
            Assert.NotEqual(0, Sign(conId, 4, 53, 180, lastVersion: 9));
            // A pair with no successor is not stored, yet the call still reports Success with id
            // 0.
            Assert.Equal(0, Sign(conId, 4, 99, 1, lastVersion: 9));
            // A stored pair the catalogue does not map is left out when read.
            Sign(conId, 11, 105, 1);
            new ConsultationAttributeServices().GetConsultationAttributeByConsultationTheme(conId, 1, 1, Token, User, out var read);
            // Only the remapped pair is read back, under its new sign and attribute and with the
            // catalogue's sign name.
            Assert.Equal((14, 103, "Body measurements"), (Assert.Single(read).SignId, read[0].AttributeId, read[0].SignName));
            Assert.Equal(ResponseCode.InternalServerError, new SignServices().GetSignValueParameters("999", Token, User, out var none));
            // An unknown value id returns InternalServerError and leaves the list null, not empty.
            Assert.Null(none);
        }

        [Fact]
        public void DiagnosisComesFromTheConsultationsClinicalSigns()
        {
            var (caseId, patientId) = NewCase();
            int conId = Consultation(caseId, DateTime.UtcNow);
            var signs = new ClinicalSignsModel { CaseId = caseId, PatientId = patientId, VersionId = 1, CreatedBy = User };
            signs.ClinicalSignDetailsList.Add(new ClinicalSignDetailsModel { SignUniqueId = "SIG_UNIQUEID_PAIN_LOCATION", SignValueUniqueId = "SVA_UNIQUEID_LOCATION_LATERAL" });
            // One detail names a value by its unique id, and the other gives a numeric value as a
            // string.
            signs.ClinicalSignDetailsList.Add(new ClinicalSignDetailsModel { SignUniqueId = "SIG_UNIQUEID_PAIN_INTENSITY", Value = "6" });
            new ClinicalSignsServices().CreateClinicalSigns(signs, out long clsId);
            // The consultation's own mapping row is linked to the clinical signs.
            new ConsultationMappingService().GetAllByConsultationId(conId, out var mappings);
            // The consultation's only mapping row is linked to the new clinical signs id, which
            // lets the diagnosis reach the signs through the consultation.
            Assert.Equal(ResponseCode.Success, new ConsultationMappingService().UpdateConsultationMapping(new ConsultationMappingModel { ConsultationId = conId, ClinicalSignId = clsId, UpdatedBy = User }, mappings[0].Id));

            Assert.Equal(ResponseCode.Success, new DiagnosticServices().DiagnoseCase(caseId, Token, User, conId, out var entities));
            // Entities 1 and 3 come back in that order, and the first one matches both recorded
            // signs.
            Assert.Equal(new[] { 1, 3 }, entities.Select(e => e.Entity.Id));
            Assert.Equal(2, entities[0].Matching.Count);
            // General health attributes are stored once per patient and release.
            new DiagnosticServices().DiagnoseCase(caseId, Token, User, conId, out _);
            // After two runs there are still three attribute rows for the patient, so repeating
            // the diagnosis does not duplicate them.
            Assert.Equal(3, new UnitOfWork.UnitOfWork().PatientGlobalHealthAttributeRepository.FindBy(a => a.PAT_Id == patientId).Count());
            // An unknown case gives Success with an empty list, unlike the report, which gives
            // DataNotFound.
            Assert.Equal(ResponseCode.Success, new DiagnosticServices().DiagnoseCase(-1, Token, User, conId, out var noCase));
            Assert.Empty(noCase);
        }

        [Fact]
        public void ClosingACaseKeepsTheTherapyAndAMedicalSnapshot()
        {
            NewCase(); // an open case first, so the snapshot's own id is not the closed case's id
            var (caseId, patientId) = NewCase();
            Consultation(caseId, DateTime.UtcNow);
            var unitOfWork = new UnitOfWork.UnitOfWork();
            // The medical details are written straight through the repository so that closing the
            // case has values to copy into its snapshot.
            unitOfWork.PatientMedicalDetailsRepository.Add(new PMD_PatientMedicalDetails { PAT_ID = patientId, PMD_Height = 172, PMD_Weight = 64, PMD_Smoking = "No" });
            unitOfWork.Commit();

            Close(caseId, 1, 2);
            new CaseServices().FindCase(Token, new SearchModel { PatientId = patientId }, out var found);
            var closed = Assert.Single(found);
            // Closing sets status 3 and stores a snapshot that carries the case id and the height,
            // weight and smoking values written above.
            Assert.Equal((3, caseId, 172.0, 64.0, "No"), (closed.StatusId.Value, closed.MedicalDetails.CaseId, closed.MedicalDetails.Height, closed.MedicalDetails.Weight, closed.MedicalDetails.Smoking));
            // The case has exactly one therapy row, from the single entry that Close sends.
            var cet = Assert.Single(unitOfWork.CaseTherapeuticEntityRepository.FindBy(e => e.CAS_Id == caseId).ToList());
            // The treatment ids are sorted before comparing, so the repository's order does not
            // matter.
            Assert.Equal(new[] { 1, 2 }, unitOfWork.ChosenTreatmentMethodRepository.GetByEntityId(cet.CET_Id).Select(m => m.THT_Id).OrderBy(i => i));
            // An empty list must throw an ArgumentException or one of its subclasses.
            Assert.ThrowsAny<ArgumentException>(() => new CaseTherapeuticEntityService().CreateTherapeuticEntityFromList(new List<CaseTherapeuticEntityModel>()));
        }

        [Fact]
        public void ReportOfAClosedCaseShowsTherapySignsAndTheLatestConsultation()
        {
            var (caseId, _) = NewCase();
            int later = Consultation(caseId, new DateTime(2021, 6, 2));
            // Recorded afterwards for an earlier visit.
            Consultation(caseId, new DateTime(2021, 2, 1));
            Sign(later, 11, 101, 1001);
            Close(caseId, 2);

            Assert.Equal(ResponseCode.Success, new ReportServices().GetReportByCaseId(caseId, Token, User, out var report));
            // The consultation count is 2, and the last date is the greatest date among the case's
            // consultations.
            Assert.Equal(("Anne Martin", "Foot and Ankle Clinic", "Closed", 2, new DateTime(2021, 6, 2)), (report.DoctorName, report.InstitutionName, report.Status, report.NumberofConsultation, report.LastConsultationDate));
            Assert.StartsWith("Marie ", report.PatientName);
            var diagnostic = Assert.Single(report.DiagnosticModel);
            Assert.True(diagnostic.Selected);
            // The selected therapy entry shows only method 2 as selected, matching the single id
            // passed to Close.
            Assert.Equal(new[] { 2 }, diagnostic.Methods.Where(m => m.Selected).Select(m => m.Id));
            var consultation = report.CaseDetails.ListConsultation.Single(c => c.Id == later);
            // The version is shown as text with its release state, and the one sign recorded on
            // this consultation appears there.
            Assert.Equal(("1.0 (Released)", "Ankle pain"), (consultation.ExpertVersionStr, Assert.Single(consultation.attributes).SignName));
            // ThemePictures is indexed by theme id 1, and its first picture is checked.
            Assert.Equal("ankle.svg", report.ThemePictures[1][0].FileName);
            Assert.Equal(ResponseCode.DataNotFound, new ReportServices().GetReportByCaseId(-1, Token, User, out _));
        }

        [Fact]
        public void CaseWithoutDoctorOrInstitutionIsFoundAndReported()
        {
            int patientId = TestData.Patient().Id;
            new CaseServices().CreateCase(new CaseModel { Title = "Heel", PatientId = patientId, StatusId = 1, UpdatedBy = User }, out int caseId);
            Consultation(caseId, new DateTime(2021, 3, 1));
            Assert.Equal(ResponseCode.Success, new CaseServices().FindCase(Token, new SearchModel { PatientId = patientId }, out var found));
            Assert.Equal(caseId, Assert.Single(found).Id);
            // The coalesce is null only if both names are null.
            Assert.Null(found[0].DoctorName ?? found[0].InstitutionName);
            Assert.Equal(ResponseCode.Success, new ReportServices().GetReportByCaseId(caseId, Token, User, out var report));
            // A case with status 1 is reported with the status name New, and the missing doctor
            // and institution names come back as null.
            Assert.Equal(("New", null, null), (report.Status, report.DoctorName, report.InstitutionName));
        }
    }
}
