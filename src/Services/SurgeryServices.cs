using JalneLia.DTO;
using JalneLia.Enumerations;
using JalneLia.Services.Interfaces;
using JalneLia.UnitOfWork;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalneLia.Services
{
    public class SurgeryServices : ISurgeryServices
    {
        /// <summary>
        /// Each SurgeryServices instance owns its own unit of work, separate from that of any
        /// service that creates it.
        /// </summary>
        private readonly UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();

        #region PUBLIC METHODS

        /// <summary>
        /// Surgery creation methid which can be used by Fracture or Sprain service.
        /// </summary>
        /// <param name="surgery">Surgery Model</param>
        /// <param name="id">ID of the created surgery</param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode CreateSurgery(SurgeryModel surgery, out long id)
        {
            // The surgery row is saved and committed first, because its generated SUR_ID is the
            // foreign key for the detail rows.
            var surgeryId = SaveSurgery(surgery);

            // SurgeryDetails is enumerated without a null check, so it must be an empty list, not
            // null, when a surgery has no details.
            foreach (var detail in surgery.SurgeryDetails)
            {
                SaveSurgeryDetails(detail, surgeryId, surgery.CreatedBy);
            }

            id = surgeryId;
            return EnumerationUtils.ResponseCode.Success;
        }

        /// <summary>
        /// Get Surgery based on Surgery Id
        /// </summary>
        /// <param name="id">Surgey id</param>
        /// <param name="result">To return Surgery resonse</param>
        /// <returns>Returns Response code</returns>
        public EnumerationUtils.ResponseCode GetSurgery(long id, out SurgeryModel result)
        {
            EnumerationUtils.ResponseCode returnValue = EnumerationUtils.ResponseCode.DataNotFound;
            // On a miss the out value is an empty SurgeryModel, not null.
            result = new SurgeryModel();

            var surgery = _unitOfWork.SurgeryRepository.FindBy(e => e.SUR_ID == id).ToList().FirstOrDefault();
            if (surgery == null)
                return returnValue;

            var surgeryDetails = _unitOfWork.SurgeryDetailsRepository.FindBy(e => e.SUR_ID == id).Select(e => new SurgeryDetailsModel(e)).ToList();
            result = new SurgeryModel(surgery) { SurgeryDetails = surgeryDetails };

            returnValue = EnumerationUtils.ResponseCode.Success;
            return returnValue;
        }

        /// <summary>
        /// Method to delete surgery in summary
        /// </summary>
        /// <param name="id">Surgery ID</param>
        /// <returns>Response code</returns>
        public EnumerationUtils.ResponseCode DeleteSurgery(long id)
        {
            var returnVal = EnumerationUtils.ResponseCode.DataNotFound;
            // Detail rows are deleted and committed before the surgery row, so no detail is left
            // pointing at a missing surgery.
            if (_unitOfWork.SurgeryRepository.FindBy(e => e.SUR_ID == id).FirstOrDefault() == null)
                return returnVal;

            _unitOfWork.SurgeryDetailsRepository.DeleteWhere(e => e.SUR_ID == id);
            _unitOfWork.Commit();

            _unitOfWork.SurgeryRepository.DeleteWhere(e => e.SUR_ID == id);
            _unitOfWork.Commit();

            returnVal = EnumerationUtils.ResponseCode.Success;
            return returnVal;

        }

        /// <summary>
        /// Single Surgery delete for Fracture
        /// </summary>
        /// <param name="surId">Surgery Id</param>
        /// <param name="fracId">Fracture Id</param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode DeleteSingleSurgeryInFracture(long surId, long fracId)
        {
            var returnVal = EnumerationUtils.ResponseCode.DataNotFound;
            // The surgery must have both the given id and the given fracture id; a surgery under
            // another fracture is left untouched.
            if (_unitOfWork.SurgeryRepository.FindBy(e => e.SUR_ID == surId && e.SUR_FractureEventID == fracId).ToList().Count <= 0)
                return returnVal;

            _unitOfWork.SurgeryDetailsRepository.DeleteWhere(e => e.SUR_ID == surId);
            _unitOfWork.Commit();

            // The fracture id is repeated in this delete, so the row is removed only if it still
            // belongs to that fracture.
            _unitOfWork.SurgeryRepository.DeleteWhere(e => e.SUR_FractureEventID == fracId && e.SUR_ID == surId);
            _unitOfWork.Commit();

            returnVal = EnumerationUtils.ResponseCode.Success;
            return returnVal;
        }

        /// <summary>
        /// Method to get surgeries in fracture
        /// REVIEW : This methid can be used wherever there is a need to fetch all the Surgeries in a fracture
        /// </summary>
        /// <param name="fracId">Fracture ID</param>
        /// <param name="surgeries">To fetch surgeries in fracture</param>
        /// <returns>Response code</returns>
        public EnumerationUtils.ResponseCode SurgeriesInFracture(long fracId, out List<SurgeryModel> surgeries)
        {
            var returnVal = EnumerationUtils.ResponseCode.DataNotFound;
            // The out list is always assigned, as an empty list when nothing matches, so callers
            // may use it without a null check.
            surgeries = _unitOfWork.SurgeryRepository.FindBy(e => e.SUR_FractureEventID == fracId).Select(e => new SurgeryModel(e)).ToList();
            if (surgeries.Count <= 0)
                return returnVal;

            foreach (var s in surgeries)
            {
                // Details are loaded with one query per surgery; three surgeries mean three
                // further queries.
                s.SurgeryDetails = GetSurgeryDetails(s.Id);
            }
            returnVal = EnumerationUtils.ResponseCode.Success;
            return returnVal;
        }

        /// <summary>
        /// Single Surgery delete for Sprain
        /// </summary>
        /// <param name="surId">Surgery Id</param>
        /// <param name="sprId">Sprain Id</param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode DeleteSingleSurgeryInSprain(long surId, long sprId)
        {
            var returnVal = EnumerationUtils.ResponseCode.DataNotFound;
            // The surgery is removed only when it is linked to this sprain; a matching id under a
            // different sprain gives DataNotFound.
            if (_unitOfWork.SurgeryRepository.FindBy(e => e.SUR_ID == surId && e.SUR_SprainEventID == sprId).ToList().Count <= 0)
                return returnVal;

            _unitOfWork.SurgeryDetailsRepository.DeleteWhere(e => e.SUR_ID == surId);
            _unitOfWork.Commit();

            _unitOfWork.SurgeryRepository.DeleteWhere(e => e.SUR_SprainEventID == sprId && e.SUR_ID == surId);
            _unitOfWork.Commit();

            returnVal = EnumerationUtils.ResponseCode.Success;
            return returnVal;
        }

        /// <summary>
        /// Method to get surgeries in sprain
        /// REVIEW : This methid can be used wherever there is a need to fetch all the Surgeries in a sprain
        /// </summary>
        /// <param name="sprId">Sprain ID</param>
        /// <param name="surgeries">To fetch surgeries in Sprain</param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode SurgeriesInSprain(long sprId, out List<SurgeryModel> surgeries)
        {
            var returnVal = EnumerationUtils.ResponseCode.DataNotFound;
            // The out list is always assigned, even on DataNotFound, so callers can read it
            // without checking the response code.
            surgeries = _unitOfWork.SurgeryRepository.FindBy(e => e.SUR_SprainEventID == sprId).Select(e => new SurgeryModel(e)).ToList();
            if (surgeries.Count <= 0)
                return returnVal;

            foreach (var s in surgeries)
            {
                s.SurgeryDetails = GetSurgeryDetails(s.Id);
            }
            returnVal = EnumerationUtils.ResponseCode.Success;
            return returnVal;
        }

        /// <summary>
        /// For QR code section
        /// </summary>
        /// <param name="surgeryDetails"></param>
        /// <param name="surgeryId"></param>
        /// <param name="updatedBy"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode SaveSurgeryDetail(SurgeryDetailsModel surgeryDetails, long surgeryId, Guid updatedBy)
        {
            // The updatedBy value is stored as the detail's creator, and SUD_UpdatedBy stays null.
            SaveSurgeryDetails(surgeryDetails, surgeryId, updatedBy);
            return EnumerationUtils.ResponseCode.Success;
        }

        /// <summary>
        /// Delete Surgery by Sprain
        /// </summary>
        /// <param name="sprId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode DeleteSurgeryBySprain(long sprId)
        {
            var returnVal = EnumerationUtils.ResponseCode.DataNotFound;
            // ToList loads the list before the loop, so the deletes inside the loop do not change
            // the collection being enumerated.
            List<SUR_Surgery> surgeries = _unitOfWork.SurgeryRepository.FindBy(e => e.SUR_SprainEventID == sprId).ToList();
            if (surgeries == null || surgeries.Count == 0)
                return returnVal;

            foreach (var surgery in surgeries)
            {
                // Each surgery's details are deleted and committed before the surgery row itself,
                // one surgery at a time.
                _unitOfWork.SurgeryDetailsRepository.DeleteWhere(e => e.SUR_ID == surgery.SUR_ID);
                _unitOfWork.Commit();

                _unitOfWork.SurgeryRepository.DeleteWhere(e => e.SUR_ID == surgery.SUR_ID);
                _unitOfWork.Commit();
            }

            returnVal = EnumerationUtils.ResponseCode.Success;
            return returnVal;
        }

        /// <summary>
        /// Delete Surgery by Fracture
        /// </summary>
        /// <param name="fractureId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode DeleteSurgeryByfracture(long fractureId)
        {
            var surgeries = _unitOfWork.SurgeryRepository.FindBy(e => e.SUR_FractureEventID == fractureId).ToList();
            if (surgeries != null && surgeries.Count > 0)
            {
                foreach (var surgery in surgeries)
                {
                    _unitOfWork.SurgeryDetailsRepository.DeleteWhere(e => e.SUR_ID == surgery.SUR_ID);
                    _unitOfWork.Commit();

                    _unitOfWork.SurgeryRepository.DeleteWhere(e => e.SUR_ID == surgery.SUR_ID);
                    _unitOfWork.Commit();
                }
            }

            return EnumerationUtils.ResponseCode.Success;

        }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Save the saurgery to SUR_Surgery Table
        /// </summary>
        /// <param name="surgery">Surgery model which holds surgery values</param>
        /// <returns>Id of the saved Surgery</returns>
        private long SaveSurgery(SurgeryModel surgery)
        {
            // A surgery can carry a sprain id, a fracture id, or both; both are copied as given.
            var dbModel = new SUR_Surgery
            {
                SIG_UniqueID = surgery.SignUniqueId,
                SUR_SprainEventID = surgery.SprainId,
                SUR_FractureEventID = surgery.FractureId,
                SUR_CreatedBy = surgery.CreatedBy,
                SUR_CreatedOn = DateTime.UtcNow,
                SUR_UpdatedBy = null,
                SUR_UpdatedOn = null
            };

            var savedmodel = _unitOfWork.SurgeryRepository.Add(dbModel);
            _unitOfWork.Commit();

            return savedmodel.SUR_ID;
        }

        /// <summary>
        /// Save Surgery Details to SUD_Surgery_Details Table
        /// </summary>
        /// <param name="details">Surgery Details model conatining Surgery details</param>
        /// <param name="id">ID of the surgery the details belong to</param>
        /// <param name="createdBy">USer Id </param>
        private void SaveSurgeryDetails(SurgeryDetailsModel details, long id, Guid? createdBy)
        {
            var dbModel = new SUD_Surgery_Details
            {
                SUR_ID = id,
                SIG_UniqueID = details.SignUniqueId,
                SUD_CreatedBy = createdBy,
                SUD_CreatedOn = DateTime.UtcNow,
                SUD_UpdatedBy = null,
                SUD_UpdatedOn = null,
                SUD_Value = details.SurgeryValue,
                SVA_UniqueID = details.SurgeryValueUniqueId
            };

            _unitOfWork.SurgeryDetailsRepository.Add(dbModel);
            _unitOfWork.Commit();
        }

        /// <summary>
        /// Get Surgery Deatils particular to one Surgeries
        /// </summary>
        /// <param name="surgeryId">SurgeryID</param>
        /// <returns>Returns Surgery Detailas List</returns>
        private List<SurgeryDetailsModel> GetSurgeryDetails(long surgeryId)
        {
            // Returns an empty list when the surgery has no details.
            return _unitOfWork.SurgeryDetailsRepository.FindBy(e => e.SUR_ID == surgeryId).Select(e => new SurgeryDetailsModel(e)).ToList();
        }

        #endregion
    }
}
