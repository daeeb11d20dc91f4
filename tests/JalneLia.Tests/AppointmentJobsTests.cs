/*
 * Books appointments through AppointmentServices and checks the results by reading rows back
 * through a fresh UnitOfWork, or by reading the mail files written during the test. Each booking
 * goes through Book, which builds its request with Model and asserts Success, so a failed booking
 * stops the test at the helper. Stored returns status, date and duration as one tuple so each
 * check is a single assertion. Tokens are compared as exact strings, so any other booking on the
 * same day would shift the expected counters.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using JalneLia.DTO;
using JalneLia.Services;
using Xunit;
using static JalneLia.Enumerations.EnumerationUtils;
using Status = JalneLia.Enumerations.Appointment.Status;

namespace JalneLia.Tests
{
    /// <summary>
    /// Appointment jobs (J9 to J11) through AppointmentServices, against SQLite and the stand-ins
    /// (doctors and institutions of stubs/backoffice.json). Each test books on its own day.
    /// </summary>
    public class AppointmentJobsTests
    {
        [Fact]
        public void BookingStoresTheDailyTokenAndAnamnesisAndMailsThePatient()
        {
            var patient = TestData.Patient("Booked");
            // Going back one second keeps mail files written in the same second as the start,
            // which a coarse file timestamp could otherwise place before it.
            var start = DateTime.UtcNow.AddSeconds(-1);
            // The expected token is the appointment date as yyyyMMdd, an underscore, the letter A
            // and a five-digit counter that starts at 00000 for the day's first booking.
            int id = Book(TestData.Doctor(TestData.AnneMartin), patient.Id, new DateTime(2031, 3, 4, 10, 0, 0), out long anamnesisId);
            using (var uow = new UnitOfWork.UnitOfWork())
            {
                var row = uow.AppointmentRepository.GetByAppointmentId(id);
                // Pending is expected because Model sends Pending unless a status is given.
                Assert.Equal(("20310304_A00000", anamnesisId, (int)Status.Pending), (row.APT_TOKEN, row.ANM_ID, row.APT_Status));
                Assert.Equal(patient.Id, uow.AnamnesisRepository.FindBy(a => a.ANM_ID == anamnesisId).Single().PAT_ID);
            }
            // With a time offset the mail gives the patient's time: "-01:30" moves 11:00 to 09:30.
            var offset = Model(TestData.Doctor(TestData.AnneMartin), patient.Id, new DateTime(2031, 3, 4, 11, 0, 0));
            offset.TimeDifference = "-01:30";
            // The offset request needs its own Success, because the last assertion looks for its
            // mail.
            Assert.Equal(ResponseCode.Success, new AppointmentServices().CreateAppointment(offset, Guid.NewGuid(), out _, out _));
            // Only files written since start are read, so mails left over from earlier runs in the
            // shared folder are not counted.
            var mails = Directory.GetFiles(ConfigurationManager.AppSettings["StubMailFolder"])
                .Where(f => File.GetLastWriteTimeUtc(f) >= start).Select(File.ReadAllText).ToList();
            // The first booking has no offset, so its mail shows the stored 10:00 in
            // day-month-year, 12-hour form; Single fails if another mail in the window shows the
            // same time.
            string mail = mails.Single(m => m.Contains("04-03-2031 10:00:00 AM"));
            Assert.Contains("To: patient@example.org", mail);
            Assert.Contains("Subject: Appointment proposal from Doctor Martin", mail);
            // The stored 11:00 plus the offset of minus one and a half hours gives 09:30, and
            // exactly one mail must carry that time.
            Assert.Single(mails, m => m.Contains("04-03-2031 09:30:00 AM"));
        }

        [Fact]
        public void OnlyALiveOverlappingBookingOfTheSameDoctorBlocksTheSlot()
        {
            int patient = TestData.Patient().Id, anne = TestData.Doctor(TestData.AnneMartin), paul = TestData.Doctor(TestData.PaulDurand);
            // With Model's default of 30 minutes, this booking holds 10:00 to 10:30 for the first
            // doctor.
            var ten = new DateTime(2032, 5, 6, 10, 0, 0);
            int first = Book(anne, patient, ten, out _);
            var services = new AppointmentServices();
            // The 10:15 request for 20 minutes starts inside 10:00–10:30, so it is refused.
            Assert.Equal(ResponseCode.DataAlreadyExists, services.CreateAppointment(Model(anne, patient, ten.AddMinutes(15), 20), Guid.NewGuid(), out _, out _));
            // The 09:50 request for 11 minutes ends at 10:01, one minute into the first booking,
            // so even a one-minute overlap is refused.
            Assert.Equal(ResponseCode.DataAlreadyExists, services.CreateAppointment(Model(anne, patient, ten.AddMinutes(-10), 11), Guid.NewGuid(), out _, out _));
            // Touching ends, another doctor: booked, and the day's token counts on.
            int touching = Book(anne, patient, ten.AddMinutes(30), out _);
            Book(paul, patient, ten, out _);
            // A cancelled or completed booking frees its slot.
            Assert.Equal(ResponseCode.Success, services.ConfirmAppointment(first, TestData.AnneMartin));
            Assert.Equal(ResponseCode.Success, services.CancelAppointment(first, "ill", TestData.AnneMartin));
            Assert.Equal(ResponseCode.Success, services.ConfirmAppointment(touching, TestData.AnneMartin));
            Assert.Equal(ResponseCode.Success, services.CompleteAppointment(touching, TestData.AnneMartin));
            // The 10:05 request for 30 minutes runs to 10:35, which overlaps both the cancelled
            // 10:00 booking and the completed 10:30 one, so it succeeds only if both statuses free
            // their slots.
            Book(anne, patient, ten.AddMinutes(5), out _);
            // Four tokens mean the two refused requests used no counter value, and the second
            // doctor's booking taking A00002 shows the counter is kept per day across doctors.
            using (var uow = new UnitOfWork.UnitOfWork())
                Assert.Equal(new[] { "20320506_A00000", "20320506_A00001", "20320506_A00002", "20320506_A00003" },
                    uow.AppointmentRepository.FindBy(a => a.PAT_ID == patient).OrderBy(a => a.APT_ID).Select(a => a.APT_TOKEN).ToArray());
        }

        [Fact]
        public void DailyTokenMovesToTheNextLetterAfter99999()
        {
            int patient = TestData.Patient().Id, anne = TestData.Doctor(TestData.AnneMartin);
            var day = new DateTime(2035, 1, 2, 8, 0, 0);
            using (var uow = new UnitOfWork.UnitOfWork())
            {
                // The row is added straight through the repository with the counter at its last
                // five-digit value. Because it is cancelled, it blocks no slot and only feeds the
                // counter.
                uow.AppointmentRepository.Add(new APT_Appointments { APT_TOKEN = "20350102_A99999", INS_ID = 1, DOC_ID = anne, PAT_ID = patient,
                    APT_Updated_By = TestData.AnneMartin, APT_Date = day, APT_UpdatedOn = DateTime.UtcNow, APT_Status = (int)Status.Cancel, APT_Duration = 30 });
                uow.Commit();
            }
            // Both bookings fall later on the day of the seeded row, so each one takes the next
            // token after it.
            int b0 = Book(anne, patient, day.AddHours(1), out _), b1 = Book(anne, patient, day.AddHours(2), out _);
            using (var uow = new UnitOfWork.UnitOfWork())
                Assert.Equal(new[] { "20350102_B00000", "20350102_B00001" },
                    new[] { b0, b1 }.Select(id => uow.AppointmentRepository.GetByAppointmentId(id).APT_TOKEN));
        }

        [Fact]
        public void AppointmentsAreListedAndViewedWithTheirNames()
        {
            var patient = TestData.Patient("Listed");
            int paul = TestData.Doctor(TestData.PaulDurand);
            var day = new DateTime(2033, 7, 8);
            int id = Book(paul, patient.Id, day.AddHours(9), out _);
            var services = new AppointmentServices();
            // Criteria left null are not applied; the others all hold.
            Assert.Equal(ResponseCode.Success, services.FilterAppointment(new SearchModel { PatientId = patient.Id, DoctorId = paul, FromDate = day, ToDate = day.AddDays(1) }, Guid.NewGuid(), out var filtered));
            // The response codes of the next two calls are not checked; only their empty results
            // are asserted.
            services.FilterAppointment(new SearchModel { PatientId = patient.Id, Status = (int)Status.Cancel }, Guid.NewGuid(), out var cancelled);
            // A FromDate of 10:00 on the booking day excludes the 09:00 booking, so the filter
            // compares the full time and not just the date.
            services.FilterAppointment(new SearchModel { PatientId = patient.Id, FromDate = day.AddHours(10) }, Guid.NewGuid(), out var later);
            Assert.Empty(cancelled.Concat(later));
            Assert.Equal(ResponseCode.Success, services.GetAppointmentDetails(id, Guid.NewGuid(), out var viewed));
            // Institution 1 is the one that Model always sends.
            Assert.Equal(ResponseCode.Success, services.GetAppointmentDetailsByPatientIdInstitutionId(patient.Id, 1, Guid.NewGuid(), out var byPatient));
            // The filter, the view by id and the view by patient and institution must all give the
            // same names, the status name and the notes.
            foreach (var appointment in new[] { filtered.Single(), viewed, byPatient.Single() })
                Assert.Equal((id, "Paul Durand", "Listed " + patient.Model.LastName, "Foot and Ankle Clinic", "New", "first visit"),
                    (appointment.Id, appointment.DoctorName, appointment.PatientName, appointment.InstitutionName, appointment.StatusName, appointment.AppointmentNotes));
        }

        [Fact]
        public void AppointmentIsConfirmedRescheduledEditedCompletedAndDeleted()
        {
            int patient = TestData.Patient().Id, anne = TestData.Doctor(TestData.AnneMartin);
            var nine = new DateTime(2034, 9, 10, 9, 0, 0);
            int id = Book(anne, patient, nine, out _), other = Book(anne, patient, nine.AddHours(2), out _);
            var services = new AppointmentServices();
            Guid user = TestData.AnneMartin;
            // A Pending booking can be neither completed nor cancelled; both calls answer
            // DataNotFound.
            Assert.Equal(ResponseCode.DataNotFound, services.CompleteAppointment(id, user));
            Assert.Equal(ResponseCode.DataNotFound, services.CancelAppointment(id, "pending", user));
            Assert.Equal(ResponseCode.Success, services.ConfirmAppointment(id, user));
            // Confirming twice fails, so confirmation only applies to a booking that is not yet
            // confirmed.
            Assert.Equal(ResponseCode.DataNotFound, services.ConfirmAppointment(id, user));
            // Rescheduling does not look at other bookings and asks for a confirmation again.
            Assert.Equal(ResponseCode.Success, services.RescheduleAppointment(id, Model(anne, patient, nine.AddHours(2), 45)));
            Assert.Equal(((int)Status.Pending, nine.AddHours(2), 45), Stored(id));
            // Editing does, and keeps the given status while date and duration stay the same.
            Assert.Equal(ResponseCode.DataAlreadyExists, services.EditAppointment(id, Model(anne, patient, nine.AddHours(2), 45)));
            Assert.Equal(ResponseCode.Success, services.EditAppointment(id, Model(anne, patient, nine, 45)));
            // Date and duration match the stored values, so only the status changes, and it takes
            // the given New.
            Assert.Equal(ResponseCode.Success, services.EditAppointment(id, Model(anne, patient, nine, 45, Status.New)));
            Assert.Equal(((int)Status.New, nine, 45), Stored(id));
            // Completing succeeds from the New status set by the edit.
            Assert.Equal(ResponseCode.Success, services.CompleteAppointment(id, user));
            // Once an appointment is completed, it can be neither cancelled nor rescheduled.
            Assert.Equal(ResponseCode.DataNotFound, services.CancelAppointment(id, "done", user));
            Assert.Equal(ResponseCode.DataNotFound, services.RescheduleAppointment(id, Model(anne, patient, nine, 30)));
            // Delete removes the row itself, so the lookup afterwards returns null.
            Assert.Equal(ResponseCode.Success, services.DeleteAppointment(other));
            using (var uow = new UnitOfWork.UnitOfWork())
                Assert.Null(uow.AppointmentRepository.GetByAppointmentId(other));
        }

        /// <summary>
        /// Uses a new service and a random Guid for each booking. The anamnesis id comes from the
        /// same call.
        /// </summary>
        private static int Book(int doctor, int patient, DateTime date, out long anamnesisId)
        {
            Assert.Equal(ResponseCode.Success, new AppointmentServices().CreateAppointment(Model(doctor, patient, date), Guid.NewGuid(), out int id, out anamnesisId));
            return id;
        }

        /// <summary>
        /// Throws a NullReferenceException if no row has the id, because the row is used without a
        /// check.
        /// </summary>
        private static (int, DateTime, int?) Stored(int id)
        {
            using (var uow = new UnitOfWork.UnitOfWork())
            {
                var row = uow.AppointmentRepository.GetByAppointmentId(id);
                return (row.APT_Status, row.APT_Date, row.APT_Duration);
            }
        }

        /// <summary>
        /// Institution 1, UpdatedBy and the notes are fixed. The listing test checks those notes,
        /// and Duration and Status can be overridden per call.
        /// </summary>
        private static AppointmentModel Model(int doctor, int patient, DateTime date, int duration = 30, Status status = Status.Pending) =>
            new AppointmentModel { DoctorId = doctor, PatientId = patient, InstitutionId = 1, AppointmentDate = date, Duration = duration,
                Status = (int)status, UpdatedBy = TestData.AnneMartin, AppointmentNotes = "first visit" };

        [Fact]
        public void EditWithoutADurationKeepsTheStoredOne()
        {
            int patient = TestData.Patient().Id, anne = TestData.Doctor(TestData.AnneMartin);
            var noon = new DateTime(2036, 2, 3, 12, 0, 0);
            int id = Book(anne, patient, noon, out _);
            var edit = Model(anne, patient, noon, status: Status.New);
            // A null duration must leave the stored 30 minutes in place, not clear it.
            edit.Duration = null;
            Assert.Equal(ResponseCode.Success, new AppointmentServices().EditAppointment(id, edit));
            Assert.Equal(((int)Status.New, noon, 30), Stored(id));
        }
    }
}
