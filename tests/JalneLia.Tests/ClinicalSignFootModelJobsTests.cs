/*
 * Runs the clinical signs, foot model and organ details services against the test database, the
 * way a host would call them. PatientCase makes a patient with an anamnesis and a case for each
 * test. Signs stores one clinical signs row with the given details, and Stored reads that row back
 * as ordered (sign, value) pairs. The foot model tests make one model per owner and type, then a
 * treatment model reached by its id. They then check the viewer address and the organ list, both
 * derived from the output stored on the row.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using JalneLia.DTO;
using JalneLia.Services;
using Xunit;
using static JalneLia.Enumerations.EnumerationUtils;

namespace JalneLia.Tests
{
    /// <summary>
    /// J21 (clinical signs of a case) and J22 (3D foot model through the Intuitim stand-in, organ
    /// details), against the SQLite database.
    /// </summary>
    public class ClinicalSignFootModelJobsTests
    {
        /// <summary>
        /// The user id stamped as creator and updater on every model here. PatientCase also turns
        /// it into a doctor row id through TestData.Doctor.
        /// </summary>
        private static readonly Guid Doctor = TestData.AnneMartin;

        /// <summary>A patient with an anamnesis and a case, as the host makes them.</summary>
        private static (long AnmId, int CaseId, int PatientId) PatientCase()
        {
            int patientId = TestData.Patient().Id;
            // CreateAnamnesis hands the new id back as a nullable long. The Success assert must
            // pass before the return line reads anmId.Value.
            Assert.Equal(ResponseCode.Success, new AnamnesisServices().CreateAnamnesis(new AnamnesisModel { PatientId = patientId, CreatedBy = Doctor, VersionId = 1 }, out long? anmId));
            // CaseModel takes the doctor's int row id, not the user Guid, so TestData.Doctor maps
            // one to the other.
            Assert.Equal(ResponseCode.Success, new CaseServices().CreateCase(new CaseModel { Title = "Ankle", PatientId = patientId, StatusId = 1, Doctor_Id = TestData.Doctor(Doctor) }, out int caseId));
            return (anmId.Value, caseId, patientId);
        }

        /// <summary>
        /// SignValueUniqueId is the sign with "-V" appended, so "PAIN" gives "PAIN-V". The default
        /// id 0 marks a new detail, while an existing detail id lets an edit target that stored
        /// row.
        /// </summary>
        private static ClinicalSignDetailsModel Detail(string sign, string value, long id = 0) =>
            new ClinicalSignDetailsModel { Id = id, SemUniqueId = "SEM1", SignUniqueId = sign, SignValueUniqueId = sign + "-V", Value = value, CreatedBy = Doctor, UpdatedBy = Doctor };

        /// <summary>
        /// With no details passed, the params array is empty and the row is stored with an empty
        /// list. The foot model tests use this when they only need a clinical signs id.
        /// </summary>
        private static long Signs(int caseId, int patientId, params ClinicalSignDetailsModel[] details)
        {
            Assert.Equal(ResponseCode.Success, new ClinicalSignsServices().CreateClinicalSigns(new ClinicalSignsModel { CaseId = caseId, PatientId = patientId, CreatedBy = Doctor, VersionId = 1, ClinicalSignDetailsList = details.ToList() }, out long clsId));
            return clsId;
        }

        /// <summary>
        /// Single() fails the test when the case has more than one clinical signs row, so this
        /// helper is only used for cases that hold exactly one.
        /// </summary>
        private static List<(string, string)> Stored(int caseId)
        {
            Assert.Equal(ResponseCode.Success, new ClinicalSignsServices().GetClinicalSign(caseId, out var signs));
            // Details come back in stored order, so callers compare them as ordered sequences.
            return signs.Single().ClinicalSignDetailsList.Select(d => (d.SignUniqueId, d.Value)).ToList();
        }

        [Fact]
        public void J21_ClinicalSignsOfACaseAreRecordedCheckedAndEdited()
        {
            var (_, caseId, patientId) = PatientCase();
            long clsId = Signs(caseId, patientId, Detail("SWELL", "2"), Detail("PAIN", "7"));
            Assert.Equal(ResponseCode.Success, new ClinicalSignsServices().CheckClinicalSign(caseId, out long found));
            Assert.Equal(clsId, found);
            new ClinicalSignsServices().GetClinicalSign(caseId, out var signs);
            // PatientId is compared as a long, so the int patient id is widened; otherwise the two
            // tuples would not have the same type for Assert.Equal.
            Assert.Equal((clsId, caseId, (long)patientId, Doctor), (signs[0].Id, signs[0].CaseId, signs[0].PatientId, signs[0].CreatedBy.Value));
            Assert.Equal(new[] { ("SWELL", "2"), ("PAIN", "7") }, Stored(caseId));

            // The pain value changes, the swelling is dropped and a new sign is added.
            var edit = new ClinicalSignsModel { UpdatedBy = Doctor, ClinicalSignDetailsList = { Detail("PAIN", "4", signs[0].ClinicalSignDetailsList[1].Id), Detail("HEAT", "1") } };
            // The edit model carries no case id; the case is passed separately and the edit
            // returns the id of the signs row it changed. The PAIN detail carries its stored id
            // and is updated. HEAT has id 0 and is added. SWELL is absent from the list and is
            // dropped.
            Assert.Equal(ResponseCode.Success, new ClinicalSignsServices().EditClinicalSigns(edit, caseId, out long edited));
            Assert.Equal(clsId, edited);
            // The order after the edit is the kept detail first, then the added one.
            Assert.Equal(new[] { ("PAIN", "4"), ("HEAT", "1") }, Stored(caseId));
        }

        [Fact]
        public void J22_FootModelsThroughIntuitimGiveTheOrgansNearTheDrawing()
        {
            var (anmId, caseId, patientId) = PatientCase();
            long clsId = Signs(caseId, patientId);
            // Both viewer addresses are checked against this configured base, followed by
            // "patient?case=" on the anamnesis side and "doctor?case=" on the clinical signs side.
            string viewer = ConfigurationManager.AppSettings["IntuitimClientUrl"];

            // Patient side: the anamnesis' foot model.
            var anamnesisModels = new AnamnesisFootModelService();
            // The anamnesis foot model is keyed by the anamnesis id and the type; the later calls
            // find it by the same pair.
            Assert.Equal(ResponseCode.Success, anamnesisModels.CreateFootModelIntuitim(new AnamnesisFootModel { AnmId = anmId, Type = "pain", CreatedBy = Doctor }, out long afmId));
            Assert.True(afmId > 0);
            Assert.Equal(ResponseCode.Success, anamnesisModels.CreateIntuitimURL(anmId, "pain", out string url));
            Assert.StartsWith(viewer + "patient?case=", url);
            Assert.Equal(ResponseCode.Success, anamnesisModels.ModifiedFootModelIntuitim(new AnamnesisFootModel { AnmId = anmId, Type = "pain", UpdatedBy = Doctor }));
            // The organ list is only read after ModifiedFootModelIntuitim has run. Before that,
            // GetOrganDetails reports DataNotFound, as the one-per-type tests show.
            Assert.Equal(ResponseCode.Success, anamnesisModels.GetOrganDetails(anmId, "pain", out OrganNames organs));
            Assert.Equal(new[] { "ATFL", "CFL" }, organs.Organs);

            // Doctor side: the clinical signs' foot model.
            var signModels = new ClinicalSignFootModelService();
            // The doctor side mirrors the patient side, keyed by the clinical signs id. Its
            // address method is named CreateIntuitimAddress rather than CreateIntuitimURL.
            Assert.Equal(ResponseCode.Success, signModels.CreateFootModelIntuitim(new ClinicalSignsFootModel { ClsId = clsId, Type = "pain", CreatedBy = Doctor }, out long cfmId));
            Assert.True(cfmId > 0);
            Assert.Equal(ResponseCode.Success, signModels.CreateIntuitimAddress(clsId, "pain", out url));
            Assert.StartsWith(viewer + "doctor?case=", url);
            Assert.Equal(ResponseCode.Success, signModels.ModifiedFootModelIntuitim(new ClinicalSignsFootModel { ClsId = clsId, Type = "pain", UpdatedBy = Doctor }));
            Assert.Equal(ResponseCode.Success, signModels.GetOrganDetails(clsId, "pain", out organs));
            Assert.Equal(new[] { "ATFL", "CFL" }, organs.Organs);

            // The organs both sides chose are kept against the anamnesis and the clinical signs.
            var chosen = new OrganDetailsModel
            {
                AnamnesisId = anmId, ClinicalSignId = clsId,
                DoctorOrganDetails = new List<Orga> { new Orga { ThesaurusId = 11, ByWhom = "doctor", Type = "ATFL", CreatedBy = Doctor }, new Orga { ThesaurusId = 12, ByWhom = "doctor", Type = "CFL", CreatedBy = Doctor } },
                PatientOrganDetails = new List<Orga> { new Orga { ThesaurusId = 11, ByWhom = "patient", Type = "ATFL" } }
            };
            // The chosen organs are saved against the pair of anamnesis id and clinical signs id.
            // They are read back with the same pair below.
            Assert.Equal(ResponseCode.Success, new OrganDetailsService().SaveOrganDetails(chosen));
            Assert.Equal(ResponseCode.Success, new OrganDetailsService().GetOrganDetails(anmId, clsId, out var saved));
            Assert.Equal(new[] { "ATFL", "CFL" }, saved.DoctorOrganDetails.Select(o => o.Type));
            // ThesaurusId is a long, so the expected array is written as 11L for the sequence
            // types to match.
            Assert.Equal(new[] { 11L }, saved.PatientOrganDetails.Select(o => o.ThesaurusId));
        }
    
        [Fact]
        public void ClinicalSignsOfACaseWithoutOrWithSeveralSignRows()
        {
            var (_, caseId, patientId) = PatientCase();
            var signs = new ClinicalSignsServices();
            // A case with no signs row gives DataNotFound from all three calls. Get leaves its
            // list null, and Check and Edit leave their ids at 0.
            Assert.Equal(ResponseCode.DataNotFound, signs.GetClinicalSign(caseId, out var none));
            Assert.Null(none);
            Assert.Equal(ResponseCode.DataNotFound, signs.CheckClinicalSign(caseId, out long id));
            Assert.Equal(ResponseCode.DataNotFound, signs.EditClinicalSigns(new ClinicalSignsModel(), caseId, out long edited));
            Assert.Equal((0L, 0L), (id, edited));

            // Every sign row is listed with its own details; Check and Edit take the first.
            long first = Signs(caseId, patientId, Detail("PAIN", "7")), second = Signs(caseId, patientId, Detail("HEAT", "1"));
            signs.GetClinicalSign(caseId, out var all);
            // Rows are listed in creation order, each carrying only its own details.
            Assert.Equal(new[] { first, second }, all.Select(s => s.Id));
            Assert.Equal(new[] { "PAIN", "HEAT" }, all.Select(s => s.ClinicalSignDetailsList.Single().SignUniqueId));
            signs.CheckClinicalSign(caseId, out id);
            // A null detail list leaves the details alone. The edit still lands on the first row,
            // so both Check and Edit report the first id.
            new ClinicalSignsServices().EditClinicalSigns(new ClinicalSignsModel { UpdatedBy = Doctor, ClinicalSignDetailsList = null }, caseId, out edited);
            Assert.Equal((first, first), (id, edited));
        }

        [Fact]
        public void EditingClinicalSignsKeepsRemovesOrIgnoresDetails()
        {
            var (_, caseId, patientId) = PatientCase();
            // A second patient and case, whose detail id is then sent in an edit of the first
            // case.
            var (_, otherCase, otherPatient) = PatientCase();
            Signs(caseId, patientId, Detail("PAIN", "7"), Detail("HEAT", "1"));
            Signs(otherCase, otherPatient, Detail("SWELL", "3"));
            new ClinicalSignsServices().GetClinicalSign(otherCase, out var other);
            long foreign = other[0].ClinicalSignDetailsList[0].Id;

            // A null list leaves the details as they are, but stamps the update.
            Assert.Equal(ResponseCode.Success, new ClinicalSignsServices().EditClinicalSigns(new ClinicalSignsModel { UpdatedBy = Doctor, ClinicalSignDetailsList = null }, caseId, out _));
            new ClinicalSignsServices().GetClinicalSign(caseId, out var signs);
            // The null-list edit still writes UpdatedBy onto the signs row.
            Assert.Equal(Doctor, signs[0].UpdatedBy);
            Assert.Equal(new[] { ("PAIN", "7"), ("HEAT", "1") }, Stored(caseId));

            // A detail of another case's signs is neither changed nor copied; the rest goes.
            new ClinicalSignsServices().EditClinicalSigns(new ClinicalSignsModel { ClinicalSignDetailsList = { Detail("SWELL", "9", foreign) } }, caseId, out _);
            new ClinicalSignsServices().GetClinicalSign(caseId, out signs);
            // The list held only the foreign detail id, so PAIN and HEAT are removed. The foreign
            // detail is not moved or copied here, which leaves the list empty.
            Assert.Empty(signs[0].ClinicalSignDetailsList);
            // The other case still holds its original value, 3, not the 9 sent in the edit.
            Assert.Equal(new[] { ("SWELL", "3") }, Stored(otherCase));
        }

        [Fact]
        public void AnamnesisFootModelIsOnePerTypeWhileTreatmentsGoById()
        {
            var (anmId, _, _) = PatientCase();
            var models = new AnamnesisFootModelService();
            var pain = new AnamnesisFootModel { AnmId = anmId, Type = "pain", CreatedBy = Doctor };
            models.CreateFootModelIntuitim(pain, out long first);
            // A second model of the same anamnesis and type is refused, and the out id stays 0.
            Assert.Equal(ResponseCode.DataAlreadyExists, models.CreateFootModelIntuitim(pain, out long again));
            Assert.Equal(0, again);
            // isExistingUniqueId answers DataAlreadyExists when the pair is taken and Success when
            // it is free, so Success means "not yet used".
            Assert.Equal(ResponseCode.DataAlreadyExists, models.isExistingUniqueId(anmId, "pain"));
            Assert.Equal(ResponseCode.Success, models.isExistingUniqueId(anmId, "swelling"));
            // No output has been stored yet, since nothing was modified, so there are no organs to
            // report.
            Assert.Equal(ResponseCode.DataNotFound, models.GetOrganDetails(anmId, "pain", out _));

            // A treatment model of the same type is added anyway, and is then reached by its id.
            Assert.Equal(ResponseCode.Success, models.CreateTreatmentIntuitim(pain, out long treatment));
            // Treatment models are modified by their own id, not by anamnesis and type.
            Assert.Equal(ResponseCode.Success, models.ModifiedConservativeFootModelIntuitim(new AnamnesisFootModel { Id = treatment, UpdatedBy = Doctor }));
            var row = new UnitOfWork.UnitOfWork().AnamnesisFootModelRepository.FindBy(e => e.AFM_ID == treatment).Single();
            Assert.Contains("\"token\":\"" + row.AFM_IntuitimComputed + "\"", row.AFM_IntuitimOutput);
            Assert.Equal(ResponseCode.Success, models.CreateIntuitimURL(treatment, out string url));
            Assert.Contains("patient?case=" + row.AFM_IntuitimComputed + "&", url);

            Assert.Equal(ResponseCode.Success, models.DeleteFootModel(treatment));
            // The id overload uses the same inverted sense: Success once the treatment is deleted,
            // DataAlreadyExists for the first model that still exists.
            Assert.Equal(ResponseCode.Success, models.isExistingUniqueId(treatment));
            Assert.Equal(ResponseCode.DataAlreadyExists, models.isExistingUniqueId(first));
            Assert.Equal(ResponseCode.Success, models.DeleteAnamnesisFootModel(anmId, "pain"));
            // After the pair is deleted, the address and the modify calls by anamnesis and type
            // find nothing. The treatment was already deleted, so modifying it by id fails as
            // well.
            Assert.Equal(ResponseCode.DataNotFound, models.CreateIntuitimURL(anmId, "pain", out url));
            Assert.Equal(ResponseCode.DataNotFound, models.ModifiedFootModelIntuitim(pain));
            Assert.Equal(ResponseCode.DataNotFound, models.ModifiedConservativeFootModelIntuitim(new AnamnesisFootModel { Id = treatment }));
        }

        [Fact]
        public void ClinicalSignFootModelIsOnePerTypeWhileTreatmentsGoById()
        {
            var (_, caseId, patientId) = PatientCase();
            long clsId = Signs(caseId, patientId);
            var models = new ClinicalSignFootModelService();
            var pain = new ClinicalSignsFootModel { ClsId = clsId, Type = "pain", CreatedBy = Doctor };
            models.CreateFootModelIntuitim(pain, out long first);
            Assert.Equal(ResponseCode.DataAlreadyExists, models.CreateFootModelIntuitim(pain, out long again));
            Assert.Equal(0, again);
            // The clinical signs service spells it IsExistingUniqueId, with Success again meaning
            // the type is still free.
            Assert.Equal(ResponseCode.Success, models.IsExistingUniqueId(clsId, "swelling"));
            Assert.Equal(ResponseCode.DataNotFound, models.GetOrganDetails(clsId, "pain", out _));

            Assert.Equal(ResponseCode.Success, models.CreateTreatmentIntuitim(pain, out long treatment));
            Assert.Equal(ResponseCode.Success, models.ModifiedConservativeFootModelIntuitim(new ClinicalSignsFootModel { Id = treatment, UpdatedBy = Doctor }));
            var row = new UnitOfWork.UnitOfWork().ClinicalSignsFootModelRepository.FindBy(e => e.CFM_ID == treatment).Single();
            Assert.Contains("\"token\":\"" + row.CFM_IntuitimComputed + "\"", row.CFM_IntuitimOutput);
            Assert.Equal(ResponseCode.Success, models.CreateIntuitimAddress(treatment, out string url));
            Assert.Contains("doctor?case=" + row.CFM_IntuitimComputed + "&", url);

            Assert.Equal(ResponseCode.Success, models.DeleteFootModel(treatment));
            // Once the treatment is deleted, its id no longer yields an address. The first model
            // stays reachable by its own id until the pair delete below.
            Assert.Equal(ResponseCode.DataNotFound, models.CreateIntuitimAddress(treatment, out url));
            Assert.Equal(ResponseCode.Success, models.CreateIntuitimAddress(first, out url));
            Assert.Equal(ResponseCode.Success, models.DeleteClinicalSignFootModel(clsId, "pain"));
            Assert.Equal(ResponseCode.DataNotFound, models.CreateIntuitimAddress(clsId, "pain", out url));
            Assert.Equal(ResponseCode.DataNotFound, models.ModifiedFootModelIntuitim(pain));
        }

        [Fact]
        public void OrganDetailsBelongToOneAnamnesisAndClinicalSignsPair()
        {
            var (anmId, caseId, patientId) = PatientCase();
            // Two signs rows on the same case, so organs saved against one can be shown not to
            // appear under the other.
            long clsId = Signs(caseId, patientId), later = Signs(caseId, patientId);
            Assert.Equal(ResponseCode.DataNotFound, new OrganDetailsService().GetOrganDetails(anmId, clsId, out var none));
            // Even with DataNotFound, the out model is not null and its doctor list is empty.
            Assert.Empty(none.DoctorOrganDetails);
            new OrganDetailsService().SaveOrganDetails(new OrganDetailsModel { AnamnesisId = anmId, ClinicalSignId = later, DoctorOrganDetails = new List<Orga>(), PatientOrganDetails = new List<Orga> { new Orga { ThesaurusId = 5, ByWhom = "patient", Type = "MORTON" } } });
            // Organs saved for the later signs row do not show under the earlier one with the same
            // anamnesis.
            Assert.Equal(ResponseCode.DataNotFound, new OrganDetailsService().GetOrganDetails(anmId, clsId, out _));
            Assert.Equal(ResponseCode.Success, new OrganDetailsService().GetOrganDetails(anmId, later, out var saved));
            Assert.Equal((0, "MORTON"), (saved.DoctorOrganDetails.Count, saved.PatientOrganDetails.Single().Type));
        }

        [Fact]
        public void DetailAddedByAnEditHasItsCreation()
        {
            var (_, caseId, patientId) = PatientCase();
            Signs(caseId, patientId, Detail("PAIN", "7"));
            // The added detail has id 0 and carries CreatedBy from Detail. The assertion below
            // expects CreatedBy kept and CreatedOn filled in by the edit.
            new ClinicalSignsServices().EditClinicalSigns(new ClinicalSignsModel { UpdatedBy = Doctor, ClinicalSignDetailsList = { Detail("HEAT", "1") } }, caseId, out _);
            new ClinicalSignsServices().GetClinicalSign(caseId, out var signs);
            var added = signs[0].ClinicalSignDetailsList.Single();
            Assert.Equal(("HEAT", Doctor, true), (added.SignUniqueId, added.CreatedBy, added.CreatedOn != null));
        }

        [Fact]
        public void OrganListKeepsACodeContainedInAnother()
        {
            // The output lists DELTOID_DEEP, then DELTOID, then DELTOID_DEEP again. The expected
            // result keeps the first two in first-seen order, drops the repeat, and keeps DELTOID
            // even though DELTOID_DEEP contains it.
            const string output = "{\"business\":[{\"result\":{\"Proximity\":[{\"code\":\"DELTOID_DEEP\"},{\"code\":\"DELTOID\"},{\"code\":\"DELTOID_DEEP\"}]}}]}";
            var (anmId, caseId, patientId) = PatientCase();
            long clsId = Signs(caseId, patientId);
            new AnamnesisFootModelService().CreateFootModelIntuitim(new AnamnesisFootModel { AnmId = anmId, Type = "pain", CreatedBy = Doctor }, out long afmId);
            new ClinicalSignFootModelService().CreateFootModelIntuitim(new ClinicalSignsFootModel { ClsId = clsId, Type = "pain", CreatedBy = Doctor }, out long cfmId);
            using (var uow = new UnitOfWork.UnitOfWork())
            {
                // The stored outputs are overwritten straight through the repository and
                // committed, so both GetOrganDetails calls parse this fixed text.
                uow.AnamnesisFootModelRepository.FindBy(e => e.AFM_ID == afmId).Single().AFM_IntuitimOutput = output;
                uow.ClinicalSignsFootModelRepository.FindBy(e => e.CFM_ID == cfmId).Single().CFM_IntuitimOutput = output;
                uow.Commit();
            }
            Assert.Equal(ResponseCode.Success, new AnamnesisFootModelService().GetOrganDetails(anmId, "pain", out OrganNames patientOrgans));
            Assert.Equal(ResponseCode.Success, new ClinicalSignFootModelService().GetOrganDetails(clsId, "pain", out OrganNames organs));
            Assert.Equal(new[] { "DELTOID_DEEP", "DELTOID" }, patientOrgans.Organs);
            Assert.Equal(new[] { "DELTOID_DEEP", "DELTOID" }, organs.Organs);
        }
}
}
