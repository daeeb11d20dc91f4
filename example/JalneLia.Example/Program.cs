using System;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using JalneLia;
using JalneLia.DTO;
using JalneLia.Services;
using static JalneLia.Enumerations.EnumerationUtils;

namespace JalneLia.Example
{
    /// <summary>
    /// Does the host's part: the database file made from the shipped script when it is missing, trust
    /// in the mail stand-in's certificate, a doctor row for a back office doctor, then a patient
    /// registered and booked with that doctor.
    /// </summary>
    public static class Program
    {
        static readonly Guid AnneMartin = new Guid("3f0b8c2e-5a1d-4e6b-9c71-0a1b2c3d4e01");
        const int Institution = 1;

        public static void Main()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            AppDomain.CurrentDomain.SetData("DataDirectory", baseDir);
            string db = Path.Combine(baseDir, "talvolix.db");
            if (!File.Exists(db))
                using (var connection = new SQLiteConnection("Data Source=" + db))
                {
                    connection.Open();
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = File.ReadAllText(Path.Combine(baseDir, "TalvolixPatientDB.sql"));
                        command.ExecuteNonQuery();
                    }
                }
            // The mail stand-in starts TLS with the certificate it wrote to tls/smtp.crt in the
            // StubMailFolder folder at its start: that one is trusted besides those that validate.
            string stubCertificate = Path.Combine(ConfigurationManager.AppSettings["StubMailFolder"], "tls", "smtp.crt");
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == SslPolicyErrors.None
                || certificate != null && File.Exists(stubCertificate) && certificate.GetRawCertData().SequenceEqual(new X509Certificate2(stubCertificate).GetRawCertData());
            Guid token = Guid.NewGuid();

            // The doctor: Anne Martin of stubs/backoffice.json gets her DOC_Doctor row once.
            var doctors = new DoctorServices();
            if (doctors.DoctorUserIdExists(AnneMartin, out DoctorModel doctor) != ResponseCode.Success)
                doctors.AddDoctor(token.ToString(), new DoctorModel { UserId = AnneMartin }, out int _);
            doctors.DoctorUserIdExists(AnneMartin, out doctor);
            Console.WriteLine($"Doctor: id {doctor.Id}, back office user {doctor.UserId}");

            var patient = new PatientModel { FirstName = "Marie", LastName = "Dupont", DateOfBirth = new DateTime(1980, 11, 3), Email = "marie.dupont@example.org", Gender = 2, Country = 1, UpdatedBy = AnneMartin, UpdatedDate = DateTime.UtcNow };
            var code = new PatientServices().AddPatient(Institution, token, patient, out int patientId, out Guid patientUserId);
            new PatientServices().GetPatientByPatientId(patientId, out PatientModel stored);
            Console.WriteLine($"AddPatient: {code}; patient {patientId}: {stored.FirstName} {stored.LastName}, born {stored.DateOfBirth:yyyy-MM-dd}, account {patientUserId}");

            // The first free half hour from tomorrow 09:00, then the same slot once more.
            var appointments = new AppointmentServices();
            var slot = DateTime.Today.AddDays(1).AddHours(9);
            AppointmentModel Booking() => new AppointmentModel { InstitutionId = Institution, DoctorId = doctor.Id, PatientId = patientId, AppointmentDate = slot, Duration = 30, Status = (int)AppointmentStatus.New, UpdatedBy = AnneMartin, AppointmentNotes = "First visit" };
            while ((code = appointments.CreateAppointment(Booking(), token, out int appointmentId, out long _)) == ResponseCode.DataAlreadyExists)
                slot = slot.AddMinutes(30);
            Console.WriteLine($"CreateAppointment {slot:yyyy-MM-dd HH:mm}: {code}");
            Console.WriteLine($"CreateAppointment {slot:yyyy-MM-dd HH:mm} again: {appointments.CreateAppointment(Booking(), token, out int _, out long _)}");

            var search = new SearchModel { DoctorId = doctor.Id, PatientId = patientId, InstitutionId = 0, Status = 0 };
            Console.WriteLine($"FilterAppointment: {appointments.FilterAppointment(search, token, out var list)}");
            foreach (var a in list)
                Console.WriteLine($"  #{a.Id} {a.Token} {a.AppointmentDate:yyyy-MM-dd HH:mm} {a.Duration} min, {a.StatusName}: {a.PatientName} with Dr {a.DoctorName} at {a.InstitutionName}");
        }
    }
}
