/*
 * Declares the repository over PRD_Prosthetic_Details, with only the members IBaseRepository
 * gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IProstheticDetailsRepository : IBaseRepository<PRD_Prosthetic_Details>
    {
    }
}
