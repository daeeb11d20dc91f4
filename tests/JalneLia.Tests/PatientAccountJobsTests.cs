/*
 * Drives the patient, account, sign-up, profile, doctor and institution jobs through the services
 * and checks both their results and the local rows. Registered and TestData.Patient each add a new
 * patient, with a random suffix in the last name, so registry searches do not match patients from
 * earlier tests or runs. Row rereads the local patient row after each service call. Mail finds the
 * single mail file that holds a given link. InRegistryOnly creates a registry record with no local
 * row. Every test uses the shared random Token wherever a service asks for one, and expects the
 * calls to succeed whatever its value.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using JalneLia.DTO;
using JalneLia.DTO.Cyberen;
using JalneLia.DTO.TalvolixBackOffice;
using JalneLia.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalneLia.Enumerations.EnumerationUtils;
using BackOfficeUsers = JalneLia.Services.TalvolixBackOffice.UserServices;

namespace JalneLia.Tests
{
    /// <summary>
    /// Jobs J1 to J8: patients, accounts and sign-up, user profiles, doctors and institutions,
    /// through the services against the database and the stand-ins of stubs/.
    /// </summary>
    public class PatientAccountJobsTests
    {
        static readonly Guid Token = Guid.NewGuid();
        static readonly Guid AnneToken = new Guid("7e2d4c6a-1b3f-4a5e-8d90-0a1b2c3d4e11");

        /// <summary>
        /// The gender 2, country 2, height 168, weight 61 and allergy values set here are the ones
        /// the tests below assert on. The random ten-character suffix in the last name makes each
        /// call a new person for the registry.
        /// </summary>
        static (int Id, Guid UserId, PatientModel Model) Registered()
        {
            TestHost.Init();
            var model = new PatientModel { FirstName = "Lucie", LastName = "Job6" + Guid.NewGuid().ToString("N").Substring(0, 10), DateOfBirth = new DateTime(1975, 4, 21),
                Email = "lucie@example.org", Gender = 2, Country = 2, ZipCode = 1000, City = "Paris", UpdatedBy = TestData.AnneMartin, UpdatedDate = DateTime.UtcNow,
                MedicalDetails = new PatientMedicalDetailsModel { Height = 168, Weight = 61, Allergy = "None" } };
            // The patient is added to institution 1. The local id and the new account's user id
            // come back through the out parameters.
            Assert.Equal(ResponseCode.Success, new PatientServices().AddPatient(1, Token, model, out int id, out Guid user));
            return (id, user, model);
        }

        /// <summary>
        /// Reads every file in StubMailFolder. For a base64 message, the part from the first blank
        /// line on is decoded and appended to the raw text, so a link in an encoded body can still
        /// be matched; FromBase64String skips the line breaks at the start. Single throws unless
        /// exactly one file holds the link, which the fresh code in each link provides.
        /// </summary>
        static string Mail(string link) => Directory.GetFiles(ConfigurationManager.AppSettings["StubMailFolder"]).Select(File.ReadAllText)
            .Select(m => m.Contains("Encoding: base64") ? m + Encoding.UTF8.GetString(Convert.FromBase64String(m.Substring(Regex.Match(m, "\r?\n\r?\n").Index))) : m).Single(m => m.Contains(link));

        /// <summary>
        /// A new UnitOfWork on each call means the row reflects what the services committed, not an
        /// earlier cached copy.
        /// </summary>
        static PAT_Patient Row(int id) => new UnitOfWork.UnitOfWork().PatientRepository.GetById(id);

        /// <summary>A patient created in the registry alone; returns its registry id.</summary>
        static int InRegistryOnly(CyberenPatient patient) => (int)JObject.Parse(JsonConvert.DeserializeObject<Utils.Cyberen.CyberenReturn>(new ServiceCyberen.FendeLixWsSoapClient()
            .CreatePatient(ConfigurationManager.AppSettings["CyberenLogin"], ConfigurationManager.AppSettings["CyberenPwd"], JsonConvert.SerializeObject(patient))).Message)["IdPatient"];

        [Fact]
        public void RegisteredPatientGetsASecurityCodeForTheSignupMail()
        {
            var p = Registered();
            // The ids given in the model, gender 2 and country 2, are stored on the local row.
            Assert.Equal((2, 2), (Row(p.Id).GEN_Id, Row(p.Id).CNT_Id));
            // The code set for the user must map back to that same user in the back office;
            // SendSignupMail then puts it in the link the mail is found by.
            Assert.Equal(ResponseCode.Success, new SecurityCodeServices().SetSecurityCode(p.UserId, out Guid code));
            Assert.Equal(p.UserId, new BackOfficeUsers().ValidateSecurityCode(code));
            new PatientServices().SendSignupMail(code, p.Model.Email, TestData.AnneMartin.ToString());
            Assert.Contains("To: lucie@example.org", Mail("/signup/" + code));
            // The same person registered from another institution is found, not created again.
            Assert.Equal(ResponseCode.UserExistsInAnotherInstitution, new PatientServices().AddPatient(2, Token, p.Model, out int again, out _));
            // The refusal still returns the existing local id, so callers can link to the patient
            // already present.
            Assert.Equal(p.Id, again);
        }

        [Fact]
        public void PatientListsHoldRegisteredPatientsWithTheirLocalIds()
        {
            var p = Registered();
            var service = new PatientServices();
            Assert.Equal(ResponseCode.Success, service.GetAllPatients(out var all));
            Assert.Equal(p.Model.LastName, all.Single(e => e.Id == p.Id).LastName);
            Assert.Equal(ResponseCode.Success, service.FindPatientFromModel(new PatientSearchQueryModel { Lastname = p.Model.LastName, Country = "France" }, out var found));
            Assert.Equal((p.Id, 2, 2), (found.Single().Id, found[0].Gender, found[0].Country));
            Assert.Equal(ResponseCode.Success, service.GetPatientsByInstitutionId(1, Token, out var byInstitution));
            Assert.Equal(p.UserId, byInstitution.Single(e => e.Id == p.Id).USR_ID);
            Assert.Equal(ResponseCode.Success, service.GetPatientForAppointments(AnneToken, out var forAppointments));
            Assert.Contains(forAppointments, e => e.Id == p.Id);
            int anne = TestData.Doctor(TestData.AnneMartin);
            Assert.Equal(ResponseCode.Success, service.GetPatientsByDoctorInstitution(anne, 1, Token, out var byDoctor));
            Assert.Equal(p.UserId, byDoctor.Single(e => e.Id == p.Id).USR_ID);
            // The patient was added to institution 1 only, so Anne's list for institution 2 leaves
            // it out.
            service.GetPatientsByDoctorInstitution(anne, 2, Token, out byDoctor);
            Assert.DoesNotContain(byDoctor, e => e.Id == p.Id);
            // Names are "first last". The id -1 matches no patient and gets no entry, so the
            // dictionary holds exactly one pair.
            Assert.Equal(new Dictionary<int, string> { [p.Id] = "Lucie " + p.Model.LastName }, service.GetPatientName(new List<int> { p.Id, -1 }));
        }

        [Fact]
        public void PatientIsViewedByUserOrPatientIdWithMedicalDetails()
        {
            var p = Registered();
            var service = new PatientServices();
            Assert.Equal(ResponseCode.Success, service.GetPatientByUserId(p.UserId, out var byUser));
            Assert.Equal(ResponseCode.Success, service.GetPatientByPatientId(p.Id, out var byId));
            // Both lookups must give the same identity, birth date, country and medical details.
            foreach (var patient in new[] { byUser, byId })
                Assert.Equal((p.Id, p.UserId, p.Model.LastName, p.Model.DateOfBirth, 2, 168.0), (patient.Id, patient.USR_ID, patient.LastName, patient.DateOfBirth, patient.Country, patient.MedicalDetails.Height));
            Assert.Equal(ResponseCode.Success, service.GetPatientMedicalDetailsByPatientId(p.Id, out var medical));
            Assert.Equal((61.0, "None"), (medical.Weight, medical.Allergy));
            Assert.Equal(ResponseCode.DataNotFound, service.GetPatientByUserId(Guid.NewGuid(), out _));
            Assert.Equal(ResponseCode.DataNotFound, service.GetPatientByPatientId(-1, out _));
            Assert.Equal(ResponseCode.DataNotFound, service.GetPatientMedicalDetailsByPatientId(-1, out _));
        }

        [Fact]
        public void EditedPatientReachesRegistryAccountAndLocalRow()
        {
            var p = Registered();
            // Only the phone among the details: the rest is kept from the local copy made at registration.
            var edit = new PatientModel { Telephone = "0102030405", Gender = 2, Country = 3, Login = "jeanne", Password = "",
                Occupation = "Teacher", UpdatedBy = TestData.AnneMartin, MedicalDetails = new PatientMedicalDetailsModel { Height = 170, Weight = 60 } };
            Assert.Equal(ResponseCode.Success, new PatientServices().EditPatient(p.Id, Token, TestData.AnneMartin, edit));
            new PatientServices().GetPatientByPatientId(p.Id, out var stored);
            Assert.Equal(("Lucie", p.Model.LastName, p.Model.DateOfBirth, "lucie@example.org", "0102030405", 3, 60.0), (stored.FirstName, stored.LastName, stored.DateOfBirth, stored.Email, stored.Telephone, stored.Country, stored.MedicalDetails.Weight));
            Assert.Equal(("jeanne", "Teacher"), (new BackOfficeUsers().GetUserByUserId(p.UserId, Token).Login, Row(p.Id).PAT_Occupation));
            // The local copy takes the gender and country ids, then the migration copies the registry back.
            Assert.Equal(ResponseCode.Success, new PatientServices().EditPatientWithoutCyberen(p.Id, Token, TestData.AnneMartin, new PatientModel { FirstName = "Local", Gender = 1, Country = 1 }));
            // The local row alone now holds gender 1 and country 1, and its country text is
            // "Belgium", the label of id 1.
            Assert.Equal(("Local", 1, 1, "Belgium"), (Row(p.Id).PAT_FirstName, Row(p.Id).GEN_Id, Row(p.Id).CNT_Id, Row(p.Id).PAT_Country));
            Assert.Equal(ResponseCode.Success, new PatientServices().MigratingAllPatients(Token));
            // After migration the row matches the registry again: "Lucie", gender 2, and country 3
            // with its label "Luxembourg".
            Assert.Equal(("Lucie", 2, 3, "Luxembourg"), (Row(p.Id).PAT_FirstName, Row(p.Id).GEN_Id, Row(p.Id).CNT_Id, Row(p.Id).PAT_Country));
        }

        [Fact]
        public void PatientEditWithoutABackOfficeAccountSavesNothing()
        {
            TestHost.Init();
            var unitOfWork = new UnitOfWork.UnitOfWork();
            // The share id points at a real registry record, but the random USR_ID has no back
            // office account, so EditPatient cannot find one.
            var row = unitOfWork.PatientRepository.Add(new PAT_Patient { PAT_ShareId = InRegistryOnly(new CyberenPatient { Name = "Nobody", InstitutionId = 1 }), USR_ID = Guid.NewGuid(), GEN_Id = 1, CNT_Id = 1, PAT_UpdatedDate = DateTime.UtcNow });
            unitOfWork.Commit();
            var edit = new PatientModel { FirstName = "Nobody", Gender = 1, Country = 1, ZipCode = 1000, Occupation = "Pilot" };
            // The refusal comes before any write: the occupation on the local row stays null.
            Assert.Equal(ResponseCode.DataNotFound, new PatientServices().EditPatient(row.PAT_Id, Token, TestData.AnneMartin, edit));
            Assert.Null(Row(row.PAT_Id).PAT_Occupation);
        }

        [Fact]
        public void SignupHandsOutTheTokenOnlyAfterAValidSecurityCode()
        {
            var p = Registered();
            new UserProfileServices().SetDefaultUserCulture(p.UserId, Token);
            new SecurityCodeServices().SetSecurityCode(p.UserId, out Guid code);
            var signup = new SignupServices();
            // An unknown code yields DataNotFound and leaves the out value at Guid.Empty.
            Assert.Equal(ResponseCode.DataNotFound, signup.ValidateSecurityCode(Guid.NewGuid(), out Guid nobody));
            Assert.Equal(Guid.Empty, nobody);
            Assert.Equal(ResponseCode.Success, signup.ValidateSecurityCode(code, out Guid user));
            Assert.Equal(ResponseCode.Success, signup.GetProfileByUserId(user, out var profile));
            Assert.Equal((p.Id, p.Model.LastName, "France", 168.0, "en_GB", "1.0 (Released)"), (profile.Id, profile.LastName, profile.CountryLabel, profile.Height, profile.Language, profile.ExpertVersion));
            // The token is one the back office accepts for the patient.
            Assert.Equal(ResponseCode.Success, new PatientServices().GetPatientForAppointments(profile.Token, out var mine));
            Assert.Contains(mine, e => e.Id == p.Id);
            var completed = new PatientModel { FirstName = "Lucie", LastName = p.Model.LastName, DateOfBirth = p.Model.DateOfBirth, Gender = 2, Country = 2, ZipCode = 75001,
                Login = "lucie", Password = "secret", Culture = "fr_FR", Pat_SignedUp = true, UpdatedBy = user };
            Assert.Equal(ResponseCode.Success, signup.UpdateProfile(p.Id, completed));
            Assert.True(Row(p.Id).PAT_SignedUp);
            Assert.Equal(ResponseCode.DataNotFound, new SignupServices().ValidateSecurityCode(code, out _));
            Assert.Equal(ResponseCode.Success, new SignupServices().GetUserProfileDetailsByUserId(user, Token, out var culture));
            Assert.Equal("fr_FR", culture.Culture);
            Assert.Equal(ResponseCode.Success, signup.SendForgetPasswordMail(code.ToString(), "lucie@example.org"));
            Assert.Contains("To: lucie@example.org", Mail("/forgetpassword/" + code));
        }

        [Fact]
        public void UserProfileLanguagesAndCountriesAreServed()
        {
            TestHost.Init();
            var profiles = new UserProfileServices();
            Guid user = Guid.NewGuid();
            profiles.CheckUserProfileExists(user, out bool exists);
            Assert.False(exists);
            // Changing the culture needs an existing profile row, so an unknown user is refused.
            Assert.Equal(ResponseCode.DataNotFound, profiles.EditUserCulture(user, "fr_FR"));
            profiles.CreateUserProfile(new UserProfileModel { UserId = user }, Token, out _);
            profiles.GetUserCulture(user, out var culture);
            // A profile created without a culture is given en_GB.
            Assert.Equal("en_GB", culture.Culture);
            Assert.Equal(ResponseCode.Success, profiles.EditUserCulture(user, "fr_FR"));
            new UserProfileServices().GetUserCulture(user, out culture);
            Assert.Equal("fr_FR", culture.Culture);
            new LanguageServices().GetLanguages(Token, out var languages);
            Assert.Equal(new[] { "en_GB", "fr_FR" }, languages.Select(l => l.Culture));
            new GlobalListServices().GetCountryList(out var countries);
            // The list must already be in ordinal order of its names, so sorting it changes
            // nothing.
            Assert.Equal(countries.Select(c => c.Item2).OrderBy(n => n, StringComparer.Ordinal), countries.Select(c => c.Item2));
            Assert.Contains(Tuple.Create(3, "Luxembourg"), countries);
            // A patient's profile adds the registry record; an update reaches the account and the culture.
            var p = Registered();
            new UserProfileServices().SetDefaultUserCulture(p.UserId, Token);
            Assert.Equal(ResponseCode.Success, new UserProfileServices().UpdateUserProfile(p.UserId, Token, new DoctorModel { Email = "new@example.org", Culture = "fr_FR", Password = "" }));
            Assert.Equal(ResponseCode.Success, new UserProfileServices().GetProfileByUserId(p.UserId, Token, out var profile));
            Assert.Equal((p.Model.DateOfBirth.Value, "Female", 168.0, "fr_FR"), (profile.DateOfBirth, profile.GenderLabel, profile.Height, profile.Language));
            Assert.Equal("new@example.org", new BackOfficeUsers().GetUserByUserId(p.UserId).Email);
        }

        [Fact]
        public void DoctorsAreListedAddedEditedAndDeleted()
        {
            TestHost.Init();
            // Both doctors get a local DOC_Doctor row, added once across tests.
            int anne = TestData.Doctor(TestData.AnneMartin), paul = TestData.Doctor(TestData.PaulDurand);
            var doctors = new DoctorServices();
            Assert.Equal(ResponseCode.Success, doctors.GetDoctorByInstitutionId(2, Token, out var inTwo));
            Assert.Equal(paul, inTwo.Single(d => d.LastName == "Durand").Id);
            // Only Durand belongs to institution 2; Martin and Petit do not.
            Assert.DoesNotContain(inTwo, d => d.LastName == "Martin" || d.LastName == "Petit");
            new CaseServices().CreateCase(new CaseModel { Title = "Ankle", PatientId = TestData.Patient().Id, StatusId = 1, Doctor_Id = anne, Institution_Id = 1 }, out int caseId);
            // The case's own doctor, Anne, is left out of the second-opinion list, while Paul is
            // offered.
            Assert.Equal(ResponseCode.Success, doctors.GetDoctorForSecondOpinion(1, Token, caseId, out var second));
            Assert.Contains(second, d => d.Id == paul);
            Assert.DoesNotContain(second, d => d.Id == anne);
            // An unknown case id gives DataNotFound rather than an empty list.
            Assert.Equal(ResponseCode.DataNotFound, doctors.GetDoctorForSecondOpinion(1, Token, -1, out _));
            // A doctor of the back office gets a local row and a profile in the default language.
            Guid user = new BackOfficeUsers().SetUserDetails(new BackOfficeUserModel { FirstName = "Jean", LastName = "Roux", Email = "jean.roux@example.org", roleValue = 0 }, Token);
            Assert.Equal(ResponseCode.Success, doctors.AddDoctor(Token.ToString(), new DoctorModel { UserId = user }, out int id));
            Assert.Equal(ResponseCode.Success, doctors.EditDoctor(Token.ToString(), new DoctorModel { LastName = "Rousseau", Culture = "fr_FR", Password = "" }, id));
            Assert.Equal(ResponseCode.Success, new DoctorServices().GetDoctorDetailsById(id, Token, out var details));
            Assert.Equal(("Jean", "Rousseau", "fr_FR", user), (details.FirstName, details.LastName, details.Culture, details.UserId));
            Assert.Equal(ResponseCode.Success, doctors.SetAsNonNew(user, Token));
            // SetAsNonNew finds the doctor by user id, and an unknown id is refused.
            Assert.Equal(ResponseCode.DataNotFound, doctors.SetAsNonNew(Guid.NewGuid(), Token));
            doctors.GetDoctorDetailsByUserId(user, Token, out details);
            Assert.Equal((id, false, "jean.roux@example.org"), (details.Id, details.IsNew, details.Email));
            doctors.GetAllDoctors(out var all);
            Assert.Contains(all, d => d.Id == id && d.UserId == user);
            Assert.Equal(ResponseCode.Success, doctors.DeleteDoctor(id));
            // After DeleteDoctor, neither the user id nor the local id resolves to a doctor.
            Assert.Equal(ResponseCode.DataNotFound, new DoctorServices().DoctorUserIdExists(user, out _));
            Assert.Equal(ResponseCode.DataNotFound, new DoctorServices().GetDoctorDetailsById(id, Token, out _));
        }

        [Fact]
        public void InstitutionsAndMembershipsComeFromTheBackOffice()
        {
            var institutions = new InstitutionServices();
            Assert.Equal(ResponseCode.Success, institutions.GetAllInstitution(Token, out var all));
            Assert.Equal(new[] { 1, 2 }, all.Select(i => i.InstitutionId));
            Assert.Equal(ResponseCode.Success, institutions.GetInstitutionById(2, Token, out var north));
            Assert.Equal("North Sports Medicine Centre", north.Name);
            Assert.Equal(ResponseCode.DataNotFound, institutions.GetInstitutionById(99, Token, out _));
            institutions.GetInstitutionDetails(1, Token, out var clinic);
            Assert.Equal("Foot and Ankle Clinic", clinic.Name);
            var p = TestData.Patient();
            // TestData.Patient adds the patient to institution 1 only, so the check in 2 fails and
            // member is false.
            Assert.Equal(ResponseCode.DataNotFound, institutions.CheckUserExistsInInstitution(2, p.UserId, Token, out bool member));
            Assert.False(member);
            // Mapping to an unknown institution is refused before any membership is made.
            Assert.Equal(ResponseCode.DataNotFound, institutions.MapUserToInstitution(99, p.UserId, Token));
            Assert.Equal(ResponseCode.Success, institutions.MapUserToInstitution(2, p.UserId, Token));
            Assert.Equal(ResponseCode.Success, institutions.CheckUserExistsInInstitution(2, p.UserId, Token, out member));
            Assert.Equal(ResponseCode.Success, institutions.GetInstitutionByUserId(p.UserId, Token, out var mine));
            // The patient now belongs to both institutions, listed as 1 then 2.
            Assert.Equal(new[] { 1, 2 }, mine.Select(i => i.InstitutionId));
            Assert.Equal(ResponseCode.Success, institutions.GetPatientsByInstitutitonId(2, Token, out var patients));
            Assert.Contains(p.UserId, patients);
            // The filter keeps only the user ids that are patients of institution 2. Anne, who is
            // not in institution 2, and a random id are dropped, leaving one entry.
            Assert.Equal(ResponseCode.Success, institutions.CheckPatientUserIdsInInstitutitonId(new List<Guid> { p.UserId, TestData.AnneMartin, Guid.NewGuid() }, 2, Token, out var kept));
            Assert.Equal(new[] { p.UserId }, kept);
        }

        [Fact]
        public void PatientWithoutZipCodeOrMedicalDetailsIsEditedKeepingUnsetGenderAndCountry()
        {
            // TestData.Patient registers no zip code and no medical details; -1 leaves gender and country unset.
            var staff = TestData.Patient();
            var self = TestData.Patient();
            // The same edit goes through the staff path (EditPatient) and the patient's own path
            // (UpdateProfile).
            var edit = new PatientModel { Gender = -1, Country = -1, Login = "marie", Password = "secret", UpdatedBy = TestData.AnneMartin, MedicalDetails = new PatientMedicalDetailsModel { Height = 170 } };
            Assert.Equal(ResponseCode.Success, new PatientServices().EditPatient(staff.Id, Token, TestData.AnneMartin, edit));
            Assert.Equal(ResponseCode.Success, new SignupServices().UpdateProfile(self.Id, edit));
            foreach (var p in new[] { staff, self })
            {
                new PatientServices().GetPatientByPatientId(p.Id, out var stored);
                // Both paths keep gender 2 and country 1 from registration, and create medical
                // details holding the height 170.
                Assert.Equal((2, 1, 170.0), (stored.Gender, stored.Country, stored.MedicalDetails.Height));
            }
            Assert.Equal(ResponseCode.Success, new PatientServices().EditPatientWithoutCyberen(staff.Id, Token, TestData.AnneMartin, new PatientModel { FirstName = "Local", Gender = -1, Country = -1 }));
            // The local-only edit also treats -1 as unset and keeps GEN_Id 2 and CNT_Id 1.
            Assert.Equal(("Local", 2, 1), (Row(staff.Id).PAT_FirstName, Row(staff.Id).GEN_Id, Row(staff.Id).CNT_Id));
        }

        [Fact]
        public void ProfilesOfPatientsWithoutMedicalDetailsAndOfUsersWithoutPatientRow()
        {
            var p = TestData.Patient();
            Assert.Equal(ResponseCode.Success, new SignupServices().GetProfileByUserId(p.UserId, out var profile));
            // With no medical details and no profile row, the height reads 0.0 and the language
            // reads as an empty string.
            Assert.Equal((p.Model.LastName, 0.0, ""), (profile.LastName, profile.Height, profile.Language));
            // Height given, weight not.
            new PatientServices().EditPatient(p.Id, Token, TestData.AnneMartin, new PatientModel { Gender = 2, Country = 1, Password = "", MedicalDetails = new PatientMedicalDetailsModel { Height = 170 } });
            Assert.Equal(ResponseCode.Success, new UserProfileServices().GetProfileByUserId(p.UserId, Token, out profile));
            Assert.Equal(ResponseCode.Success, new SignupServices().GetProfileByUserId(p.UserId, out var signupProfile));
            // Only the height was given, so both profile services report the weight as 0.0.
            Assert.Equal((170.0, 0.0, 170.0, 0.0), (profile.Height, profile.Weight, signupProfile.Height, signupProfile.Weight));
            // A back office user with role value 4 and no local patient row.
            Guid noRow = new BackOfficeUsers().SetUserDetails(new BackOfficeUserModel { LastName = "Norow", roleValue = 4 }, Token);
            Assert.Equal(ResponseCode.DataNotFound, new SignupServices().GetProfileByUserId(noRow, out _));
            // SignupServices refuses a user with no patient row, but UserProfileServices still
            // builds a profile from the back office account.
            Assert.Equal(ResponseCode.Success, new UserProfileServices().GetProfileByUserId(noRow, Token, out profile));
            Assert.Equal("Norow", profile.LastName);
            // No profile row to take the culture.
            Assert.Equal(ResponseCode.DataNotFound, new UserProfileServices().UpdateUserProfile(p.UserId, Token, new DoctorModel { Culture = "fr_FR", Password = "" }));
        }

        [Fact]
        public void RegistryRecordWithoutLocalRowOrRefusedSaveChangesNothing()
        {
            var p = TestData.Patient();
            // The registry holds a patient that has no local row: adding the same person is refused.
            var model = new PatientModel { FirstName = "Remote", LastName = "Only" + Guid.NewGuid().ToString("N").Substring(0, 10), DateOfBirth = new DateTime(1970, 1, 2), Gender = 1, Country = 1, UpdatedBy = TestData.AnneMartin, UpdatedDate = DateTime.UtcNow };
            // The registry record matches the model's names and birth date but has no local row.
            InRegistryOnly(new CyberenPatient { Firstname = model.FirstName, Name = model.LastName, Birthdate = model.DateOfBirth, Country = "Belgium", InstitutionId = 1 });
            // AddPatient finds the match in the registry with no local row for it, and returns
            // DataNotFound instead of creating a second record.
            Assert.Equal(ResponseCode.DataNotFound, new PatientServices().AddPatient(1, Token, model, out _, out _));
            // A local row whose registry record is gone: the registry refuses the save.
            var unitOfWork = new UnitOfWork.UnitOfWork();
            // Random.Next(99999) gives 0 to 99998, so the share id falls between 900000 and
            // 999998.
            var row = unitOfWork.PatientRepository.Add(new PAT_Patient { PAT_ShareId = 900000 + new Random().Next(99999), USR_ID = p.UserId, GEN_Id = 1, CNT_Id = 1, PAT_UpdatedDate = DateTime.UtcNow });
            unitOfWork.Commit();
            Assert.Equal(ResponseCode.ServiceUnavailable, new PatientServices().EditPatient(row.PAT_Id, Token, TestData.AnneMartin, new PatientModel { Gender = 1, Country = 1, ZipCode = 1000, Occupation = "Pilot", Password = "" }));
            Assert.Null(Row(row.PAT_Id).PAT_Occupation);
        }
    }
}
