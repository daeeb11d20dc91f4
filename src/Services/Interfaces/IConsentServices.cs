/*
 * Declares consent handling: filtering, reading, approving, rejecting, describing, deleting,
 * adding, mailing and attaching a document. Each method reports a ResponseCode status.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace JalneLia.Services.Interfaces
{
    internal interface IConsentServices
    {
        /// <summary>
        /// The filter is an expression over COS_Consent records, and the matches come back as
        /// ConsentModel objects in the out list.
        /// </summary>
        EnumerationUtils.ResponseCode FilterConsent(Expression<Func<COS_Consent, bool>> predicate, Guid token, out List<ConsentModel> resultConsent);
        EnumerationUtils.ResponseCode GetConsentDetailsByConsentId(int consentId, Guid token, out ConsentModel consent);
        EnumerationUtils.ResponseCode ApproveConsent(int consentId, System.Guid userId);
        EnumerationUtils.ResponseCode RejectConsent(int consentId, string rejectReason, System.Guid userId);
        EnumerationUtils.ResponseCode AddDescription(int consentId, string description, System.Guid userId);
        EnumerationUtils.ResponseCode DeleteConsent(int consentId);
        /// <summary>
        /// One call can yield several consent ids, and the out List&lt;int&gt; has the same type
        /// that SendConsentMail accepts.
        /// </summary>
        EnumerationUtils.ResponseCode AddConsent(Guid sourceDoctorUserId, Guid destinationDoctorUserId, int institutionId, Guid userId, out List<int> consentId);
        /// <summary>
        /// Takes names as plain strings rather than ids, so callers resolve the doctor and
        /// institution names before mailing.
        /// </summary>
        EnumerationUtils.ResponseCode SendConsentMail(string sourceDoctorName, string destinationDoctorName, string institutionName, List<int> consentIdList);
        EnumerationUtils.ResponseCode UpdateConsentDocument(int consentId, System.Guid userId, string documentPath);
    }
}
