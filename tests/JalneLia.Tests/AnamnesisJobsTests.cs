/*
 * The tests push anamneses through AnamnesisServices and read them back to check the result. Most
 * of them begin by calling TestData.Patient(). The helpers D, Surgery, Treatment, Full and Answers
 * build the request models, and Doctor is the author on each of them. A typical test creates an
 * anamnesis, reads it by anamnesis id or by patient id, edits the model it read, reads it again,
 * and sometimes queries the tables through UnitOfWork. The upload test runs in a second AppDomain,
 * and its inputs and result pass through that domain's SetData and GetData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using JalneLia.DTO;
using JalneLia.Services;
using Xunit;
using static JalneLia.Enumerations.EnumerationUtils;

namespace JalneLia.Tests
{
    /// <summary>
    /// Anamnesis jobs (J18-J20): histories, attachments under App_Data, report data and the
    /// questionnaire scores of stubs/expert.py.
    /// </summary>
    public class AnamnesisJobsTests
    {
        /// <summary>
        /// This is the author of every doctor-made model here; the consultation mapping list later
        /// expects the name "Dr. Anne Martin" for it.
        /// </summary>
        private static readonly Guid Doctor = TestData.AnneMartin;
        /// <summary>
        /// The property builds a new AnamnesisServices on each read, so nothing carries over
        /// between calls except what the database keeps.
        /// </summary>
        private static AnamnesisServices S => new AnamnesisServices();

        /// <summary>
        /// One anamnesis detail. Passing a value, as in D("SIG_UNIQUEID_HEIGHT", value: "180"),
        /// gives a free value; passing the second argument gives a chosen value id. Anything not
        /// passed is an empty string.
        /// </summary>
        private static AnamnesisDetailsModel D(string sig, string sva = "", string value = "") =>
            new AnamnesisDetailsModel { SignUniqueId = sig, SignValueUniqueId = sva, Value = value, SemUniqueId = "", CreatedBy = Doctor, UpdatedBy = Doctor };

        /// <summary>
        /// One surgery with a single swelling detail whose chosen value is sva. FractureId and
        /// SprainId are 0; an empty sva is used where the surgery hangs under a fracture or a
        /// sprain.
        /// </summary>
        private static SurgeryModel Surgery(string sva) => new SurgeryModel { SignUniqueId = "SIG_UNIQUEID_SURGERY", FractureId = 0, SprainId = 0, CreatedBy = Doctor,
            SurgeryDetails = new List<SurgeryDetailsModel> { new SurgeryDetailsModel { SignUniqueId = "SIG_UNIQUEID_SWELLING", SurgeryValueUniqueId = sva, SurgeryValue = "" } } };

        /// <summary>
        /// One treatment with a single free value, "6"; the first test reads that value back.
        /// </summary>
        private static ConservativeTreatmentModel Treatment() => new ConservativeTreatmentModel { SignUniqueId = "SIG_UNIQUEID_TREATMENT", CreatedBy = Doctor,
            TreatmentDetails = new List<ConservativeTreatmentDetailsModel> { new ConservativeTreatmentDetailsModel { SignUniqueId = "SIG_UNIQUEID_WEEKS", TreatmentValueUniqueId = "", TreatmentValue = "6" } } };

        /// <summary>An anamnesis with one history of each kind; fractures and sprains carry a surgery and a treatment.</summary>
        private static AnamnesisModel Full(int patientId) => new AnamnesisModel
        {
            PatientId = patientId, CreatedBy = Doctor, VersionId = 1,
            AnamnesisDetails = { D("SIG_UNIQUEID_HEIGHT", value: "180"), D("SIG_UNIQUEID_WEIGHT", value: "75") },
            AnamnesisSurgery = { new AnamnesisSurgeryModel { ParentEventId = 0, CreatedBy = Doctor, Surgery = Surgery("SVA_UNIQUEID_SWELLING_MILD") } },
            AnamnesisTreatment = { new AnamnesisTreatmentModel { CreatedBy = Doctor, ConservativeTreatment = Treatment() } },
            AnamnesisProsthetics = { new AnamnesisProstheticModel { CreatedBy = Doctor, Prosthetic = new ProstheticModel { SignUniqueId = "SIG_UNIQUEID_PROSTHESIS", CreatedBy = Doctor,
                ProstheticDetails = new List<ProstheticDetailsModel> { new ProstheticDetailsModel { SignUniqueId = "SIG_UNIQUEID_SIDE", SignValueUniqueId = "", ProstheticValue = "left" } } } } },
            AnamnesisFracture = { new AnamnesisFractureModel { CreatedBy = Doctor, Fracture = new FractureModel { SignUniqueId = "SIG_UNIQUEID_FRACTURE", CreatedBy = Doctor,
                FractureDetails = new List<FractureDetailsModel> { new FractureDetailsModel { SignUniqueId = "SIG_UNIQUEID_YEAR", SignValueUniqueId = "", FractureValue = "2015" } },
                Surgery = new List<SurgeryModel> { Surgery("") }, ConservativeTreatment = new List<ConservativeTreatmentModel> { Treatment() } } } },
            AnamnesisSprain = { new AnamnesisSprainModel { CreatedBy = Doctor, Sprain = new SprainModel { SignUniqueId = "SIG_UNIQUEID_SPRAIN", CreatedBy = Doctor,
                SprainDetails = new List<SprainDetailsModel> { new SprainDetailsModel { SignUniqueId = "SIG_UNIQUEID_YEAR", SignValueUniqueId = "", SprainValue = "2019" } },
                Surgery = new List<SurgeryModel> { Surgery("") }, ConservativeTreatment = new List<ConservativeTreatmentModel> { Treatment(), Treatment() } } } }
        };

        /// <summary>One answer per SF12 and FAOS sign (expert.json scales): SF12 physical 50, mental 83.33; FAOS 75, 50, 25, 100, 0.</summary>
        private static List<AnamnesisDetailsModel> Answers()
        {
            // Enum.GetNames orders the names by enum value. Index 0 and indexes 3 to 7 get GOOD,
            // indexes 1 and 2 get LIMITED_A_LITTLE, and index 8 onwards get EXCELLENT, so
            // reordering SF12Signs changes the expected scores.
            var sf12 = Enum.GetNames(typeof(SF12Signs)).Select((s, i) => D(s, "SVA_UNIQUEID_SF12_" + (i == 1 || i == 2 ? "LIMITED_A_LITTLE" : i < 8 ? "GOOD" : "EXCELLENT")));
            // Each FAOS section answers every one of its signs with the single value paired with
            // it, for example every FAOSQualitySigns name gets NONE.
            var faos = new[] { (typeof(FAOSPainSigns), "MILD"), (typeof(FAOSDailyLifeSigns), "MODERATE"), (typeof(FAOSSportsSigns), "SEVERE"),
                (typeof(FAOSQualitySigns), "NONE"), (typeof(FAOSOtherSymptomsSigns), "EXTREME") }
                .SelectMany(f => Enum.GetNames(f.Item1).Select(s => D(s, "SVA_UNIQUEID_FAOS_" + f.Item2)));
            // Exactly one detail per sign name comes out. Removing or adding an entry breaks that
            // count, which is what the scoring checks test.
            return sf12.Concat(faos).ToList();
        }

        [Fact]
        public void AnamnesisWithItsHistoriesIsRecordedReadAndEdited()
        {
            var patient = TestData.Patient();
            // This overload returns the code and hands the new anamnesis id back through the out
            // parameter.
            Assert.Equal(ResponseCode.Success, S.CreateAnamnesis(Full(patient.Id), out long? id));
            // The first argument picks an anamnesis by id; the later call passes null and a
            // patient id instead, and both read the same record.
            Assert.Equal(ResponseCode.Success, S.GetAnamnesis(id, null, out var read));
            var a = Assert.Single(read);
            // The details must come back in the order they were given: height first, then weight.
            Assert.Equal(new[] { "180", "75" }, a.AnamnesisDetails.Select(d => d.Value));
            Assert.Equal("SVA_UNIQUEID_SWELLING_MILD", Assert.Single(a.AnamnesisSurgery).Surgery.SurgeryDetails.Single().SurgeryValueUniqueId);
            Assert.Equal("6", Assert.Single(a.AnamnesisTreatment).ConservativeTreatment.TreatmentDetails.Single().TreatmentValue);
            Assert.Equal("left", Assert.Single(a.AnamnesisProsthetics).Prosthetic.ProstheticDetails.Single().ProstheticValue);
            var fracture = Assert.Single(a.AnamnesisFracture).Fracture;
            var sprain = Assert.Single(a.AnamnesisSprain).Sprain;
            // The counts match Full, where the sprain carries two treatments and every other list
            // carries one.
            Assert.Equal((1, 1, 1, 1, 1, 2), (fracture.FractureDetails.Count, fracture.Surgery.Count, fracture.ConservativeTreatment.Count,
                sprain.SprainDetails.Count, sprain.Surgery.Count, sprain.ConservativeTreatment.Count));

            Assert.Equal(ResponseCode.Success, S.CheckAnamnesis(patient.Id, out long? found));
            Assert.Equal(id, found);
            // The anamnesis matches only when it is paired with its own patient; any other patient
            // id gives DataNotFound.
            Assert.Equal(ResponseCode.Success, S.CheckAnamnesisByAnmId(patient.Id, id.Value));
            Assert.Equal(ResponseCode.DataNotFound, S.CheckAnamnesisByAnmId(patient.Id + 1000, id.Value));

            // Edit: one detail changed, one removed, one added (id 0).
            a.AnamnesisDetails[0].Value = "181";
            // Drops the weight detail, which the edit must delete from storage.
            a.AnamnesisDetails.RemoveAt(1);
            a.AnamnesisDetails.Add(D("SIG_UNIQUEID_PAIN_INTENSITY", value: "4"));
            Assert.Equal(ResponseCode.Success, S.EditAnamnesis(a, id.Value));
            S.GetAnamnesis(null, patient.Id, out read);
            // The expected list shows the changed height, no weight, and the added detail, in that
            // order.
            Assert.Equal(new[] { ("SIG_UNIQUEID_HEIGHT", "181"), ("SIG_UNIQUEID_PAIN_INTENSITY", "4") },
                Assert.Single(read).AnamnesisDetails.Select(d => (d.SignUniqueId, d.Value)));

            // The patient's own form, then the list with the authors' names.
            Assert.True(S.CreateAnamnesis(patient.Id, Guid.NewGuid(), patient.UserId) > id);
            // Lists both anamneses of the patient: the doctor's and the form created just above,
            // which has a larger id.
            Assert.Equal(ResponseCode.Success, S.GetAnamnesisListForConsultationMapping(null, patient.Id, out var list));
            // Ordered by id, the doctor-made record comes first with the doctor's name, then the
            // patient's own form with the patient's first and last name.
            Assert.Equal(new[] { "Dr. Anne Martin", patient.Model.FirstName + " " + patient.Model.LastName }, list.OrderBy(x => x.Id).Select(x => x.UpdatedByName));
        }

        [Fact]
        public void RemovedHistoriesTakeTheirOwnRowsAndNoOthers()
        {
            var patient = TestData.Patient();
            S.CreateAnamnesis(Full(patient.Id), out long? id);
            S.GetAnamnesis(id, null, out var read);
            var a = read.Single();
            // The ids are taken before the edit so the tables can be queried afterwards for rows
            // that should be gone.
            long surgeryId = a.AnamnesisSurgery[0].SurgeryId, prostheticId = a.AnamnesisProsthetics[0].ProstheticId;
            long fractureId = a.AnamnesisFracture[0].FractureId, sprainId = a.AnamnesisSprain[0].SprainId;
            // Surgery and treatment are kept, so the check can show that only the cleared
            // histories lose their rows.
            a.AnamnesisProsthetics.Clear();
            a.AnamnesisFracture.Clear();
            a.AnamnesisSprain.Clear();
            Assert.Equal(ResponseCode.Success, S.EditAnamnesis(a, id.Value));

            S.GetAnamnesis(id, null, out read);
            a = read.Single();
            Assert.Equal((1, 1, 0, 0, 0), (a.AnamnesisSurgery.Count, a.AnamnesisTreatment.Count, a.AnamnesisProsthetics.Count, a.AnamnesisFracture.Count, a.AnamnesisSprain.Count));
            // Reads the tables directly instead of going through the service, to see what the edit
            // really deleted.
            var db = new UnitOfWork.UnitOfWork();
            Assert.Empty(db.ProstheticRepository.FindBy(p => p.PRO_ID == prostheticId));
            Assert.Empty(db.FractureRepository.FindBy(f => f.FRA_ID == fractureId));
            Assert.Empty(db.SprainRepository.FindBy(s => s.SPR_ID == sprainId));
            // The surgeries and treatments that hung under the removed fracture and sprain must be
            // gone as well.
            Assert.Empty(db.SurgeryRepository.FindBy(s => s.SUR_FractureEventID == fractureId || s.SUR_SprainEventID == sprainId));
            Assert.Empty(db.ConservativeTreatmentRepository.FindBy(t => t.TRE_FractureEventID == fractureId || t.TRE_SprainEventID == sprainId));
            // The kept standalone surgery still has its one detail, so the deletes did not reach
            // rows outside the removed histories.
            Assert.Single(db.SurgeryDetailsRepository.FindBy(d => d.SUR_ID == surgeryId));
        }

        [Fact]
        public void AHistoryListOfNewItemsAloneReplacesTheStoredOnes()
        {
            var patient = TestData.Patient();
            S.CreateAnamnesis(Full(patient.Id), out long? id);
            S.GetAnamnesis(id, null, out var read);
            var a = read.Single();
            // A second Full model supplies history items that were never stored, so the edit sees
            // only new items in that list.
            var fresh = Full(patient.Id);
            // "right" tells the new prosthetic apart from the stored "left" one.
            fresh.AnamnesisProsthetics[0].Prosthetic.ProstheticDetails[0].ProstheticValue = "right";
            a.AnamnesisProsthetics.Clear();
            a.AnamnesisProsthetics.Add(fresh.AnamnesisProsthetics[0]);
            a.AnamnesisSurgery.Clear();
            // The stored surgery is likewise swapped for a new one with a different swelling
            // value.
            a.AnamnesisSurgery.Add(new AnamnesisSurgeryModel { ParentEventId = 0, CreatedBy = Doctor, Surgery = Surgery("SVA_UNIQUEID_SWELLING_NONE") });
            Assert.Equal(ResponseCode.Success, S.EditAnamnesis(a, id.Value));

            S.GetAnamnesis(id, null, out read);
            a = read.Single();
            // Single shows that the new items replaced the stored ones rather than being added
            // beside them.
            Assert.Equal("right", Assert.Single(a.AnamnesisProsthetics).Prosthetic.ProstheticDetails.Single().ProstheticValue);
            Assert.Equal("SVA_UNIQUEID_SWELLING_NONE", Assert.Single(a.AnamnesisSurgery).Surgery.SurgeryDetails.Single().SurgeryValueUniqueId);
        }

        [Fact]
        public void OneTreatmentOfASprainIsRemovedByItsOwnId()
        {
            TestHost.Init();
            // A sprain with no details and two identical treatments, so the two can be told apart
            // only by id.
            var sprain = new SprainModel { SignUniqueId = "SIG_UNIQUEID_SPRAIN", SprainDetails = new List<SprainDetailsModel>(), ConservativeTreatment = new List<ConservativeTreatmentModel> { Treatment(), Treatment() } };
            new SprainServices().CreateSprain(sprain, out long sprainId);
            new SprainServices().GetSprainTreatments(sprainId, out var treatments);
            // A treatment id that exists paired with another sprain id gives DataNotFound: the
            // treatment must belong to the sprain named.
            Assert.Equal(ResponseCode.DataNotFound, new SprainServices().DeleteSprainTreatments(sprainId + 1, treatments[1].Id));
            Assert.Equal(ResponseCode.Success, new SprainServices().DeleteSprainTreatments(sprainId, treatments[1].Id));
            new SprainServices().GetSprainTreatments(sprainId, out var left);
            // Only the first treatment remains, so the delete removed just the row it was given.
            Assert.Equal(treatments[0].Id, Assert.Single(left).Id);
        }

        /// <summary>As an ASP.NET host does, continuations after an await see the request's HttpContext.</summary>
        private class HostContext : SynchronizationContext
        {
            /// <summary>
            /// HttpContext.Current is captured when the context is built, so it must be constructed
            /// after the request's HttpContext is set.
            /// </summary>
            private readonly HttpContext _http = HttpContext.Current;
            /// <summary>
            /// Each posted continuation first restores the captured HttpContext.Current and then
            /// runs, because the queued callback runs on whatever thread the base Post hands it to.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => base.Post(s => { HttpContext.Current = _http; d(s); }, state);
        }

        /// <summary>
        /// Posts the file as a browser does, in a domain of its own: once an HttpContext exists, Mono reads
        /// settings from the web configuration, which the other tests must not see.
        /// </summary>
        private static void UploadAsAHostWould()
        {
            // This is a parameterless callback for DoCallBack, so it reads its inputs from the
            // domain data the test set and writes its answer there.
            var domain = AppDomain.CurrentDomain;
            var services = new AnamnesisServices();
            services.CheckAnamnesis(0, out _); // settings and database are opened before the web configuration takes over
            // Gives the hosting runtime the temp site folder as application root and "/" as
            // virtual path, so App_Data resolves inside that site.
            domain.SetData(".appPath", domain.GetData("site"));
            domain.SetData(".appVPath", "/");
            // The HttpContext must exist before HostContext is created on the next line, since
            // HostContext captures it.
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("default.aspx", "", new StringWriter()));
            SynchronizationContext.SetSynchronizationContext(new HostContext());
            // The file bytes arrive as domain data set by the test.
            var part = new ByteArrayContent((byte[])domain.GetData("bytes"));
            // The part is named "file" with the filename scan.pdf; the stored file is later
            // expected to end in .pdf.
            part.Headers.ContentDisposition = ContentDispositionHeaderValue.Parse("form-data; name=\"file\"; filename=\"scan.pdf\"");
            var request = new HttpRequestMessage { Content = new MultipartFormDataContent { part } };
            using (ExecutionContext.SuppressFlow()) // the continuations keep the HttpContext that HostContext gives them
                domain.SetData("result", services.FileUploadInAnamnesis(request, (long)domain.GetData("anmId"), 2, "SIG_UNIQUEID_XRAY").Result);
        }

        /// <summary>
        /// Uploads a blob of type 2, adds a blob of type 3 by path, downloads both by patient and
        /// by anamnesis, and deletes the upload.
        /// </summary>
        [Fact]
        public void AttachmentGoesToThePatientsFolderIsDownloadedAndDeleted()
        {
            var patient = TestData.Patient();
            // This overload creates the patient's own form and returns its id directly.
            long anmId = S.CreateAnamnesis(patient.Id, Guid.NewGuid(), patient.UserId);
            // A unique temp site per run, with App_Data under it as the root the upload is
            // expected to write into.
            string site = Path.Combine(Path.GetTempPath(), "jalnelia-site-" + Guid.NewGuid().ToString("N")), root = Path.Combine(site, "App_Data");
            Directory.CreateDirectory(root);
            byte[] bytes = Encoding.ASCII.GetBytes("%PDF-1.4 scan");
            // The new domain copies the current setup, so it loads the same configuration and
            // assemblies.
            var host = AppDomain.CreateDomain("web host", null, AppDomain.CurrentDomain.SetupInformation);
            // Connection strings that use |DataDirectory| then resolve in the new domain as they
            // do in the test domain.
            host.SetData("DataDirectory", TestHost.BaseDirectory);
            host.SetData("site", site);
            host.SetData("anmId", anmId);
            host.SetData("bytes", bytes);
            host.DoCallBack(UploadAsAHostWould);
            // The result crosses back as an object and is cast to ResponseCode.
            Assert.Equal(ResponseCode.Success, (ResponseCode)host.GetData("result"));
            AppDomain.Unload(host);
            // The upload lands in a folder named after the patient id, and it is the only file
            // there.
            string stored = Assert.Single(Directory.GetFiles(Path.Combine(root, patient.Id.ToString())));
            Assert.EndsWith(".pdf", stored);
            Assert.Equal(bytes, File.ReadAllBytes(stored));

            string note = Path.Combine(root, patient.Id.ToString(), "note.txt");
            File.WriteAllText(note, "note");
            // A type 3 blob is registered by path in the same patient folder, without going
            // through an upload.
            Assert.Equal(ResponseCode.Success, S.SaveAnamnesisBlobDetails(new AnamnesisBlobDetails { AnmId = anmId, BlobPath = note, BlobType = 3, SignUniqueId = "SIG_UNIQUEID_NOTE" }));

            // Downloading by patient id and type 2 returns only the scan; ByteList is keyed by the
            // blob's id.
            Assert.Equal(ResponseCode.Success, S.DownloadFile(patient.Id, null, 2, out var file));
            var scan = Assert.Single(file.AnamnesisBlobDetailsList);
            Assert.Equal(bytes, file.ByteList[scan.Id]);
            // With an anamnesis id and the last two arguments 0, both blob rows are listed but no
            // bytes are returned: (2, 0).
            Assert.Equal(ResponseCode.Success, S.DownloadFile(null, anmId, 0, 0, out file));
            Assert.Equal((2, 0), (file.AnamnesisBlobDetailsList.Count, file.ByteList.Count));
            // Type 3 with a last argument of 1 returns the note's bytes.
            S.DownloadFile(null, anmId, 3, 1, out file);
            Assert.Equal("note", Encoding.ASCII.GetString(file.ByteList.Single().Value));

            Assert.Equal(ResponseCode.Success, S.DeleteBlob((int)scan.Id, (int)anmId));
            Assert.False(File.Exists(stored));
            // Once the scan is deleted, the patient has no type 2 blob left.
            Assert.Equal(ResponseCode.DataNotFound, S.DownloadFile(patient.Id, null, 2, out _));
            // Deleting the site folder removes note.txt too.
            Directory.Delete(site, true);
        }

        [Fact]
        public void ReportDataAndQuestionnaireScores()
        {
            // The first name "Lea" is checked below as Forname.
            var patient = TestData.Patient("Lea");
            // The profile culture is fr_FR while the report asks for en_GB; the labels below are
            // expected in English.
            new UserProfileServices().CreateUserProfile(new UserProfileModel { UserId = patient.UserId, Culture = "fr_FR" }, Guid.NewGuid(), out _);
            var model = new AnamnesisModel { PatientId = patient.Id, CreatedBy = Doctor, VersionId = 1, AnamnesisDetails = Answers() };
            model.AnamnesisDetails.AddRange(new[] { D("SIG_UNIQUEID_HEIGHT", value: "170"), D("SIG_UNIQUEID_WEIGHT", value: "60"), D("SIG_UNIQUEID_PAIN_LOCATION", "SVA_UNIQUEID_LOCATION_LATERAL") });
            // ParentEventId 0 puts a surgery under SurgicalTreatments ("Mild"), and 1 puts it
            // under SurgicalPreviousTreatments ("None").
            model.AnamnesisSurgery.Add(new AnamnesisSurgeryModel { ParentEventId = 0, Surgery = Surgery("SVA_UNIQUEID_SWELLING_MILD") });
            model.AnamnesisSurgery.Add(new AnamnesisSurgeryModel { ParentEventId = 1, Surgery = Surgery("SVA_UNIQUEID_SWELLING_NONE") });
            S.CreateAnamnesis(model, out long? id);
            string token = Guid.NewGuid().ToString();

            var report = S.GetReportData(id.Value, token, "en_GB");
            // Keys are compared as strings, and exactly one entry must match each.
            string V(string key) => report.data.Single(kv => kv.Key.ToString() == key).Value;
            // The expected age is years since 1980, minus one while the 3 November birthday of the
            // current year is still ahead.
            Assert.Equal((patient.Model.LastName, "Lea", (DateTime.Now.Year - 1980 - (DateTime.Today < new DateTime(DateTime.Today.Year, 11, 3) ? 1 : 0)).ToString(), "170", "60"),
                (V("Name@Name"), V("Forname@Forname"), V("Age@Age"), V("SIG_UNIQUEID_HEIGHT@SIG_UNIQUEID_HEIGHT"), V("SIG_UNIQUEID_WEIGHT@SIG_UNIQUEID_WEIGHT")));
            // Labels are keyed as the label service keys them: sign@value.
            Assert.Equal("Lateral", V("SIG_UNIQUEID_PAIN_LOCATION@SVA_UNIQUEID_LOCATION_LATERAL"));
            Assert.Equal("Excellent / none of the time", V("SIG_UNIQUEID_HEALTH_CALM@SVA_UNIQUEID_SF12_EXCELLENT"));
            Assert.Equal("Mild", Assert.Single(report.SurgicalTreatments).Values.Single());
            Assert.Equal("None", Assert.Single(report.SurgicalPreviousTreatments).Values.Single());
            // An unknown anamnesis id yields a null report instead of an error code.
            Assert.Null(S.GetReportData(-1, token, "en_GB"));

            Assert.Equal(ResponseCode.Success, S.GetSF12Scores(id.Value, token, out var sf12));
            Assert.Equal((50, 83.33), (sf12["PhysicalScore"], sf12["MentalScore"]));
            Assert.Equal(ResponseCode.Success, S.GetFAOSQualityLifeScore(id.Value, token, out var quality));
            // With every quality sign answered NONE, the quality score is 100.
            Assert.Equal(100, quality["QualityScore"]);
            Assert.Equal(ResponseCode.Success, S.GetFAOSScore(id.Value, token, out var faos));
            // The overall FAOS score for these answers is 50.
            Assert.Equal(50, faos["FaosScore"]);
        }

        [Fact]
        public void ScoresNeedExactlyOneAnswerPerSign()
        {
            var patient = TestData.Patient();
            var answers = Answers();
            // The pain section loses one answer and so falls below its required count.
            answers.RemoveAll(d => d.SignUniqueId == "SIG_UNIQUEID_PAIN_STANDING");
            // The running answer is one too many in the sports section, as the
            // MaximumScoreExceeded result shows.
            answers.Add(D("SIG_UNIQUEID_FAOS_ACTIVITY_RUNNING", "SVA_UNIQUEID_FAOS_NONE"));
            S.CreateAnamnesis(new AnamnesisModel { PatientId = patient.Id, CreatedBy = Doctor, VersionId = 1, AnamnesisDetails = answers }, out long? id);
            string token = Guid.NewGuid().ToString();
            Assert.Equal(ResponseCode.MinimumScoreNotAchieved, S.GetFAOSPainScore(id.Value, token, out _));
            Assert.Equal(ResponseCode.MaximumScoreExceeded, S.GetFAOSSportsScore(id.Value, token, out _));
            // The untouched sections still score: daily life 50, other symptoms 0.
            Assert.Equal(ResponseCode.Success, S.GetFAOSDailyLifeScore(id.Value, token, out var daily));
            Assert.Equal(50, daily["DailyLifeScore"]);
            Assert.Equal(ResponseCode.Success, S.GetFAOSOtherSymptomsScore(id.Value, token, out var other));
            Assert.Equal(0, other["OtherScore"]);
            // The overall score needs every section to be valid, so it gives DataNotFound with an
            // empty dictionary.
            Assert.Equal(ResponseCode.DataNotFound, S.GetFAOSScore(id.Value, token, out var none));
            Assert.Empty(none);
        }

        [Fact]
        public void ChangedValuesOfStoredProstheticAndSurgeryDetailsAreSaved()
        {
            var patient = TestData.Patient();
            S.CreateAnamnesis(Full(patient.Id), out long? id);
            S.GetAnamnesis(id, null, out var read);
            var a = read.Single();
            // Changes values on details already stored: the prosthetic, the standalone surgery,
            // and the surgery under the fracture.
            a.AnamnesisProsthetics[0].Prosthetic.ProstheticDetails[0].ProstheticValue = "right";
            a.AnamnesisSurgery[0].Surgery.SurgeryDetails[0].SurgeryValue = "2";
            a.AnamnesisFracture[0].Fracture.Surgery[0].SurgeryDetails[0].SurgeryValue = "3";
            Assert.Equal(ResponseCode.Success, S.EditAnamnesis(a, id.Value));

            S.GetAnamnesis(id, null, out read);
            a = read.Single();
            Assert.Equal(("right", "2", "3"), (a.AnamnesisProsthetics[0].Prosthetic.ProstheticDetails.Single().ProstheticValue,
                a.AnamnesisSurgery[0].Surgery.SurgeryDetails.Single().SurgeryValue, a.AnamnesisFracture[0].Fracture.Surgery[0].SurgeryDetails.Single().SurgeryValue));
        }

        [Fact]
        public void TheDownloadWithATypeFindsThePatientsFiles()
        {
            var patient = TestData.Patient();
            long anmId = S.CreateAnamnesis(patient.Id, Guid.NewGuid(), patient.UserId);
            // A temp file outside any App_Data folder; the blob row stores its full path.
            string note = Path.GetTempFileName();
            File.WriteAllText(note, "note");
            S.SaveAnamnesisBlobDetails(new AnamnesisBlobDetails { AnmId = anmId, BlobPath = note, BlobType = 3, SignUniqueId = "SIG_UNIQUEID_NOTE" });
            // Asking by patient id with type 3 reaches the blob through the patient's anamnesis.
            Assert.Equal(ResponseCode.Success, S.DownloadFile(patient.Id, null, 3, 1, out var file));
            Assert.Equal("note", Encoding.ASCII.GetString(file.ByteList.Single().Value));
            File.Delete(note);
        }

        [Fact]
        public void ReportAgeWaitsForTheBirthday()
        {
            TestHost.Init();
            // The 30th birthday is tomorrow, so the age is still 29. The name suffix from a new
            // Guid keeps this patient's last name distinct.
            var model = new PatientModel { FirstName = "Ada", LastName = "Test" + Guid.NewGuid().ToString("N").Substring(0, 10), DateOfBirth = DateTime.Today.AddDays(1).AddYears(-30),
                Email = "patient@example.org", Gender = 2, Country = 1, UpdatedBy = Doctor, UpdatedDate = DateTime.UtcNow };
            // The Guid user id returned here is what the profile call takes.
            new PatientServices().AddPatient(1, Guid.NewGuid(), model, out int patientId, out Guid userId);
            new UserProfileServices().CreateUserProfile(new UserProfileModel { UserId = userId, Culture = "en_GB" }, Guid.NewGuid(), out _);
            S.CreateAnamnesis(new AnamnesisModel { PatientId = patientId, CreatedBy = Doctor, VersionId = 1, AnamnesisDetails = { D("SIG_UNIQUEID_HEIGHT", value: "170"), D("SIG_UNIQUEID_WEIGHT", value: "60") } }, out long? id);
            var report = S.GetReportData(id.Value, Guid.NewGuid().ToString(), "en_GB");
            Assert.Equal("29", report.data.Single(kv => kv.Key.ToString() == "Age@Age").Value);
        }
    }
}
