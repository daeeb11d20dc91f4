/*
 * Declares the repository over FRD_Fracture_Details, with only the members IBaseRepository gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IFractureDetailsRepository : IBaseRepository<FRD_Fracture_Details>
    {
    }
}
