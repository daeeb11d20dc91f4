/*
 * Declares creating a second opinion, with its int id returned through out.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;

namespace JalneLia.Services.Interfaces
{
    internal interface ISecondOpinionServices
    {
        EnumerationUtils.ResponseCode CreateSecondOpinion(SecondOpinionModel secondOpinion, out int secondOpinionId);
    }
}
