/*
 * Declares the repository over AFM_AnamnesisFootModel, with only the members IBaseRepository
 * gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IAnamnesisFootModelRepository : IBaseRepository<AFM_AnamnesisFootModel>
    {
    }
}
