/*
 * Stores, reads and deletes conservative treatments. Each treatment is a TRE_Treatment row tied to
 * a sprain or fracture event, and its TRD_Treatment_Details value rows are linked to it by TRE_ID.
 * Public methods report through EnumerationUtils.ResponseCode and hand data back in out
 * parameters; those that start with a lookup return DataNotFound when it finds no rows. Every
 * write goes through the instance's one unit of work and is committed straight after it, so a
 * header is stored before its details can reference its id, and details are removed before their
 * header. The private helpers build entities from the DTO models and serve the create, list and
 * update paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalneLia.DTO;
using JalneLia.Enumerations;
using JalneLia.UnitOfWork;

namespace JalneLia.Services
{
    public class ConservativeTreatmentServices : Interfaces.IConservativeTreatmentServices
    {
        /// <summary>
        /// Each service instance creates its own unit of work, and every method below reads and
        /// commits through it, so all calls on one instance share its repositories.
        /// </summary>
        private readonly UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();

        /// <summary>
        /// Saves the header first because SaveTreatment returns the TRE_ID that every detail row
        /// must store; each detail is then added and committed one at a time, with the header's
        /// CreatedBy as its creator. Always returns Success, with id set to the new TRE_ID. Because
        /// each save commits on its own, an exception while saving a detail leaves the header and
        /// any earlier details stored.
        /// </summary>
        public EnumerationUtils.ResponseCode CreateTreatment(ConservativeTreatmentModel treatment, out long id)
        {
            var treatmentId = SaveTreatment(treatment);
            foreach (var detail in treatment.TreatmentDetails)
            {
                SaveTretmentDetails(detail, treatmentId, treatment.CreatedBy);
            }

            id = treatmentId;

            return EnumerationUtils.ResponseCode.Success;
        }

        /// <summary>
        /// Returns DataNotFound with an empty, non-null model when no treatment has the id;
        /// otherwise builds the model from the header row and attaches the details loaded by the
        /// same TRE_ID.
        /// </summary>
        public EnumerationUtils.ResponseCode GetConservativeTreatment(long id, out ConservativeTreatmentModel result)
        {
            var rc = EnumerationUtils.ResponseCode.DataNotFound;
            result = new ConservativeTreatmentModel();

            var treatment = _unitOfWork.ConservativeTreatmentRepository.FindBy(e => e.TRE_ID == id).ToList().FirstOrDefault();
            if (treatment == null)
            {
                return rc;
            }

            var treatmentDetails = _unitOfWork.ConservativeTreatmentDetailsRepository.FindBy(e => e.TRE_ID == id).Select(e => new ConservativeTreatmentDetailsModel(e)).ToList();
            result = new ConservativeTreatmentModel(treatment)
            {
                TreatmentDetails = treatmentDetails
            };
            rc = EnumerationUtils.ResponseCode.Success;
            return rc;
        }

        /// <summary>
        /// Details are deleted and committed before the header so that no detail row is left
        /// pointing at a treatment that no longer exists; the header is then removed by the same
        /// TRE_ID. An unknown id returns DataNotFound and deletes nothing.
        /// </summary>
        public EnumerationUtils.ResponseCode DeleteTreatment(long id)
        {
            var rc = EnumerationUtils.ResponseCode.DataNotFound;
            var treatment = _unitOfWork.ConservativeTreatmentRepository.FindBy(e => e.TRE_ID == id).FirstOrDefault();
            if (treatment == null)
            {
                return rc;
            }
            _unitOfWork.ConservativeTreatmentDetailsRepository.DeleteWhere(e => e.TRE_ID == id);
            _unitOfWork.Commit();
            _unitOfWork.ConservativeTreatmentRepository.DeleteWhere(e => e.TRE_ID == id);
            _unitOfWork.Commit();
            rc = EnumerationUtils.ResponseCode.Success;
            return rc;
        }

        /// <summary>
        /// Lists the treatments attached to a fracture event, each with its details; when the
        /// fracture has none, an empty list (not null) comes back with DataNotFound.
        /// </summary>
        public EnumerationUtils.ResponseCode TreatmentsInFracture(long id, out List<ConservativeTreatmentModel> treatments)
        {
            var rc = EnumerationUtils.ResponseCode.DataNotFound;
            treatments = _unitOfWork.ConservativeTreatmentRepository.FindBy(e => e.TRE_FractureEventID == id).Select(e => new ConservativeTreatmentModel(e)).ToList();
            if (treatments.Count <= 0)
            {
                return rc;
            }

            // Details are fetched with a separate query per treatment, keyed by the model's Id.
            foreach (var tre in treatments)
            {
                tre.TreatmentDetails = GetTreatmentDetails(tre.Id);
            }

            rc = EnumerationUtils.ResponseCode.Success;
            return rc;
        }

        /// <summary>
        /// Deletes one treatment only if it belongs to the given fracture: the lookup matches both
        /// ids, so a treatment id paired with another fracture's id returns DataNotFound and
        /// deletes nothing. The detail delete can filter on treId alone because ownership was
        /// already checked; details go first for the reason given in DeleteTreatment.
        /// </summary>
        public EnumerationUtils.ResponseCode DeleteSingleTreatmentInFracture(long treId, long fraId)
        {
            var rc = EnumerationUtils.ResponseCode.DataNotFound;
            var treatment = _unitOfWork.ConservativeTreatmentRepository.FindBy(e => e.TRE_ID == treId && e.TRE_FractureEventID == fraId).ToList();
            if (treatment.Count <= 0)
            {
                return rc;
            }
            _unitOfWork.ConservativeTreatmentDetailsRepository.DeleteWhere(e => e.TRE_ID == treId);
            _unitOfWork.Commit();
            _unitOfWork.ConservativeTreatmentRepository.DeleteWhere(e => e.TRE_FractureEventID == fraId && e.TRE_ID == treId);
            _unitOfWork.Commit();
            rc = EnumerationUtils.ResponseCode.Success;
            return rc;
        }

        /// <summary>
        /// Sprain counterpart of TreatmentsInFracture, matching TRE_SprainEventID instead of the
        /// fracture event id; details are again loaded per treatment.
        /// </summary>
        public EnumerationUtils.ResponseCode TreatmentsInSprain(long id, out List<ConservativeTreatmentModel> treatments)
        {
            var rc = EnumerationUtils.ResponseCode.DataNotFound;
            treatments = _unitOfWork.ConservativeTreatmentRepository.FindBy(e => e.TRE_SprainEventID == id).Select(e => new ConservativeTreatmentModel(e)).ToList();
            if (treatments.Count <= 0)
            {
                return rc;
            }

            foreach (var tre in treatments)
            {
                tre.TreatmentDetails = GetTreatmentDetails(tre.Id);
            }

            rc = EnumerationUtils.ResponseCode.Success;
            return rc;
        }

        /// <summary>
        /// Sprain counterpart of DeleteSingleTreatmentInFracture: the treatment must match both
        /// treId and sprId before its details and then its header are deleted.
        /// </summary>
        public EnumerationUtils.ResponseCode DeleteSingleTreatmentInSprain(long treId, long sprId)
        {
            var rc = EnumerationUtils.ResponseCode.DataNotFound;
            var treatment = _unitOfWork.ConservativeTreatmentRepository.FindBy(e => e.TRE_ID == treId && e.TRE_SprainEventID == sprId).ToList();
            if (treatment.Count <= 0)
            {
                return rc;
            }
            _unitOfWork.ConservativeTreatmentDetailsRepository.DeleteWhere(e => e.TRE_ID == treId);
            _unitOfWork.Commit();
            _unitOfWork.ConservativeTreatmentRepository.DeleteWhere(e => e.TRE_SprainEventID == sprId && e.TRE_ID == treId);
            _unitOfWork.Commit();
            rc = EnumerationUtils.ResponseCode.Success;
            return rc;
        }

        /// <summary>
        /// Adds one detail row to an existing treatment. The updatedBy argument ends up in
        /// TRD_CreatedBy, because SaveTretmentDetails records its user as creator. Always returns
        /// Success, and conservativeTreatmentId is not checked against stored treatments here.
        /// </summary>
        public EnumerationUtils.ResponseCode SaveConservativeDetail(ConservativeTreatmentDetailsModel saveConservativeDetails, long conservativeTreatmentId, Guid updatedBy)
        {
            SaveTretmentDetails(saveConservativeDetails, conservativeTreatmentId, updatedBy);
            return EnumerationUtils.ResponseCode.Success;
        }

        /// <summary>
        /// Always returns Success, including when no detail row has the given Id and nothing
        /// changes.
        /// </summary>
        public EnumerationUtils.ResponseCode UpdateConservativeTreatmentValue(ConservativeTreatmentDetailsModel updateConservativeDetails)
        {
            UpdateConservativeValue(updateConservativeDetails);
            return EnumerationUtils.ResponseCode.Success;
        }      

        /// <summary>
        /// Deletes every treatment of a sprain, handling each in turn (details, then header) with a
        /// commit after each delete, so an exception midway leaves the earlier treatments already
        /// removed.
        /// </summary>
        public EnumerationUtils.ResponseCode DeleteTreatmentBySprain(long sprId)
        {
            var rc = EnumerationUtils.ResponseCode.DataNotFound;
            var treatments = _unitOfWork.ConservativeTreatmentRepository.FindBy(e => e.TRE_SprainEventID == sprId).ToList();
            if (treatments == null || treatments.Count == 0)
            {
                return rc;
            }

            foreach (var tre in treatments)
            {
                _unitOfWork.ConservativeTreatmentDetailsRepository.DeleteWhere(e => e.TRE_ID == tre.TRE_ID);
                _unitOfWork.Commit();
                _unitOfWork.ConservativeTreatmentRepository.DeleteWhere(e => e.TRE_ID == tre.TRE_ID);
                _unitOfWork.Commit();
            }
            rc = EnumerationUtils.ResponseCode.Success;
            return rc;
        }

        /// <summary>
        /// Removes the fracture's treatments and their details; details go first for the same
        /// ordering reason as in DeleteTreatment.
        /// </summary>
        public EnumerationUtils.ResponseCode DeleteTreatmentByfracture(long fractureId)
        {
            var rc = EnumerationUtils.ResponseCode.DataNotFound;
            var treatments = _unitOfWork.ConservativeTreatmentRepository.FindBy(e => e.TRE_FractureEventID == fractureId).ToList();
            if (treatments == null || treatments.Count == 0)
            {
                return rc;
            }

            foreach (var tre in treatments)
            {
                _unitOfWork.ConservativeTreatmentDetailsRepository.DeleteWhere(e => e.TRE_ID == tre.TRE_ID);
                _unitOfWork.Commit();
                _unitOfWork.ConservativeTreatmentRepository.DeleteWhere(e => e.TRE_ID == tre.TRE_ID);
                _unitOfWork.Commit();
            }
            rc = EnumerationUtils.ResponseCode.Success;
            return rc;
        }


        #region Private Methods

        /// <summary>
        /// Maps the model to a new header row with a UTC creation time and an empty update stamp,
        /// copying both the sprain and fracture event ids as given. TRE_ID is read from the added
        /// entity after the commit, so callers can link details to it.
        /// </summary>
        private long SaveTreatment(ConservativeTreatmentModel treatment)
        {

            var entity = new TRE_Treatment
            {
                SIG_UniqueID = treatment.SignUniqueId,
                TRE_SprainEventID = treatment.SprainId,
                TRE_FractureEventID = treatment.FractureId,
                TRE_CreatedBy = treatment.CreatedBy,
                TRE_CreatedOn = DateTime.UtcNow,
                TRE_UpdatedBy = null,
                TRE_UpdatedOn = null,
                AFM_ID = treatment.FootModelId,
                TRE_EventID = treatment.EventID,
            };
            var savedTreatment = _unitOfWork.ConservativeTreatmentRepository.Add(entity);
            _unitOfWork.Commit();
            return savedTreatment.TRE_ID;
        }

        /// <summary>
        /// Builds a detail row linked to treatment id and commits it on its own. userId, which may
        /// be null, is stored as the creator, and the update stamp stays empty until
        /// UpdateConservativeValue sets it.
        /// </summary>
        private void SaveTretmentDetails(ConservativeTreatmentDetailsModel details, long id, Guid? userId)
        {
            var conservativeDetails = new TRD_Treatment_Details
            {
                TRE_ID = id,
                SIG_UniqueID = details.SignUniqueId,
                SVA_UniqueID = details.TreatmentValueUniqueId,
                TRD_CreatedBy = userId,
                TRD_CreatedOn = DateTime.UtcNow,
                TRD_UpdatedBy = null,
                TRD_UpdatedOn = null,
                TRD_Value = details.TreatmentValue,
                TRD_EventID = details.EventID
            };

            _unitOfWork.ConservativeTreatmentDetailsRepository.Add(conservativeDetails);
            _unitOfWork.Commit();
        }

        /// <summary>
        /// Projects each detail row of the treatment into its model; the list is empty when the
        /// treatment has no details.
        /// </summary>
        private List<ConservativeTreatmentDetailsModel> GetTreatmentDetails(long treatmentId)
        {
            return _unitOfWork.ConservativeTreatmentDetailsRepository.FindBy(e => e.TRE_ID == treatmentId).Select(e => new ConservativeTreatmentDetailsModel(e)).ToList();
        }

        /// <summary>
        /// Finds a detail row by TRD_ID and overwrites its value, UTC update time and updater. When
        /// no row matches, nothing is edited, but Commit still runs.
        /// </summary>
        private void UpdateConservativeValue(ConservativeTreatmentDetailsModel detail)
        {
            var treatmentDetails = _unitOfWork.ConservativeTreatmentDetailsRepository.FindBy(e => e.TRD_ID == detail.Id).FirstOrDefault();
            if (treatmentDetails != null)
            {
                treatmentDetails.TRD_Value = detail.TreatmentValue;
                treatmentDetails.TRD_UpdatedOn = DateTime.UtcNow;
                treatmentDetails.TRD_UpdatedBy = detail.UpdatedBy;
                _unitOfWork.ConservativeTreatmentDetailsRepository.Edit(treatmentDetails);
            }
            _unitOfWork.Commit();

        }

        /// <summary>
        /// Follows the UpdateConservativeValue pattern for a fracture detail row found by FRD_ID;
        /// as there, Commit runs even when no row matches.
        /// </summary>
        private void UpdateFractureValue(FractureDetailsModel detail)
        {
            var fractureDetails = _unitOfWork.FractureDetailsRepository.FindBy(e => e.FRD_ID == detail.Id).FirstOrDefault();
            if (fractureDetails != null)
            {
                fractureDetails.FRD_Value = detail.FractureValue;
                fractureDetails.FRD_UpdatedOn = DateTime.UtcNow;
                fractureDetails.FRD_CreatedBy = detail.UpdatedBy;
                _unitOfWork.FractureDetailsRepository.Edit(fractureDetails);

            }
            _unitOfWork.Commit();
        }

        #endregion
    }
}
