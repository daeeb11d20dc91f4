using JalneLia.DTO;
using JalneLia.Enumerations;
using JalneLia.UnitOfWork;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalneLia.Services
{
    public class SprainServices
    {
        /// <summary>
        /// Each service instance opens its own unit of work, so changes made through this class and
        /// through the two helper services are committed in separate units, not as one transaction.
        /// </summary>
        private readonly UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();
        /// <summary>
        /// The surgery and treatment helpers keep their own units of work, so a sprain row can be
        /// committed before its surgeries or treatments fail to save.
        /// </summary>
        private readonly SurgeryServices _surgeryServices = new SurgeryServices();
        private readonly ConservativeTreatmentServices _treatServices = new ConservativeTreatmentServices();

        #region PUBLIC METHODS

        /// <summary>
        /// Create sprain with Surgery and Treatments
        /// </summary>
        /// <param name="sprain">Model containing details of sprain information</param>
        /// <param name="id">To catch id of saved sprain</param>
        /// <returns>Response Code</returns>
        public EnumerationUtils.ResponseCode CreateSprain(SprainModel sprain, out long id)
        {
            // The sprain must be saved and committed first, because its generated SPR_ID becomes
            // the foreign key for every detail, surgery and treatment written after it.
            var sprainId = SaveSprain(sprain);

            // SprainDetails is enumerated without a null check, so callers must pass an empty list
            // rather than null when there are no details.
            foreach (var detail in sprain.SprainDetails)
            {
                // Every detail takes the sprain's CreatedBy, not a value of its own, and is
                // committed one row at a time.
                SaveSprainDetails(detail, sprainId, sprain.CreatedBy);
            }

            // Surgery and ConservativeTreatment are optional lists; null skips them, and an empty
            // list saves nothing.
            if (sprain.Surgery != null)
            {
                SaveSurgery(sprain.Surgery, sprainId);
            }

            if (sprain.ConservativeTreatment != null)
            {
                SaveTreatment(sprain.ConservativeTreatment, sprainId);
            }

            // The out id is assigned only after every save has returned, so an exception part way
            // through leaves earlier rows committed and the caller without an id.
            id = sprainId;
            return EnumerationUtils.ResponseCode.Success;
        }

        /// <summary>
        /// Get the sprain information for particula Id
        /// </summary>
        /// <param name="id">Sprain Id</param>
        /// <param name="result">To return response</param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetSprain(long id, out SprainModel result)
        {
            EnumerationUtils.ResponseCode returnvalue = EnumerationUtils.ResponseCode.DataNotFound;
            List<SurgeryModel> surgMods = new List<SurgeryModel>();
            List<ConservativeTreatmentModel> treatMods = new List<ConservativeTreatmentModel>();
            result = new SprainModel();

            // ToList runs the query and loads the rows before FirstOrDefault picks the first one,
            // so at most one sprain is used even if the filter matched more.
            var sprain = _unitOfWork.SprainRepository.FindBy(e => e.SPR_ID == id).ToList().FirstOrDefault();
            // On a miss the out value is an empty SprainModel, not null, and the code is
            // DataNotFound.
            if (sprain == null)
                return returnvalue;

            var sprainDetails = _unitOfWork.SprainDetailsRepository.FindBy(e => e.SPR_ID == id).Select(e => new SprainDetailsModel(e)).ToList();
            result = new SprainModel(sprain) { SprainDetails = sprainDetails };

            // The response code is ignored; a sprain with no surgeries still yields an empty list,
            // because the helper always assigns its out list.
            _surgeryServices.SurgeriesInSprain(id, out surgMods);
            result.Surgery = surgMods;

            // The treatment code is ignored for the same reason, so a missing treatment never
            // turns the overall result into DataNotFound.
            _treatServices.TreatmentsInSprain(id, out treatMods);
            result.ConservativeTreatment = treatMods;

            returnvalue = EnumerationUtils.ResponseCode.Success;
            return returnvalue;
        }

        /// <summary>
        /// Get Surgeries for a sprain
        /// </summary>
        /// <param name="id">Sprain Id</param>
        /// <param name="surgery">To fetch Surgery response</param>
        /// <returns>Response code</returns>
        public EnumerationUtils.ResponseCode GetSprainSurgeries(long id, out List<SurgeryModel> surgery)
        {
            return _surgeryServices.SurgeriesInSprain(id, out surgery);
        }

        /// <summary>
        /// Get Treatments of the sprain
        /// </summary>
        /// <param name="id">Sprain Id</param>
        /// <param name="treatment">To fetch Treatment response</param>
        /// <returns>Response code</returns>
        public EnumerationUtils.ResponseCode GetSprainTreatments(long id, out List<ConservativeTreatmentModel> treatment)
        {
            return _treatServices.TreatmentsInSprain(id, out treatment);
        }

        /// <summary>
        /// Deleting Surgery
        /// The method need one id at a time either sprain or surgery
        /// If sprain ID is provided then surgery with the sprain id will be delete
        /// If surgery Id is provide then only particular surgery is deleted
        /// If both are provided only that surgery within the sprain is deleted
        /// </summary>
        /// <param name="sprainId">Sprain Id</param>
        /// <param name="surgeryId">Surgery Id</param>
        /// <returns>Response code</returns>
        public EnumerationUtils.ResponseCode DeleteSprainSurgeries(long? sprainId, long? surgeryId)
        {
            EnumerationUtils.ResponseCode response = EnumerationUtils.ResponseCode.DataNotFound;
            // The response starts as DataNotFound and keeps that value when both ids are null,
            // since DeleteSurgery then matches no branch.
            DeleteSurgery(sprainId, surgeryId, out response);
            return response;
        }

        /// <summary>
        /// Treatmnet deletion
        /// The method need one id at a time either sprain or treatment
        /// If sprain ID is provided then Treatment with the sprain id will be deleted
        /// If Treatment Id is provide then only particular treatment is deleted
        /// If both are provided a single treatment within the sprain is deleted
        /// </summary>
        /// <param name="sprainId"></param>
        /// <param name="treatmentId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode DeleteSprainTreatments(long? sprainId, long? treatmentId)
        {
            EnumerationUtils.ResponseCode response = EnumerationUtils.ResponseCode.DataNotFound;
            DeleteTreatment(sprainId, treatmentId, out response);
            return response;
        }

        /// <summary>
        /// Delete method for Sprain
        /// Delete Sprain will delete all the Surgeries and Treatments associated with the sprain id
        /// </summary>
        /// <param name="sprainId">Sprain ID to be deleted</param>
        /// <returns>Response code</returns>
        public EnumerationUtils.ResponseCode DeleteSprain(long? sprainId)
        {
            EnumerationUtils.ResponseCode returnvalue = EnumerationUtils.ResponseCode.DataNotFound;
            // The existence check runs before any delete, so an unknown id returns DataNotFound
            // and no rows are touched.
            if (_unitOfWork.SprainRepository.FindBy(e => e.SPR_ID == sprainId).FirstOrDefault() == null)
                return returnvalue;

            // Detail rows are removed and committed before the parent sprain row, so child rows
            // that point at it are gone first.
            _unitOfWork.SprainDetailsRepository.DeleteWhere(e => e.SPR_ID == sprainId);
            _unitOfWork.Commit();

            // Surgeries are looked up again here only to skip the delete call when there are none;
            // the list values themselves are not used.
            var surgeryList = GetSurgeriesForSprain(sprainId);
            if (surgeryList != null && surgeryList.Count > 0)
            {
                // Passing a null surgery id selects the branch that deletes every surgery of this
                // sprain, each with its own detail rows.
                DeleteSprainSurgeries(sprainId, null);
            }

            var treatmentList = GetTreatmentsForSprain(sprainId);
            if (treatmentList != null && treatmentList.Count > 0)
            {
                // A null treatment id selects the branch that deletes every treatment of this
                // sprain.
                DeleteSprainTreatments(sprainId, null);
            }

            // The sprain row is deleted last, after its details, surgeries and treatments, so no
            // remaining row still refers to it.
            _unitOfWork.SprainRepository.DeleteWhere(e => e.SPR_ID == sprainId);
            _unitOfWork.Commit();

            returnvalue = EnumerationUtils.ResponseCode.Success;
            return returnvalue;
        }

        /// <summary>
        /// For QR code section
        /// Updating Sprain event value
        /// </summary>
        /// <param name="saveSprainDetails"></param>
        /// <param name="sprainDetailId"></param>
        /// <param name="updatedBy"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode SaveSprainDetail(SprainDetailsModel saveSprainDetails, long sprainDetailId, Guid updatedBy)
        {
            SaveSprainDetails(saveSprainDetails, sprainDetailId, updatedBy);
            return EnumerationUtils.ResponseCode.Success;
        }

        /// <summary>
        /// For QR code section
        /// Update Sprain detail value.
        /// </summary>
        /// <param name="updateSprainDetails"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode UpdateSprainDetailsValue(SprainDetailsModel updateSprainDetails)
        {
            // Always reports Success, even when no detail row has the given id.
            UpdateSprainValue(updateSprainDetails);
            return EnumerationUtils.ResponseCode.Success;
        }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Save Sprain to SPR_Sprain table
        /// </summary>
        /// <param name="sprain">Sprain Model to hold sprain data</param>
        /// <returns>id of the saved data</returns>
        private long SaveSprain(SprainModel sprain)
        {
            var dbModel = new SPR_Sprain
            {
                SIG_UniqueID = sprain.SignUniqueId,
                SPR_CreatedBy = sprain.CreatedBy,
                SPR_CreatedOn = DateTime.UtcNow,
                SPR_UpdatedBy = null,
                SPR_UpdatedOn = null
            };

            var savedmodel = _unitOfWork.SprainRepository.Add(dbModel);
            _unitOfWork.Commit();

            return savedmodel.SPR_ID;
        }

        /// <summary>
        /// Save Sprain deatils to SPD_Sprain_Details table
        /// </summary>
        /// <param name="details">Sprain Details Model</param>
        /// <param name="id">Id of the Sprain Event i.e., saved data</param>
        /// <param name="createdBy">Created User Id</param>
        private void SaveSprainDetails(SprainDetailsModel details, long id, Guid? createdBy)
        {
            var dbModel = new SPD_Sprain_Details
            {
                SPR_ID = id,
                SIG_UniqueID = details.SignUniqueId,
                SPD_CreatedBy = createdBy,
                SPD_CreatedOn = DateTime.UtcNow,
                SPD_UpdatedBy = null,
                SPD_UpdatedOn = null,
                SPD_Value = details.SprainValue,
                SVA_UniqueID = details.SignValueUniqueId
            };

            _unitOfWork.SprainDetailsRepository.Add(dbModel);
            _unitOfWork.Commit();
        }

        /// <summary>
        /// Save Suegery to SUR_Surgery Table
        /// </summary>
        /// <param name="surgeries">Surgery Model</param>
        /// <param name="sprainId">Sprain Id</param>
        private void SaveSurgery(List<SurgeryModel> surgeries, long sprainId)
        {
            // The created surgery id is written to this variable but never read; each surgery's
            // own id is not returned to the caller.
            long savedSurId = 0;
            foreach (var surgery in surgeries)
            {
                // The sprain id is written onto the caller's model objects, so the caller's list
                // is changed as a side effect.
                surgery.SprainId = sprainId;
                _surgeryServices.CreateSurgery(surgery, out savedSurId);
            }
        }

        /// <summary>
        /// Save Treatment
        /// </summary>
        /// <param name="treatments">Treatment Model</param>
        /// <param name="id">Sprain id</param>
        private void SaveTreatment(List<ConservativeTreatmentModel> treatments, long id)
        {
            long savedTreatId = 0;
            foreach (var treatment in treatments)
            {
                // Same as for surgeries: the caller's treatment models get their SprainId set
                // before each one is saved.
                treatment.SprainId = id;
                _treatServices.CreateTreatment(treatment, out savedTreatId);
            }
        }

        /// <summary>
        /// Deletes surgery as per requirement
        /// </summary>
        /// <param name="sprainId">To delete all sugeries in one sprain</param>
        /// <param name="surgeryId"> To delete surgery</param>
        /// <param name="response"> Response code</param>
        private void DeleteSurgery(long? sprainId, long? surgeryId, out EnumerationUtils.ResponseCode response)
        {
            response = EnumerationUtils.ResponseCode.DataNotFound;
            // When both ids are given, the surgery is deleted only if it belongs to that sprain;
            // otherwise DataNotFound comes back.
            if (sprainId != null && surgeryId != null)
            {
                response = _surgeryServices.DeleteSingleSurgeryInSprain(surgeryId.Value, sprainId.Value);
                return;
            }
            else if (sprainId != null)
            {
                var surgList = GetSurgeriesForSprain(sprainId);
                // With several surgeries the response holds only the last delete's code; with none
                // it stays DataNotFound.
                foreach (var id in surgList)
                {
                    response = _surgeryServices.DeleteSurgery(id);
                }
            }
            else if (surgeryId != null)
            {
                response = _surgeryServices.DeleteSurgery(surgeryId.Value);
            }
        }

        /// <summary>
        /// Deletes Treatment as per requirement
        /// </summary>
        /// <param name="sprainId">To delete all Tretments in one sprain</param>
        /// <param name="treatmentId"> To delete Tretment</param>
        /// <param name="response">Response code</param>
        private void DeleteTreatment(long? sprainId, long? treatmentId, out EnumerationUtils.ResponseCode response)
        {
            response = EnumerationUtils.ResponseCode.DataNotFound;
            if (sprainId != null && treatmentId != null)
            {
                response = _treatServices.DeleteSingleTreatmentInSprain(treatmentId.Value, sprainId.Value);
                return;
            }

            else if (sprainId != null)
            {
                var treatList = GetTreatmentsForSprain(sprainId);
                // Only the last treatment's delete code is kept in the response; an empty list
                // leaves DataNotFound.
                foreach (var id in treatList)
                {
                    response = _treatServices.DeleteTreatment(id);
                }
            }
            else if (treatmentId != null)
            {
                response = _treatServices.DeleteTreatment(treatmentId.Value);
            }
        }

        /// <summary>
        /// Get Sprajn surgery IDs
        /// </summary>
        /// <param name="sprainId">Sprain id</param>
        /// <returns> Surgery id list</returns>
        private List<long> GetSurgeriesForSprain(long? sprainId)
        {
            List<SurgeryModel> surgeryModels;
            List<long> surgeryList = new List<long>();
            // A null sprain id or any result other than Success gives an empty list, never null.
            if (sprainId != null && _surgeryServices.SurgeriesInSprain(sprainId.Value, out surgeryModels) == EnumerationUtils.ResponseCode.Success)
            {
                surgeryList = surgeryModels.Select(e => e.Id).ToList();
            }
            return surgeryList;
        }

        /// <summary>
        /// Get Sprajn treatment IDs
        /// </summary>
        /// <param name="sprainId">Sprain id</param>
        /// <returns> Treatment id list</returns>
        private List<long> GetTreatmentsForSprain(long? sprainId)
        {
            List<ConservativeTreatmentModel> treatmentMods;
            List<long> treatmentList = new List<long>();
            if (sprainId != null && _treatServices.TreatmentsInSprain(sprainId.Value, out treatmentMods) == EnumerationUtils.ResponseCode.Success)
            {
                treatmentList = treatmentMods.Select(e => e.Id).ToList();
            }
            return treatmentList;
        }

        /// <summary>
        /// Update Sprain Details Value
        /// </summary>
        /// <param name="detail">Sprain Detail Model</param>
        private void UpdateSprainValue(SprainDetailsModel detail)
        {
            // The row is matched by the detail's primary key, SPD_ID, not by the sprain id.
            var sprainDetail = this._unitOfWork.SprainDetailsRepository.FindBy(c => c.SPD_ID == detail.Id).FirstOrDefault();
            if (sprainDetail != null)
            {
                sprainDetail.SPD_Value = detail.SprainValue;
                sprainDetail.SPD_UpdatedOn = DateTime.UtcNow;
                sprainDetail.SPD_UpdatedBy = detail.UpdatedBy;
                this._unitOfWork.SprainDetailsRepository.Edit(sprainDetail);
            }
            // Commit runs even when no row matched, in which case it saves nothing.
            this._unitOfWork.Commit();
        }

        #endregion
    }
}
