using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Text;
using JalneLia.DTO;
using JalneLia.Enumerations;
using JalneLia.Services.Interfaces;
using JalneLia.UnitOfWork;

// SecondOpinionServices use to expose all Services related to SecondOpinion.
namespace JalneLia.Services
{
    /// <summary>
    /// Each instance owns one unit of work and one mail service; the entity added in
    /// CreateSecondOpinion is only persisted by this instance's Commit.
    /// </summary>
    public class SecondOpinionServices : ISecondOpinionServices
    {
        UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();

        MailServices _mailServices = new MailServices();

        /// <summary>
        /// Create a new entry in the second opinion table and send an email to doctor
        /// </summary>
        /// <param name="secondOpinion"> the second opinion email, notes,  and Id to create entry</param>
        /// <param name="secondOpinionId">the second opinionId out parameter</param>
        /// <returns>the ResponseCode</returns>
        public EnumerationUtils.ResponseCode CreateSecondOpinion(SecondOpinionModel secondOpinion, out int secondOpinionId)
        {
            try
            {
                // The report code is a fresh random Guid, so the link sent to the doctor cannot be
                // derived from the case or doctor ids.
                Guid reportCode = Guid.NewGuid();

                // The status always starts as New; nothing in this method moves it on.
                SOP_Second_Opinion createdNewEntry = _unitOfWork.SecondOpinionRepository.Add(new SOP_Second_Opinion
                {
                    CAS_ID = secondOpinion.CaseId,
                    DOC_ID = secondOpinion.DoctorId,
                    SOP_DoctorEmail = secondOpinion.DoctorEmail,
                    SOP_Notes = secondOpinion.Notes,
                    SOP_Status = (int)EnumerationUtils.SecondOpinionStatus.New,
                    SOP_ReportCode = reportCode,
                    SOP_UpdatedBy = secondOpinion.UpdatedBy
                });
                // Commit must run before reading SOP_ID, because the key is only filled in once
                // the row has been saved.
                _unitOfWork.Commit();
                secondOpinionId = createdNewEntry.SOP_ID;
                // Mail is sent after the commit, so a mail failure throws to the caller while the
                // row already exists with New status.
                SendSecondOpinionMail(reportCode, secondOpinion.DoctorEmail, secondOpinion.Notes);
                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Validate the secondopinion reportCode
        /// </summary>
        /// <param name="reportCode">the report Code</param>
        /// <param name="userId">the Report userId</param>
        /// <param name="caseId">the caseId out parameter</param>
        /// <returns>the ResponseCode</returns>
        public EnumerationUtils.ResponseCode ValidateReportCode(Guid reportCode, Guid userId, out int caseId)
        {
            try
            {
                var res = EnumerationUtils.ResponseCode.DataNotFound;
                caseId = 0;
                // The report code alone is not enough: the calling user must be a doctor, and the
                // code must belong to that same doctor.
                DOC_Doctor usrDoctor = _unitOfWork.DoctorRepository.FindBy(e => e.USR_Id == userId).FirstOrDefault();
                // A user with no doctor record gets DataNotFound with caseId 0, the same result as
                // an unknown code.
                if (usrDoctor != null)
                {
                    SOP_Second_Opinion existingSecondOpinion =
                        _unitOfWork.SecondOpinionRepository.FindBy(
                            x => x.SOP_ReportCode == reportCode && x.DOC_ID == usrDoctor.DOC_Id).FirstOrDefault();
                    if (existingSecondOpinion != null)
                    {
                        // On success caseId is the case of the first matching row; any other
                        // outcome leaves it at 0.
                        caseId = existingSecondOpinion.CAS_ID;
                        res = EnumerationUtils.ResponseCode.Success;
                    }
                }
                return res;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Send the second opinion request mail to the doctor
        /// </summary>
        /// <param name="reportCode">the report Code</param>
        /// <param name="email">the email to send mail</param>
        /// <param name="notes">the notes to send in mail</param>
        private void SendSecondOpinionMail(Guid reportCode, string email, string notes)
        {
            try
            {
                StringBuilder mailMessage = new StringBuilder();
                string requestUrl = ConfigurationManager.AppSettings["PatientWebURL"].ToString() + "/view_report/" + reportCode.ToString();
                //set the mail message
                mailMessage.Append("<div><table><tbody><tr></tr>");
                mailMessage.Append("<tr><td style=\"font-size: 17px;\">A request for second opinion has been created by a patient in Talvolix PatientWeb. Please click on the below link to view the report.</td></tr>");
                // The URL is built from configuration and a Guid, so it is inserted without
                // encoding.
                mailMessage.Append("<tr><td style=\"font-size: 17px;\"><a href=\"" + requestUrl + "\" target=\"_blank\" />" + requestUrl + "</td></tr>");
                //only add the notes section when second opinion notes are entered
                if (!string.IsNullOrEmpty(notes))
                {
                    // Notes are typed by the patient, so they are HTML-encoded before going into
                    // the mail body; null or empty notes leave out the whole row.
                    mailMessage.Append("<tr><td>Notes:- " + WebUtility.HtmlEncode(notes) + "</td></tr>");
                }
                mailMessage.Append("<tr><td>&nbsp;</td></tr>");
                mailMessage.Append("<tr><td style=\"font-size: 10px;\">This is an auto-generated e-mail. Please do not reply to this email.</td></tr>");
                mailMessage.Append("</tbody></table></div>");
                _mailServices.SendEmail(mailMessage.ToString(), email, "Second Opinion Request");
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
