/*
 * Sends one HTML email over SMTP with SSL on, taking host, port, sender address and sender name
 * from app settings. The sender address is also the SMTP user name. Exceptions propagate to the
 * caller, including those from a missing or non-numeric emailPort.
 */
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
                using SmtpClient smtpClient = new SmtpClient(ConfigurationManager.AppSettings["emailSMTP"]);

                string fromAddress = ConfigurationManager.AppSettings["emailFrom"];
                string fromName = ConfigurationManager.AppSettings["emailFromName"];
                string password = "<SMTP_PASSWORD>";
                mail.From = new MailAddress(fromAddress, fromName);

                // MailAddressCollection.Add throws on an empty or malformed address, and a
                // comma-separated string adds several recipients.
                mail.To.Add(userEmail);
                mail.Subject = subject;
                mail.Body = emailBody;
                mail.IsBodyHtml = true;
                smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                smtpClient.Port = int.Parse(ConfigurationManager.AppSettings["emailPort"]);
                smtpClient.EnableSsl = true;
                smtpClient.UseDefaultCredentials = false;
                smtpClient.Credentials = new NetworkCredential(fromAddress, password);
                // Send blocks until the server accepts or rejects the message. The using
                // declarations dispose the client and the message when the try block exits.
                smtpClient.Send(mail);
                
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
