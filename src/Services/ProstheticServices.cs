/*
 * Stores, reads and deletes a prosthetic header row and its detail rows through a unit of work
 * that the service creates for itself. CreateProsthetic saves and commits the header first,
 * because the generated PRO_ID is needed before any detail row can point to it. It then adds each
 * detail under that id. Every Add is followed by its own Commit, so rows saved before a failing
 * call stay stored. Reading and deleting both find the header by PRO_ID and then work on the
 * detail rows that share it.
 */
using System;
using System.Linq;
using JalneLia.DTO;
using JalneLia.Enumerations;
using JalneLia.UnitOfWork;

namespace JalneLia.Services
{
    public class ProstheticServices
    {
        private readonly UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();

        /// <summary>
        /// Returns Success with the new header id in id. Each detail is stamped with the header's
        /// CreatedBy, not with a creator of its own.
        /// </summary>
        public EnumerationUtils.ResponseCode CreateProsthetic(ProstheticModel prosthetic, out long id)
        {
            var idProsthetic = SaveProsthetic(prosthetic);
            foreach (var detail in prosthetic.ProstheticDetails)
            {
                SaveProstheticDetails(detail, idProsthetic, prosthetic.CreatedBy);
            }
            id = idProsthetic;
            return EnumerationUtils.ResponseCode.Success;
        }

        public EnumerationUtils.ResponseCode GetProsthetic(long id, out ProstheticModel result)
        {
            // If no header matches, the caller gets DataNotFound and an empty model, not null.
            var responseCode = EnumerationUtils.ResponseCode.DataNotFound;
            result = new ProstheticModel();

            var prostheticEntity = _unitOfWork.ProstheticRepository.FindBy(e => e.PRO_ID == id).FirstOrDefault();
            if (prostheticEntity == null)
                return responseCode;

            var detailsCollection = _unitOfWork.ProstheticDetailsRepository.FindBy(e => e.PRO_ID == id)
                .Select(e => new ProstheticDetailsModel(e)).ToList();

            result = new ProstheticModel(prostheticEntity)
            {
                ProstheticDetails = detailsCollection,
            };

            responseCode = EnumerationUtils.ResponseCode.Success;
            return responseCode;
        }

        /// <summary>
        /// A null id matches no header, so the call returns DataNotFound and deletes nothing.
        /// </summary>
        public EnumerationUtils.ResponseCode DeleteProsthetic(long? id)
        {
            var responseCode = EnumerationUtils.ResponseCode.DataNotFound;

            var entity = _unitOfWork.ProstheticRepository.FindBy(e => e.PRO_ID == id).FirstOrDefault();
            if (entity == null) return responseCode;

            // Detail rows sharing the PRO_ID are removed and committed before the header row, in
            // two separate commits.
            _unitOfWork.ProstheticDetailsRepository.DeleteWhere(e => e.PRO_ID == id);
            _unitOfWork.Commit();

            _unitOfWork.ProstheticRepository.DeleteWhere(e => e.PRO_ID == id);
            _unitOfWork.Commit();

            responseCode = EnumerationUtils.ResponseCode.Success;
            return responseCode;
        }

        /// <summary>
        /// Adds a new detail row rather than changing an existing one: prostheticDetailId becomes
        /// the row's PRO_ID and updatedBy becomes its PRD_CreatedBy.
        /// </summary>
        public EnumerationUtils.ResponseCode SaveProstheticDetail(ProstheticDetailsModel saveConservativeDetails, long prostheticDetailId, Guid updatedBy)
        {
            SaveProstheticDetails(saveConservativeDetails, prostheticDetailId, updatedBy);
            return EnumerationUtils.ResponseCode.Success;
        }

        private long SaveProsthetic(ProstheticModel prosthetic)
        {
            var prostheticDb = new PRO_Prosthetic
            {
                SIG_UniqueID = prosthetic.SignUniqueId,
                PRO_CreatedBy = prosthetic.CreatedBy,
                PRO_CreatedOn = DateTime.UtcNow,
                PRO_UpdatedBy = null,
                PRO_UpdatedOn = null
            };
            var toReturn = _unitOfWork.ProstheticRepository.Add(prostheticDb);
            // The commit has to come before reading PRO_ID, because the key is generated when the
            // row is saved.
            _unitOfWork.Commit();
            return toReturn.PRO_ID;
        }

        private void SaveProstheticDetails(ProstheticDetailsModel details, long id, Guid? createdBy)
        {
            var prostheticDetailsDb = new PRD_Prosthetic_Details()
            {
                PRO_ID = id,
                SIG_UniqueID = details.SignUniqueId,
                PRD_CreatedBy = createdBy,
                PRD_CreatedOn = DateTime.UtcNow,
                PRD_UpdatedBy = null,
                PRD_UpdatedOn = null,
                PRD_Value = details.ProstheticValue,
                SVA_UniqueID = details.SignValueUniqueId,
            };
            _unitOfWork.ProstheticDetailsRepository.Add(prostheticDetailsDb);
            _unitOfWork.Commit();
        }
    }
}
