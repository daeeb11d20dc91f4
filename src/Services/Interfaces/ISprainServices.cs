/*
 * Declares sprain operations with the same shape as IFractureService: create, read, list linked
 * surgeries and conservative treatments, and delete. Each delete method takes nullable long ids.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;
using System.Collections.Generic;

namespace JalneLia.Services.Interfaces
{
    internal interface ISprainServices
    {
        EnumerationUtils.ResponseCode CreateSprain(SprainModel sprain, out long id);
        EnumerationUtils.ResponseCode GetSprain(long id, out SprainModel result);
        EnumerationUtils.ResponseCode GetSprainSurgeries(long id, out List<SurgeryModel> surgery);
        EnumerationUtils.ResponseCode GetSprainTreatments(long id, out List<ConservativeTreatmentModel> treatment);
        EnumerationUtils.ResponseCode DeleteSprainSurgeries(long? sprainId, long? surgeryId);
        EnumerationUtils.ResponseCode DeleteSprainTreatments(long? sprainId, long? treatmentId);
        EnumerationUtils.ResponseCode DeleteSprain(long? sprainId);
    }
}
