namespace JalneLia.Services
{
    using DTO;
    using Enumerations;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System;
    using UnitOfWork;
    using static JalneLia.Enumerations.EnumerationUtils;

    /// <summary>
    /// This class contains clinical signs related methods.
    /// </summary>
    public class ClinicalSignsServices
    {
        /// <summary>
        /// Unit of work object.
        /// </summary>
        private readonly UnitOfWork _unitOfWork = new UnitOfWork();

        /// <summary>
        /// This method adds the clinical signs and its details.
        /// </summary>
        /// <param name="clinicalSignsModel">The clinical signs model.</param>
        /// <param name="clinicalSignsId">The clinical signs id.</param>
        /// <returns>Response code.</returns>
        public ResponseCode CreateClinicalSigns(ClinicalSignsModel clinicalSignsModel, out long clinicalSignsId)
        {
            // Create clinical sign.
            CLS_ClinicalSigns newClinicalSigns = new CLS_ClinicalSigns
            {
                CAS_ID = clinicalSignsModel.CaseId,
                PAT_ID = clinicalSignsModel.PatientId,
                CLS_CreatedOn = System.DateTime.UtcNow,
                CLS_CreatedBy = clinicalSignsModel.CreatedBy,
                VER_ID = clinicalSignsModel.VersionId
            };

            // Add clinical signs.
            CLS_ClinicalSigns addedClinicalSigns = _unitOfWork.ClinicalSignsRepository.Add(newClinicalSigns);
            // Commit.
            _unitOfWork.Commit();

            // The first commit is needed so the store assigns CLS_ID. The details below cannot
            // reference the sign until it has that id.
            clinicalSignsId = addedClinicalSigns.CLS_ID;

            // Add clinical sign details.
            if (clinicalSignsModel.ClinicalSignDetailsList != null)
            {
                // A null detail list saves a sign with no details. The sign stays saved even if a
                // later detail insert fails, because it was committed first.
                foreach (var clinicalSign in clinicalSignsModel.ClinicalSignDetailsList)
                {
                    CLD_ClinicalSign_Details newDetails = new CLD_ClinicalSign_Details
                    {
                        CLS_ID = clinicalSignsId,
                        CLD_Value = clinicalSign.Value,
                        SEM_UniqueID = clinicalSign.SemUniqueId,
                        SIG_UniqueID = clinicalSign.SignUniqueId,
                        SVA_UniqueID = clinicalSign.SignValueUniqueId,
                        CLD_CreatedOn = System.DateTime.UtcNow,
                        CLD_CreatedBy = clinicalSign.CreatedBy
                    };
                    // The details are only tracked here. They are all written together by the
                    // commit that follows the loop.
                    _unitOfWork.ClinicalSignDetailsRepository.Add(newDetails);
                }
            }

            // Commit
            _unitOfWork.Commit();

            return ResponseCode.Success;
        }

        /// <summary>
        /// This method returns the clinical signs information of the clinical case.
        /// </summary>
        /// <param name="caseId">The clinical case id.</param>
        /// <param name="clinicalSignsList">The clinical sign information corresponding to clinical case.</param>
        /// <returns>Response Code.</returns>
        public ResponseCode GetClinicalSign(int caseId, out List<ClinicalSignsModel> clinicalSignsList)
        {
            clinicalSignsList = null;
            List<ClinicalSignsModel> clinicalSignModels = new List<ClinicalSignsModel>();
            ResponseCode responseCode = ResponseCode.DataNotFound;

            // A case may have several sign rows. All of them are returned, each with its own
            // details.
            List<CLS_ClinicalSigns> clinicalSignRows = _unitOfWork.ClinicalSignsRepository.FindBy(x => x.CAS_ID == caseId).ToList();

            // Return response if response list is empty.
            if (clinicalSignRows.Count == 0)
            {
                // On this path the out list stays null rather than empty, so callers must check
                // the response code first.
                return responseCode;
            }

            foreach (var eachClinicalSign in clinicalSignRows)
            {
                var detailRows = _unitOfWork.ClinicalSignDetailsRepository.FindBy(e => e.CLS_ID == eachClinicalSign.CLS_ID).ToList();
                // Details are ordered by Id, which follows insertion order only as far as the
                // store assigns ids in ascending order.
                List<ClinicalSignDetailsModel> detailModels = detailRows.Select(e => new ClinicalSignDetailsModel(e)).OrderBy(e => e.Id).ToList();
                clinicalSignModels.Add(new ClinicalSignsModel
                {
                    Id = eachClinicalSign.CLS_ID,
                    PatientId = eachClinicalSign.PAT_ID,
                    CaseId = eachClinicalSign.CAS_ID,
                    CreatedOn = eachClinicalSign.CLS_CreatedOn,
                    CreatedBy = eachClinicalSign.CLS_CreatedBy,
                    UpdatedOn = eachClinicalSign.CLS_UpdatedOn,
                    UpdatedBy = eachClinicalSign.CLS_UpdatedBy,
                    VersionId = eachClinicalSign.VER_ID,
                    ClinicalSignDetailsList = detailModels
                });
            }

            responseCode = ResponseCode.Success;
            clinicalSignsList = clinicalSignModels;

            return responseCode;
        }

