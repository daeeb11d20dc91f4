/*
 * Checks jobs that go through the remote services: institution names looked up by id, the sign-up
 * mail with its link and inviting doctor, and adding a patient twice. Each test builds its own
 * inputs from fresh Guids, so the tests can run in any order. The mail test finds its message by
 * the link built from the fresh code.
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

namespace JalneLia.Tests
{
    /// <summary>
    /// Jobs that go through the remote services, answered by the stand-ins of stubs/ (tests/run
    /// starts them; the doctor and institutions come from stubs/backoffice.json).
    /// </summary>
    public class StubbedServicesTests
    {
        const string Doctor = "3f0b8c2e-5a1d-4e6b-9c71-0a1b2c3d4e01";

        [Fact]
        public void InstitutionNamesComeFromTheBackOffice()
        {
            Assert.Equal(ResponseCode.Success, new InstitutionServices().GetInstitutionNameByIds(new List<int> { 1, 2 }, Guid.NewGuid(), out var names));
            // The names come back keyed by institution id, so they are read by id rather than by
            // position.
            Assert.Equal(new[] { "Foot and Ankle Clinic", "North Sports Medicine Centre" }, new[] { names[1], names[2] });
        }

        [Fact]
        public void SignupMailCarriesTheLinkAndTheInvitingDoctor()
        {
            TestHost.Init();
            Guid code = Guid.NewGuid();
            // The inviting doctor is passed as a string; the mail subject is built from that
            // doctor's name.
            new PatientServices().SendSignupMail(code, "new.patient@example.org", Doctor);
            string link = ConfigurationManager.AppSettings["PatientWebURL"] + "/signup/" + code;
            // Unlike PatientAccountJobsTests.Mail, this test does no base64 decoding, so the link
            // must appear in the raw file text. Single requires exactly one matching file, which
            // the fresh code provides.
            string mail = Directory.GetFiles(ConfigurationManager.AppSettings["StubMailFolder"]).Select(File.ReadAllText).Single(m => m.Contains(link));
            Assert.Contains("To: new.patient@example.org", mail);
            Assert.Contains("Subject: Dr Martin has invited to join", mail);
        }

        [Fact]
        public void AddPatientCreatesTheRegistryPatientAndItsAccountOnce()
        {
            TestHost.Init();
            Guid token = Guid.NewGuid();
            // The first eight hex characters of the token make the last name new to the registry
            // on each run.
            var patient = new PatientModel { FirstName = "Marie", LastName = "Dupont " + token.ToString("N").Substring(0, 8), DateOfBirth = new DateTime(1980, 11, 3), Gender = 2, Country = 1, UpdatedBy = new Guid(Doctor), UpdatedDate = DateTime.UtcNow };
            Assert.Equal(ResponseCode.Success, new PatientServices().AddPatient(1, token, patient, out int patientId, out Guid userId));
            Assert.Equal(ResponseCode.Success, new PatientServices().GetPatientByPatientId(patientId, out PatientModel stored));
            Assert.Equal((patient.LastName, patient.DateOfBirth), (stored.LastName, stored.DateOfBirth));
            // The account created for the patient has the Patient role.
            Assert.Equal((int)Role.Patient, new Services.TalvolixBackOffice.RoleService().GetRoleValueByUserId(userId, token));
            // The registry search finds the same patient again, already in institution 1.
            Assert.Equal(ResponseCode.UserExistsInCurrentInstitution, new PatientServices().AddPatient(1, token, patient, out int againId, out Guid againUserId));
            Assert.Equal((patientId, userId), (againId, againUserId));
        }
    }
}
