/*
 * Case repository that adds an id lookup, an existence check, a search on three ids, and three
 * updates that return a DbContext.
 */
using JalneLia.Common;
using System;
using System.Collections.Generic;
using System.Data.Entity;

namespace JalneLia.Repositories.Interfaces
{
    public interface ICaseRepository : IBaseRepository<CAS_Case>
    {
        CAS_Case GetById(int id);

        bool Exists(CAS_Case obj);

        /// <summary>
        /// Each update targets one case by its int id and hands back a DbContext.
        /// </summary>
        DbContext UpdateIntuitimToken(int id, Guid intuitimToken);
        DbContext UpdateCaseClosed(int caseId);
        List<CAS_Case> GetBySourceDoctorInstitutionPatient(int sourceDocId, int instutionId, int patientId);
        DbContext UpdateIntuitimComputed(int id, string intuitimComputed);
    }
}
