using System;
using System.Net.Mail;
using System.Net;
using System.Configuration;

namespace JalneLia.Services
{
    public class MailServices
    {
        public void SendEmail(string emailBody, string userEmail, string subject)
        {
            try
            {
                using MailMessage mail = new MailMessage();
                using SmtpClient SmtpServer = new SmtpClient(ConfigurationManager.AppSettings["emailSMTP"]);

                string fromAddres = ConfigurationManager.AppSettings["emailFrom"];
                string fromName = ConfigurationManager.AppSettings["emailFromName"];
                string password = "<SMTP_PASSWORD>";
                mail.From = new MailAddress(fromAddres, fromName);

                mail.To.Add(userEmail);
                mail.Subject = subject;
                mail.Body = emailBody;
                mail.IsBodyHtml = true;
                SmtpServer.DeliveryMethod = SmtpDeliveryMethod.Network;
                SmtpServer.Port = int.Parse(ConfigurationManager.AppSettings["emailPort"]);
                SmtpServer.EnableSsl = true;
                SmtpServer.UseDefaultCredentials = false;
                SmtpServer.Credentials = new NetworkCredential(fromAddres, password);
                SmtpServer.Send(mail);
                
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