        /// <summary>
        /// This method updates clinical signs information.
        /// </summary>
        /// <param name="clinicalSign">The clinical sign model.</param>
        /// <param name="caseId">The case id.</param>
        /// <param name="clinicalSignsId">The clinical sign id.</param>
        /// <returns>Response code.</returns>
        public ResponseCode EditClinicalSigns(ClinicalSignsModel clinicalSign, int caseId, out long clinicalSignsId)
        {
            // The finally block commits on the not-found return, on success and when an exception
            // is thrown. Changes already tracked, such as the update stamp, are then saved even
            // when details failed.
            try
            {
                var responseCode = ResponseCode.DataNotFound;
                // Only the first sign row of the case is used, and it is looked up by caseId, not
                // by clinicalSign.Id. Any further sign rows of the same case are left untouched.
                CLS_ClinicalSigns clinicalSignDB = _unitOfWork.ClinicalSignsRepository.FindBy(e => e.CAS_ID == caseId).FirstOrDefault();
                // The out value must be set on every path, so it is 0 when no sign exists for the
                // case.
                clinicalSignsId = clinicalSignDB?.CLS_ID ?? 0;
                // Returns error if the clinical sign with given id not found in the database.
                if (clinicalSignDB == null)
                {
                    return responseCode;
                }

                clinicalSignDB.CLS_UpdatedOn = System.DateTime.UtcNow;
                clinicalSignDB.CLS_UpdatedBy = clinicalSign.UpdatedBy;
                _unitOfWork.ClinicalSignsRepository.Edit(clinicalSignDB);

                // UPDATES CLINICAL SIGN DETAILS INFORMATION.
                if (clinicalSign.ClinicalSignDetailsList != null)
                {
                    // A null detail list leaves the stored details unchanged. An empty list goes
                    // on to UpdateClinicalSignsDetails and deletes them all.
                    UpdateClinicalSignsDetails(clinicalSign.ClinicalSignDetailsList, clinicalSignDB.CLS_ID);
                }

                responseCode = ResponseCode.Success;
                return responseCode;
            }
            finally
            {
                // COMMIT
                _unitOfWork.Commit();
            }
        }

