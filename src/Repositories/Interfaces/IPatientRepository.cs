/*
 * Patient repository that adds lookups by int id and by user Guid, an existence check, an
 * int-returning GetShareId, and a list query by doctor and institution.
 */
using JalneLia.Common;
using System;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces
{
    public interface IPatientRepository : IBaseRepository<PAT_Patient>
    {
        PAT_Patient GetById(int id);
        bool Exists(PAT_Patient obj);

        int GetShareId(int id);
        List<PAT_Patient> GetByDoctorIdInstitutionId(int docId, int insId, Guid doctorUserId);
        PAT_Patient GetByUserId(Guid id);
    }
}
