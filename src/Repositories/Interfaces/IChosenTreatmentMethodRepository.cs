/*
 * Adds an existence check to the CTM_ChosenTreatmentMethod repository, plus an entity-id lookup
 * that returns a list rather than one row.
 */
using JalneLia.Common;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces
{
    public interface IChosenTreatmentMethodRepository : IBaseRepository<CTM_ChosenTreatmentMethod>
    {
        List<CTM_ChosenTreatmentMethod> GetByEntityId(int id);
        bool Exists(CTM_ChosenTreatmentMethod obj);
    }
}