        /// <summary>
        /// This method updates clinical sign details.
        /// </summary>
        /// <param name="clinicalSignDetails">The clinical sign details.</param>
        /// <param name="clinicalSignId">The clinical sign id.</param>
        private void UpdateClinicalSignsDetails(List<ClinicalSignDetailsModel> clinicalSignDetails, long clinicalSignId)
        {
            // Builds two id lists against the stored details of this sign. An id is "existing"
            // only if it is both in the request and stored under clinicalSignId, so a request id
            // that belongs to another sign is neither updated nor added. Example: request ids {0,
            // 5, 7} and stored ids {5, 9} give existingIdsInRequest = {5}.
            var existingIdsInRequest = clinicalSignDetails.Select(e => e.Id).ToList().Intersect(_unitOfWork.ClinicalSignDetailsRepository.FindBy(e => e.CLS_ID == clinicalSignId).Select(e => e.CLD_ID).ToList()).ToList();
            // Stored ids that the request no longer lists are removed below. With request ids {0,
            // 5, 7} and stored ids {5, 9} this gives {9}. An empty request list therefore removes
            // every detail of the sign.
            var idsNotInRequest = _unitOfWork.ClinicalSignDetailsRepository.FindBy(e => e.CLS_ID == clinicalSignId).Select(e => e.CLD_ID).ToList().Except(clinicalSignDetails.Select(e => e.Id).ToList()).ToList();

            // Editing existing ids.
            foreach (var clinicalSignDetail in clinicalSignDetails)
            {
                // Adds and value updates run before the deletions, and each commits on its own, so
                // a failure part way through leaves the earlier rows saved.
                UpdateClinicalSignDetails(clinicalSignDetail, clinicalSignId, existingIdsInRequest);
            }

            // Deletion of ids.
            foreach (var eachId in idsNotInRequest)
            {
                // Each id is deleted and committed one at a time.
                this._unitOfWork.ClinicalSignDetailsRepository.DeleteWhere(e => e.CLD_ID == eachId);
                _unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Updating a clinical sign detail.
        /// </summary>
        /// <param name="detail">The clinical sign details.</param>
        /// <param name="clinicalSignId">The clinical sign id.</param>
        /// <param name="existingIds">The list of id which are same in request and database.</param>
        private void UpdateClinicalSignDetails(ClinicalSignDetailsModel detail, long clinicalSignId, List<long> existingIds)
        {
            //// Adding case.
            if (detail.Id == 0)
            {
                // An Id of 0 marks a new detail.
                this.AddClinicalSignDetails(detail, clinicalSignId);
            }
            else if (existingIds.Contains(detail.Id))
            {
                //// Update value if the value is changed in the request.
                CLD_ClinicalSign_Details storedDetails = this._unitOfWork.ClinicalSignDetailsRepository.FindBy(e => e.CLD_ID == detail.Id).FirstOrDefault();
                // The row is written only when the value differs. Sign and unit ids sent for an
                // existing detail are not applied.
                if (storedDetails != null && storedDetails.CLD_Value != detail.Value)
                {
                    this.UpdateClinicalSignValue(detail);
                }
            }
        }

        /// <summary>
        /// Adding clinical sign details.
        /// </summary>
        /// <param name="detail">The clinical sign details.</param>
        /// <param name="clinicalSignId">The clinical sign id.</param>
        private void AddClinicalSignDetails(ClinicalSignDetailsModel detail, long clinicalSignId)
        {
            CLD_ClinicalSign_Details newDetails = new CLD_ClinicalSign_Details
            {
                CLS_ID = clinicalSignId,
                CLD_Value = detail.Value,
                SEM_UniqueID = detail.SemUniqueId,
                SIG_UniqueID = detail.SignUniqueId,
                SVA_UniqueID = detail.SignValueUniqueId,
                CLD_CreatedOn = System.DateTime.UtcNow,
                CLD_CreatedBy = detail.CreatedBy,
                CLD_UpdatedOn = System.DateTime.UtcNow,
                CLD_UpdatedBy = detail.UpdatedBy
            };
            _unitOfWork.ClinicalSignDetailsRepository.Add(newDetails);
            _unitOfWork.Commit();
        }

        /// <summary>
        /// Updating the clinical sign value.
        /// </summary>
        /// <param name="detail">The clinical sign details.</param>
        private void UpdateClinicalSignValue(ClinicalSignDetailsModel detail)
        {
            // The row is read again here even though the caller has just loaded it. A missing row
            // still leads to a commit with nothing changed.
            CLD_ClinicalSign_Details clinicalSignsDetails = _unitOfWork.ClinicalSignDetailsRepository.FindBy(e => e.CLD_ID == detail.Id).FirstOrDefault();
            if (clinicalSignsDetails != null)
            {
                clinicalSignsDetails.CLD_Value = detail.Value;
                clinicalSignsDetails.CLD_UpdatedOn = System.DateTime.UtcNow;
                clinicalSignsDetails.CLD_UpdatedBy = detail.UpdatedBy;
                _unitOfWork.ClinicalSignDetailsRepository.Edit(clinicalSignsDetails);
            }

            _unitOfWork.Commit();
        }

        /// <summary>
        /// This method checks whether the clinical sign is alrteady added for the given case.
        /// </summary>
        /// <param name="caseId">The case ID.</param>
        /// <param name="clinicalSignId">The Id of clinical Sign.</param>
        /// <returns>Response code.</returns>
        public ResponseCode CheckClinicalSign(int caseId, out long clinicalSignId)
        {
            ResponseCode responseCode = ResponseCode.DataNotFound;
            // As in EditClinicalSigns, only the first sign row for the case is reported, and the
            // id is 0 when there is none.
            CLS_ClinicalSigns clinicalSigns = _unitOfWork.ClinicalSignsRepository.FindBy(e => e.CAS_ID == caseId).FirstOrDefault();
            clinicalSignId = 0;
            if (clinicalSigns != null)
            {
                clinicalSignId = clinicalSigns.CLS_ID;
                responseCode = ResponseCode.Success;
            }

            return responseCode;
        }
    }
}
