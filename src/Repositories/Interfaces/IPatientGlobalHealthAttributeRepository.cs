/*
 * Adds an id lookup and an existence check to the PGA_PatientGlobalHealthAttribute base
 * repository, which already offers predicate-based FindBy.
 */
using JalneLia.Common;
using System.Linq.Expressions;

namespace JalneLia.Repositories.Interfaces
{
    public interface IPatientGlobalHealthAttributeRepository : IBaseRepository<PGA_PatientGlobalHealthAttribute>
    {
        PGA_PatientGlobalHealthAttribute GetById(int id);
        bool Exists(PGA_PatientGlobalHealthAttribute obj);
    }
}
