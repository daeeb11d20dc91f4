/*
 * Adds an id lookup and two Object-typed detail queries, one over a list of consents and one for a
 * single consent id.
 */
using JalneLia.Common;
using System;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces
{
    public interface IConsentRepository : IBaseRepository<COS_Consent>
    {
        COS_Consent GetByConsentId(int id);
        IEnumerable<Object> GetConsentDetailList(List<COS_Consent> consents);
        IEnumerable<Object> GetConsentDetail(int consentId);
    }
}
