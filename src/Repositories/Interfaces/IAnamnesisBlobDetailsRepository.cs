/*
 * Declares the repository over ANB_Anamnesis_BlobDetails, with only the members IBaseRepository
 * gives.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IAnamnesisBlobDetailsRepository : IBaseRepository<ANB_Anamnesis_BlobDetails>
    {
    }
}
