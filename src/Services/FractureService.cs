/*
 * Stores, reads and deletes fracture records with their detail rows, and passes the surgeries and
 * conservative treatments linked to a fracture to SurgeryServices and
 * ConservativeTreatmentServices. Creating inserts and commits the fracture first and reads back
 * its FRA_ID, then saves each detail row, surgery and treatment against that id. Reading combines
 * the fracture row, its detail rows and the lists from both helper services into one
 * FractureModel. Deleting runs the other way round: detail rows, then linked surgeries and
 * treatments, then the fracture row. Every repository write in this class is followed by its own
 * Commit rather than one commit at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalneLia.Enumerations;
using JalneLia.DTO;
using JalneLia.UnitOfWork;

namespace JalneLia.Services
{
    public class FractureService
    {
        /// <summary>
        /// Shared by all methods of this instance; each Commit here flushes whatever the
        /// repositories have staged on it.
        /// </summary>
        private readonly UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();
        private readonly SurgeryServices _surgeryServices = new SurgeryServices();
        private readonly ConservativeTreatmentServices _treatServices = new ConservativeTreatmentServices();

        /// <summary>
        /// Returns Success in every case that finishes, so failures reach the caller only as
        /// exceptions. Because each save commits on its own, an exception part way leaves the
        /// fracture and the rows saved so far in the store. FractureDetails is enumerated without a
        /// null check, so it must be at least an empty list.
        /// </summary>
        public EnumerationUtils.ResponseCode CreateFracture(FractureModel fracture, out long fractureId)
        {
            // The id comes back after SaveFracture's Commit and is used as the parent key for
            // every child saved below.
            var id = SaveFracture(fracture);
            foreach (var details in fracture.FractureDetails)
            {
                SaveFractureDetails(details, id, fracture.CreatedBy);
            }
            // Surgery and ConservativeTreatment are lists: null skips the step, and an empty list
            // saves nothing.
            if (fracture.Surgery != null)
            {
                SaveSurgery(fracture.Surgery, id);
            }
            if (fracture.ConservativeTreatment != null)
            {
                SaveTreatment(fracture.ConservativeTreatment, id);
            }
            fractureId = id;
            return EnumerationUtils.ResponseCode.Success;
        }

        /// <summary>
        /// Returns DataNotFound with an empty FractureModel when no fracture row matches. Otherwise
        /// it returns Success and ignores the result codes of the surgery and treatment lookups, so
        /// those two lists are whatever the helper services hand back through their out values.
        /// </summary>
        public EnumerationUtils.ResponseCode GetFracture(long fractureId, out FractureModel fractureResult)
        {
            var response = EnumerationUtils.ResponseCode.DataNotFound;
            var surgeryResult = new List<SurgeryModel>();
            var treatmentResult = new List<ConservativeTreatmentModel>();
            fractureResult = new FractureModel();
            var frac =
                _unitOfWork.FractureRepository.FindBy(e => e.FRA_ID == fractureId).ToList().FirstOrDefault();
            if (frac == null)
            {
                return response;
            }
            var fractureDetails = _unitOfWork.FractureDetailsRepository.FindBy(e => e.FRA_ID == fractureId).Select(
                e =>
                    new FractureDetailsModel(e))
                .ToList();
            fractureResult = new FractureModel(frac) { FractureDetails = fractureDetails };
            // get surgeries
            _surgeryServices.SurgeriesInFracture(fractureId, out surgeryResult);
            fractureResult.Surgery = surgeryResult;
            // get treatments
            _treatServices.TreatmentsInFracture(fractureId, out treatmentResult);
            fractureResult.ConservativeTreatment = treatmentResult;
            response = EnumerationUtils.ResponseCode.Success;
            return response;
        }

        public EnumerationUtils.ResponseCode GetFractureSurgeries(long id, out List<SurgeryModel> surgeryList)
        {
            return _surgeryServices.SurgeriesInFracture(id, out surgeryList);
        }

        public EnumerationUtils.ResponseCode GetFractureTreatments(long id, out List<ConservativeTreatmentModel> treatment)
        {
            return _treatServices.TreatmentsInFracture(id, out treatment);
        }

        /// <summary>
        /// Both ids deletes one surgery within that fracture. fractureId alone deletes every
        /// surgery of the fracture, surgeryId alone deletes that surgery by id, and with neither
        /// the result is DataNotFound.
        /// </summary>
        public EnumerationUtils.ResponseCode DeleteFractureSurgeries(long? fractureId, long? surgeryId)
        {
            EnumerationUtils.ResponseCode response;
            DeleteSurgery(fractureId, surgeryId, out response);
            return response;
        }

        public EnumerationUtils.ResponseCode DeleteFractureTreatments(long? fractureId, long? treatmentId)
        {
            EnumerationUtils.ResponseCode response;
            DeleteTreatment(fractureId, treatmentId, out response);
            return response;
        }

        /// <summary>
        /// Deletes children before the parent row: detail rows are deleted and committed first,
        /// then linked surgeries and treatments, and the fracture row last.
        /// </summary>
        public EnumerationUtils.ResponseCode DeleteFracture(long? fractureId)
        {
            var response = EnumerationUtils.ResponseCode.DataNotFound;
            var frac =
                _unitOfWork.FractureRepository.FindBy(e => e.FRA_ID == fractureId).FirstOrDefault();

            if (frac == null)
            {
                return response;
            }
            _unitOfWork.FractureDetailsRepository.DeleteWhere(e=> e.FRA_ID == fractureId);
            _unitOfWork.Commit();
            // Only checks whether the list is non-empty; the deletion looks the ids up again
            // through DeleteFractureSurgeries with a null surgery id.
            var surgeries = GetSurgeriesForFracture(fractureId);
            if (surgeries!=null && surgeries.Count>0)
            {
                DeleteFractureSurgeries(fractureId,null);
            }
            var treatments = GetTreatmentsForFracture(fractureId);
            if (treatments != null && treatments.Count > 0)
            {
                DeleteFractureTreatments(fractureId,null);
            }
            _unitOfWork.FractureRepository.DeleteWhere(e=> e.FRA_ID == fractureId);
            _unitOfWork.Commit();
            // Success is returned whatever the surgery and treatment deletions reported.
            response = EnumerationUtils.ResponseCode.Success;
            return response;
        }

        /// <summary>
        /// Checks the detail row by FRD_ID first, so a missing id returns DataNotFound instead of
        /// reaching UpdateFractureValue.
        /// </summary>
        public EnumerationUtils.ResponseCode UpdateFractureDetailValue(FractureDetailsModel updateFractureDetailsModel)
        {
            if (!_unitOfWork.FractureDetailsRepository.FindBy(e => e.FRD_ID == updateFractureDetailsModel.Id).Any())
                return EnumerationUtils.ResponseCode.DataNotFound;
            UpdateFractureValue(updateFractureDetailsModel);
            return EnumerationUtils.ResponseCode.Success;
        }

        /// <summary>
        /// The second argument becomes FRA_ID, the parent fracture of the new detail row, and
        /// updatedBy becomes FRD_CreatedBy. Returns Success in every case that finishes.
        /// </summary>
        public EnumerationUtils.ResponseCode SavefractureDetails(FractureDetailsModel saveFractureDetails, long fractureDetailId, Guid updatedBy)
        {
            SaveFractureDetails(saveFractureDetails, fractureDetailId, updatedBy);
            return EnumerationUtils.ResponseCode.Success;
        }

        private long SaveFracture(FractureModel fracture)
        {
            // Update fields stay null on insert, and the creation time is taken here in UTC, not
            // from the model.
            var fra = new FRA_Fracture
            {
                SIG_UniqueID = fracture.SignUniqueId,
                FRA_CreatedBy = fracture.CreatedBy,
                FRA_CreatedOn = DateTime.UtcNow,
                FRA_UpdatedBy = null,
                FRA_UpdatedOn = null
            };
            var savedFracture = _unitOfWork.FractureRepository.Add(fra);
            _unitOfWork.Commit();
            return savedFracture.FRA_ID;
        }

        private void SaveFractureDetails(FractureDetailsModel details, long id, Guid? createdBy)
        {
            // The row is linked to the fracture through FRA_ID and carries the sign id, sign-value
            // id and value from the model. The creator comes from the caller, not from the detail
            // model.
            var fraDetails = new FRD_Fracture_Details
            {
                FRA_ID = id,
                SIG_UniqueID = details.SignUniqueId,
                FRD_CreatedBy = createdBy,
                FRD_CreatedOn = DateTime.UtcNow,
                FRD_UpdatedBy = null,
                FRD_UpdatedOn = null,
                FRD_Value = details.FractureValue,
                SVA_UniqueID = details.SignValueUniqueId
            };
            _unitOfWork.FractureDetailsRepository.Add(fraDetails);
            _unitOfWork.Commit();
        }

        /// <summary>
        /// Sets FractureId on each caller-supplied model before CreateSurgery, so the caller's
        /// objects are changed. The new surgery id and the result code are discarded.
        /// </summary>
        private void SaveSurgery(List<SurgeryModel> surgeries, long fractureId)
        {
            long id;
            foreach (var surgery in surgeries)
            {
                surgery.FractureId = fractureId;
                _surgeryServices.CreateSurgery(surgery, out id);
            }
        }

        /// <summary>
        /// Same as SaveSurgery for treatments: it stamps FractureId on each model and discards the
        /// new id and the code.
        /// </summary>
        private void SaveTreatment(List<ConservativeTreatmentModel> treatments, long id)
        {
            long treatId;
            foreach (var treat in treatments)
            {
                treat.FractureId = id;
                _treatServices.CreateTreatment(treat, out treatId);
            }
        }

        private void DeleteSurgery(long? fractureId, long? surgeryId, out EnumerationUtils.ResponseCode response)
        {
            response = EnumerationUtils.ResponseCode.DataNotFound;
            // With both ids the code of the single delete is returned at once.
            if (fractureId.HasValue && surgeryId.HasValue)
            {
                response = _surgeryServices.DeleteSingleSurgeryInFracture(surgeryId.Value, fractureId.Value);
                return;
            }
            // In the whole-fracture case, response ends up holding only the last surgery's result
            // code. With no surgeries it stays DataNotFound.
            if (fractureId.HasValue)
            {
                var surgeries = GetSurgeriesForFracture(fractureId);
                foreach (var surgery in surgeries)
                {
                    response = _surgeryServices.DeleteSurgery(surgery);
                }
            }
            else if (surgeryId.HasValue)
            {
                response = _surgeryServices.DeleteSurgery(surgeryId.Value);
            }
        }

        /// <summary>
        /// Same branching as DeleteSurgery, applied to treatments, with the same last-result-wins
        /// rule for a whole fracture.
        /// </summary>
        private void DeleteTreatment(long? fractureId, long? treatmentId, out EnumerationUtils.ResponseCode response)
        {
            response = EnumerationUtils.ResponseCode.DataNotFound;
            if (fractureId.HasValue && treatmentId.HasValue)
            {
                response = _treatServices.DeleteSingleTreatmentInFracture(treatmentId.Value, fractureId.Value);
                return;
            }
            if (fractureId.HasValue)
            {
                var treatments = GetTreatmentsForFracture(fractureId);
                foreach (var treat in treatments)
                {
                    response = _treatServices.DeleteTreatment(treat);
                }
            }
            else if (treatmentId.HasValue)
            {
                response = _treatServices.DeleteTreatment(treatmentId.Value);
            }
        }

        /// <summary>
        /// Returns an empty list, never null, when fractureId is null or the lookup does not report
        /// Success, so callers can enumerate it directly.
        /// </summary>
        private List<long> GetSurgeriesForFracture(long? fractureId)
        {
            var surgeries = new List<SurgeryModel>();
            var surgeryIds = new List<long>();
            if (fractureId != null && _surgeryServices.SurgeriesInFracture(fractureId.Value, out surgeries) == EnumerationUtils.ResponseCode.Success)
            {
                surgeryIds = surgeries.Select(e => e.Id).ToList();
            }
            return surgeryIds;
        }

        /// <summary>
        /// Same as GetSurgeriesForFracture, for treatments.
        /// </summary>
        private List<long> GetTreatmentsForFracture(long? fractureId)
        {
            var treatment = new List<ConservativeTreatmentModel>();            
            var treatmentIds = new List<long>();
            if (fractureId != null && _treatServices.TreatmentsInFracture(fractureId.Value, out treatment) == EnumerationUtils.ResponseCode.Success)
            {
                treatmentIds = treatment.Select(e => e.Id).ToList();
            }
            return treatmentIds;
        }

        /// <summary>
        /// A missing row is skipped without error, but Commit still runs. UpdateFractureDetailValue
        /// checks that the row exists before calling this.
        /// </summary>
        private void UpdateFractureValue(FractureDetailsModel detail)
        {
            var fractureDetail = this._unitOfWork.FractureDetailsRepository.FindBy(e => e.FRD_ID == detail.Id).FirstOrDefault();
            if (fractureDetail != null)
            {
                fractureDetail.FRD_Value = detail.FractureValue;
                fractureDetail.FRD_UpdatedOn = DateTime.UtcNow;
                fractureDetail.FRD_UpdatedBy = detail.UpdatedBy;
                this._unitOfWork.FractureDetailsRepository.Edit(fractureDetail);
            }
            this._unitOfWork.Commit();
        }
    }
}
