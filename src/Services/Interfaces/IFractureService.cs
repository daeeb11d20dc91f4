/*
 * Declares fracture operations: create, read, list linked surgeries and conservative treatments,
 * and delete. The read methods take a plain long id, while every delete method takes nullable long
 * ids.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;
using System.Collections.Generic;

namespace JalneLia.Services.Interfaces
{
    internal interface IFractureService
    {
        EnumerationUtils.ResponseCode CreateFracture(FractureModel fracture, out long fractureId);
        EnumerationUtils.ResponseCode GetFracture(long fractureId, out FractureModel fractureResult);
        EnumerationUtils.ResponseCode GetFractureSurgeries(long id, out List<SurgeryModel> surgeryList);
        EnumerationUtils.ResponseCode GetFractureTreatments(long id, out List<ConservativeTreatmentModel> treatment);
        /// <summary>
        /// The two ids are separate nullable values, so either one can be passed as null at compile
        /// time.
        /// </summary>
        EnumerationUtils.ResponseCode DeleteFractureSurgeries(long? fractureId, long? surgeryId);
        EnumerationUtils.ResponseCode DeleteFractureTreatments(long? fractureId, long? treatmentId);
        EnumerationUtils.ResponseCode DeleteFracture(long? fractureId);
    }
}
