/*
 * Adds to the ANM_Anamnesis repository one list query keyed by 64-bit anamnesis and patient ids.
 */
using JalneLia.Common;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces
{
    public interface IAnamnesisRepository : IBaseRepository<ANM_Anamnesis>
    {
        List<ANM_Anamnesis> GetAnamnesisList(long anamnesisId, long patientId);
    }
}
