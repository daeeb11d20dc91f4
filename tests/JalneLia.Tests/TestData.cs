/*
 * Provides rows that many tests start from. Doctor returns the local DOC_Doctor id of a back
 * office user, adding the row only when no row for that user exists yet. Patient registers a new
 * patient in institution 1 through AddPatient. Both call TestHost.Init first, so the database
 * exists before they touch it.
 */
using System;
using JalneLia.DTO;
using JalneLia.Services;
using Xunit;
using static JalneLia.Enumerations.EnumerationUtils;

namespace JalneLia.Tests
{
    /// <summary>
    /// Rows that many jobs start from: doctors of stubs/backoffice.json and registered patients.
    /// </summary>
    public static class TestData
    {
        /// <summary>
        /// Fixed back office user ids. Tests treat them as doctors, and AnneMartin also serves as
        /// UpdatedBy on new patients.
        /// </summary>
        public static readonly Guid AnneMartin = new Guid("3f0b8c2e-5a1d-4e6b-9c71-0a1b2c3d4e01");
        public static readonly Guid PaulDurand = new Guid("3f0b8c2e-5a1d-4e6b-9c71-0a1b2c3d4e02");

        /// <summary>The DOC_Doctor row of a back office doctor, added once.</summary>
        public static int Doctor(Guid userId)
        {
            TestHost.Init();
            var unitOfWork = new UnitOfWork.UnitOfWork();
            // When rows for the user already exist, the first one the repository yields is
            // returned, so repeated calls do not add duplicates.
            foreach (var doctor in unitOfWork.DoctorRepository.FindBy(d => d.USR_Id == userId)) return doctor.DOC_Id;
            // The doctor is recorded as its own updater.
            var added = unitOfWork.DoctorRepository.Add(new DOC_Doctor { USR_Id = userId, DOC_UpdatedBy = userId, DOC_UpdatedDate = DateTime.UtcNow });
            unitOfWork.Commit();
            return added.DOC_Id;
        }

        /// <summary>A new patient of institution 1, registered through PatientServices.AddPatient.</summary>
        public static (int Id, Guid UserId, PatientModel Model) Patient(string firstName = "Marie")
        {
            TestHost.Init();
            var patient = new PatientModel { FirstName = firstName, LastName = "Test" + Guid.NewGuid().ToString("N").Substring(0, 10), DateOfBirth = new DateTime(1980, 11, 3), Email = "patient@example.org", Gender = 2, Country = 1, UpdatedBy = AnneMartin, UpdatedDate = DateTime.UtcNow };
            // Each call uses a new random token and asserts success, so a failed registration
            // stops the calling test here.
            Assert.Equal(ResponseCode.Success, new PatientServices().AddPatient(1, Guid.NewGuid(), patient, out int id, out Guid userId));
            return (id, userId, patient);
        }
    }
}
