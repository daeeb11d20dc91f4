using System;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace JalneLia.Tests
{
    /// <summary>
    /// Does the host's part once per run: a fresh database file made from the shipped script, in
    /// the folder that |DataDirectory| names, and trust in the mail stand-in's certificate.
    /// </summary>
    public static class TestHost
    {
        private static readonly object Gate = new object();
        private static bool _ready;

        public static string BaseDirectory => AppDomain.CurrentDomain.BaseDirectory;

        public static void Init()
        {
            lock (Gate)
            {
                if (_ready) return;
                AppDomain.CurrentDomain.SetData("DataDirectory", BaseDirectory);
                string db = Path.Combine(BaseDirectory, "talvolix.db");
                if (File.Exists(db)) File.Delete(db);
                using (var connection = new SQLiteConnection("Data Source=" + db))
                {
                    connection.Open();
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = File.ReadAllText(Path.Combine(BaseDirectory, "TalvolixPatientDB.sql"));
                        command.ExecuteNonQuery();
                    }
                }
                // The mail stand-in starts TLS with the certificate it wrote to tls/smtp.crt in the
                // StubMailFolder folder at its start: that one is trusted besides those that validate.
                string stubCertificate = Path.Combine(ConfigurationManager.AppSettings["StubMailFolder"], "tls", "smtp.crt");
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == SslPolicyErrors.None
                    || certificate != null && File.Exists(stubCertificate) && certificate.GetRawCertData().SequenceEqual(new X509Certificate2(stubCertificate).GetRawCertData());
                _ready = true;
            }
        }
    }
}
