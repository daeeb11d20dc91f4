/*
 * Tests the entity model and SQLite schema through UnitOfWork. One test covers a patient's save,
 * read, edit and delete with its gender and country lookups. The other covers the patient view and
 * the last-consultation attribute query. Each step opens its own UnitOfWork and commits before the
 * next one reads.
 */
using System;
using System.Linq;
using JalneLia.Enumerations;
using Xunit;

namespace JalneLia.Tests
{
    /// <summary>
    /// The model metadata, the SQLite schema and its lookup rows, through the UnitOfWork the
    /// services use.
    /// </summary>
    public class DatabaseTests
    {
        [Fact]
        public void PatientIsSavedReadEditedAndDeletedWithItsGenderAndCountry()
        {
            TestHost.Init();
            int id;
            using (var uow = new UnitOfWork.UnitOfWork())
            {
                // Belgium's id is taken from the seeded country rows rather than written as a
                // number.
                int belgium = uow.CountryRepository.FindBy(c => c.CNT_Name == "Belgium").Single().CNT_Id;
                var patient = uow.PatientRepository.Add(new PAT_Patient { PAT_LastName = "Peeters", GEN_Id = (int)EnumerationUtils.Gender.Female,
                    CNT_Id = belgium, USR_ID = Guid.NewGuid(), PAT_UpdatedDate = DateTime.UtcNow });
                uow.Commit();
                // The key is read after Commit, once the insert has assigned it.
                id = patient.PAT_Id;
            }
            using (var uow = new UnitOfWork.UnitOfWork())
            {
                var patient = uow.PatientRepository.GetById(id);
                Assert.Equal("Female", patient.GEN_Gender.GEN_Name);
                Assert.Equal("BEL", patient.CNT_Country.CNT_Iso3);
                // Within one UnitOfWork, both lookups return the same tracked instance.
                Assert.Same(patient, uow.PatientRepository.GetByUserId(patient.USR_ID));
                patient.PAT_City = "Namur";
                uow.PatientRepository.Edit(patient);
                uow.Commit();
            }
            using (var uow = new UnitOfWork.UnitOfWork())
            {
                var patient = uow.PatientRepository.GetById(id);
                Assert.Equal("Namur", patient.PAT_City);
                uow.PatientRepository.Delete(patient);
                uow.Commit();
                // After the delete is committed, the same UnitOfWork no longer finds the patient.
                Assert.Null(uow.PatientRepository.GetById(id));
            }
        }

        [Fact]
        public void PatientViewAndLastConsultationAttributesFollowTheLatestConsultation()
        {
            TestHost.Init();
            using (var uow = new UnitOfWork.UnitOfWork())
            {
                var patient = uow.PatientRepository.Add(new PAT_Patient { PAT_FirstName = "Anne", GEN_Id = 2, CNT_Id = 3,
                    USR_ID = Guid.NewGuid(), PAT_UpdatedDate = DateTime.UtcNow });
                uow.Commit();
                var latest = new DateTime(2024, 6, 1, 9, 30, 0);
                // Both consultations are added through the case's collection, one at the latest
                // date and one 30 days earlier, and are saved with it.
                var kase = uow.CaseRepository.Add(new CAS_Case { PAT_Id = patient.PAT_Id, STS_Id = (int)EnumerationUtils.CaseStatus.New,
                    CON_Consultation = { Consultation(latest, 2, 3), Consultation(latest.AddDays(-30), 1) } });
                uow.Commit();

                var row = uow.PatientViewRepository.FindBy(v => v.PAT_Id == patient.PAT_Id).Single();
                Assert.Equal(new object[] { "Anne", latest }, new object[] { row.PAT_FirstName, row.CON_Date });
                // Only the latest consultation's attributes come back, 2 then 3. The earlier
                // consultation's 1 is not among them.
                Assert.Equal(new double?[] { 2, 3 },
                    uow.ConsultationAttributeRepository.GetByLastConsultation(kase.CAS_Id).Select(a => a.COA_Value));
            }
        }

        /// <summary>
        /// COA_Order is the value cut to an int, so 2.0 gets order 2 and attributes sort with their
        /// values.
        /// </summary>
        private static CON_Consultation Consultation(DateTime date, params double[] values)
        {
            var consultation = new CON_Consultation { CON_Date = date };
            foreach (double value in values)
                consultation.COA_ConsultationAttribute.Add(new COA_ConsultationAttribute { COA_Value = value, COA_Order = (int)value });
            return consultation;
        }
    }
}
