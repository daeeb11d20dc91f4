/*
 * Declares the repository over PRO_Prosthetic, with only the members IBaseRepository gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IProstheticRepository : IBaseRepository<PRO_Prosthetic>
    {
    }
}
