/*
 * Stores, reads, edits and reports on patient anamnesis records through one shared UnitOfWork. The
 * sprain, fracture, prosthetic, surgery and conservative-treatment payloads are handed to their
 * own service classes, while this class manages only the link rows that tie them to an anamnesis.
 * Creation writes the anamnesis row first and then links each child item to the new id. Editing
 * reconciles each child collection by id: it deletes stored rows missing from the request, adds
 * items whose Id is 0 and rewrites values that changed. Other members attach and serve uploaded
 * files, resolve author names and case ids for listings, assemble a translated report dictionary,
 * and compute SF12 and FAOS scores remotely. Most steps commit as soon as they finish, so a
 * failure midway leaves the earlier rows saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using JalneLia.DTO;
using JalneLia.DTO.Cyberen;
using JalneLia.DTO.TalvolixBackOffice;
using JalneLia.Enumerations;
using JalneLia.Repositories.Interfaces;
using JalneLia.Repositories.TalvolixExpert;
using JalneLia.Services.Interfaces;
using JalneLia.ServiceCyberen;
using JalneLia.UnitOfWork;
using static JalneLia.Utils.Cyberen;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Configuration;
using JalneLia.Services.TalvolixBackOffice;

namespace JalneLia.Services
{
    public class AnamnesisServices : IAnamensisServices
    {
        #region Private
        /// <summary>
        /// Single unit of work shared by every method of this instance. Repositories are reached
        /// through it, and most helpers call Commit right after their own change, so writes are
        /// committed step by step as each helper finishes rather than once at the end of a public
        /// call.
        /// </summary>
        private readonly UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();
        /// <summary>
        /// The child-item services are created once per instance. The Save, Update and Delete
        /// helpers below pass the surgery, treatment, prosthetic, fracture and sprain payloads to
        /// them and keep only the anamnesis link rows in this class.
        /// </summary>
        private readonly SurgeryServices _surgeryServices = new SurgeryServices();
        private readonly ConservativeTreatmentServices _treatServices = new ConservativeTreatmentServices();
        private readonly FileUploadServices _fileUploadServices = new FileUploadServices();
        private readonly ProstheticServices _prostheticServices = new ProstheticServices();
        private readonly FractureService _fractureServices = new FractureService();
        private readonly SprainServices _sprainServices = new SprainServices();
        /// <summary>
        /// The user and patient services are used only by the consultation listing method, to turn
        /// author ids into display names.
        /// </summary>
        private readonly UserServices _userServices = new UserServices();
        private readonly PatientServices _patientServices = new PatientServices();

        #endregion
        /// <summary>
        /// Holds the ExpertAPI base address once it has been read; the starting value marks it as
        /// not yet loaded.
        /// </summary>
        private string  _talvolixExpertAPI = "";
        public string Talvolix_ExpertAPI
        {
            get
            {
                // The app setting is read on first use only. If the key is absent, AppSettings
                // yields null, so the field becomes null, no longer matches the initial marker,
                // and later calls return null without reading the setting again.
                if (_talvolixExpertAPI == "")
                {
                    _talvolixExpertAPI = ConfigurationManager.AppSettings["ExpertAPI"];
                }
                return _talvolixExpertAPI;
            }
        }
        #region Save Anamnesis
        /// <summary>
        /// calls the private function to insert data in the database and returns response
        /// </summary> 
        /// <param name="anamnesis"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode CreateAnamnesis(AnamnesisModel anamnesis, out long? anamensisId)
        {
            // The anamnesis row is saved and committed first because every child link needs its
            // generated id. Each child list is then written by its own helper, which commits per
            // item. The finally block commits once more whether or not a step throws, so rows
            // written before an exception stay stored and the exception still reaches the caller;
            // when nothing throws the method always reports Success.
            try
            {
                anamensisId = SaveAnamnesis(anamnesis);

                // Details are plain rows owned by the anamnesis, so they are inserted directly,
                // one Add and one Commit per detail. An empty list skips the block; a null list
                // throws at Count, after which the finally block still commits.
                if (anamnesis.AnamnesisDetails.Count > 0 && anamnesis.AnamnesisDetails.Any())
                {
                    foreach (var each in anamnesis.AnamnesisDetails)
                    {
                        AddAnamnesisDetails(each, anamensisId.Value);
                    }
                }
                if (anamnesis.AnamnesisSurgery.Count > 0 && anamnesis.AnamnesisSurgery.Any())
                {
                    // Surgeries, treatments, fractures, prosthetics and sprains are full items of
                    // their own: each helper creates the item through its service and then adds a
                    // link row from this anamnesis to it. Entries whose payload is null are
                    // skipped inside the helpers rather than here.
                    SaveSurgery(anamnesis.AnamnesisSurgery, anamensisId.Value);
                }
                if (anamnesis.AnamnesisTreatment.Count > 0 && anamnesis.AnamnesisTreatment.Any())
                {
                    SaveTreatment(anamnesis.AnamnesisTreatment, anamensisId.Value);
                }
                if (anamnesis.AnamnesisFracture.Count > 0 && anamnesis.AnamnesisFracture.Any())
                {
                    SaveFracture(anamnesis.AnamnesisFracture, anamensisId.Value);
                }
                if (anamnesis.AnamnesisProsthetics.Count > 0 && anamnesis.AnamnesisProsthetics.Any())
                {
                    SaveProsthetics(anamnesis.AnamnesisProsthetics, anamensisId.Value);
                }
                if (anamnesis.AnamnesisSprain.Count > 0 && anamnesis.AnamnesisSprain.Any())
                {
                    SaveSprain(anamnesis.AnamnesisSprain, anamensisId.Value);
                }
                return EnumerationUtils.ResponseCode.Success;
            }
            finally
            {
                _unitOfWork.Commit();
            }
        }
        #endregion Save Anamnesis

        #region Retrieve anamnesis
        /// <summary>
        /// /// Retrieve and assign anamnesis
        /// </summary>
        /// <param name="anamnesisId"></param>
        /// <param name="patientId"></param>
        /// <param name="anamnesisList"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetAnamnesis(long? anamnesisId, long? patientId,
            out List<AnamnesisModel> anamnesisList)
        {
            // The result starts as DataNotFound with a null list, so a caller sees both only when
            // no anamnesis rows match.
            var result = EnumerationUtils.ResponseCode.DataNotFound;
            anamnesisList = null;

            // Null ids are passed on as 0; whether that call then filters by anamnesis, by patient
            // or both is decided inside the repository method.
            var anamnesisEntities = _unitOfWork.AnamnesisRepository.GetAnamnesisList(anamnesisId ?? 0, patientId ?? 0)
                .ToList();
            if (anamnesisEntities.Count == 0)
                return result;
            // Each Select wraps the previous anonymous object and adds one more child list, so the
            // final projection reaches the root row through the path f.e.d.c.b.a. Every layer runs
            // its own queries per anamnesis, so for N anamneses each of the six child loaders runs
            // N times. Adding another child type means adding one layer and lengthening every path
            // in the final projection by one step.
            var output = anamnesisEntities.Select(eachAnamnesis => new
            {
                eachAnamnesis,
                anamnesisDetailsList = GetAnamnesisDetailsByAnmId(eachAnamnesis.ANM_ID),
            }).Select(a => new
                {
                    a,
                    anamnesisSurgeryList = GetAnamnesisSurgery(a.eachAnamnesis.ANM_ID)
                })
                .Select(b => new
                {
                    b,
                    anamnesisTreatmentList = GetAnamnesisConservativeTreatment(b.a.eachAnamnesis.ANM_ID)
                })
                .Select(c => new
                {
                    c,
                    anamnesisProstheticList = GetAnamnesisProsthetic(c.b.a.eachAnamnesis.ANM_ID)
                })
                .Select(d => new
                {
                    d,
                    anamnesisFractureList = GetAnamnesisFracture(d.c.b.a.eachAnamnesis.ANM_ID)
                })
                .Select(e => new
                {
                    e,
                    anamnesisSprainList = GetAnamnesisSprain(e.d.c.b.a.eachAnamnesis.ANM_ID)
                })

                .Select(f => new AnamnesisModel
                {
                    Id = f.e.d.c.b.a.eachAnamnesis.ANM_ID,
                    PatientId = f.e.d.c.b.a.eachAnamnesis.PAT_ID,
                    CreatedOn = f.e.d.c.b.a.eachAnamnesis.ANM_CreatedOn,
                    CreatedBy = f.e.d.c.b.a.eachAnamnesis.ANM_CreatedBy,
                    UpdatedOn = f.e.d.c.b.a.eachAnamnesis.ANM_UpdatedOn,
                    UpdatedBy = f.e.d.c.b.a.eachAnamnesis.ANM_UpdatedBy,
                    AnamnesisDetails = f.e.d.c.b.a.anamnesisDetailsList,
                    AnamnesisSurgery = f.e.d.c.b.anamnesisSurgeryList,
                    AnamnesisTreatment = f.e.d.c.anamnesisTreatmentList,
                    AnamnesisProsthetics = f.e.d.anamnesisProstheticList,
                    AnamnesisFracture = f.e.anamnesisFractureList,
                    AnamnesisSprain = f.anamnesisSprainList
                }).ToList();
            
            result = EnumerationUtils.ResponseCode.Success;
            // The list is assigned only after every anamnesis has been fully loaded, so a caller
            // never sees a partly built list.
            anamnesisList = output;
            return result;
        }
        #endregion Retrieve anamnesis

        #region SaveAnamnesisBlobDetails
        /// <summary>
        /// save anamnesis blob details
        /// </summary>
        /// <param name="anamnesisBlobDetails"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode SaveAnamnesisBlobDetails(AnamnesisBlobDetails anamnesisBlobDetails)
        {
            // Maps the DTO onto the blob entity field by field and commits at once. No lookup of
            // the anamnesis is done here, and the result is Success whenever no exception is
            // thrown.
            var anamBlob = new ANB_Anamnesis_BlobDetails
            {
                ANM_ID = anamnesisBlobDetails.AnmId,
                ANB_BlobPath = anamnesisBlobDetails.BlobPath,
                ANB_BlobType = anamnesisBlobDetails.BlobType,
                SIG_UniqueID = anamnesisBlobDetails.SignUniqueId
            };
            _unitOfWork.AnamnesisBlobDetailsRepository.Add(anamBlob);
            _unitOfWork.Commit();
            return EnumerationUtils.ResponseCode.Success;
        }
        #endregion SaveAnamnesisBlobDetails

        #region File Upload
        /// <summary>
        /// Save file uploads
        /// </summary>
        /// <param name="request"></param>
        /// <param name="anamnesisId"></param>
        /// <param name="blobType"></param>
        /// <returns></returns>
        public async Task<EnumerationUtils.ResponseCode> FileUploadInAnamnesis(HttpRequestMessage request,   long anamnesisId,
            int blobType, string signUniqueId)
        {
            // The anamnesis must exist because its patient id decides where the upload service
            // stores the file; a missing anamnesis returns DataNotFound before anything is
            // uploaded.
            var response = EnumerationUtils.ResponseCode.DataNotFound;
            var anamnesis = _unitOfWork.AnamnesisRepository.FindBy(x => x.ANM_ID == anamnesisId).FirstOrDefault();
            if (anamnesis == null)
                return response;
            // A null PAT_ID is passed as 0. A null path from the upload service means nothing was
            // stored, so no blob row is written and the result stays DataNotFound.
            var blobPath =
                await _fileUploadServices.Fileupload(request, anamnesis.PAT_ID ?? 0);
            if (blobPath == null)
                return response;
            var anamBlob = new AnamnesisBlobDetails
            {
                AnmId = anamnesisId,
                BlobPath = blobPath,
                BlobType = blobType,
                SignUniqueId = signUniqueId
            };
            // The stored path, the caller's blob type and the sign id become one blob row,
            // committed inside SaveAnamnesisBlobDetails, whose code becomes the final result.
            response = SaveAnamnesisBlobDetails(anamBlob);
            return response;
        }
        #endregion File Upload

        #region DownLoad File
        /// <summary>
        /// Get file.
        /// </summary>
        /// <param name="patientId">form parameters</param>
        /// <param name="anamnesisId">form parameters</param> 
        /// <param name="blobType">form parameters</param>
        /// <param name="resultModel">returns the list containing the result</param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode DownloadFile(long? patientId, long? anamnesisId, int? blobType, out GetFileResultModel resultModel)
        {
            // Returns the metadata of every matching blob together with its file content keyed by
            // blob id, or DataNotFound with a null model when there is nothing to return.
            var response = EnumerationUtils.ResponseCode.DataNotFound;
            Dictionary<long, byte[]> resultDictionary = new Dictionary<long, byte[]>();
            resultModel = null;
            List<AnamnesisBlobDetails> result;

            // A null or zero patient id means the caller identified the anamnesis directly.
            // Otherwise the first anamnesis found for the patient is used, so with several
            // anamneses per patient the one chosen depends on the repository's order. A null blob
            // type becomes 0, which selects blobs of every type.
            if (patientId == null || patientId == 0)
            {
                result = GetAnamnesisBlobDetails(anamnesisId ?? 0, blobType ?? 0);
            }
            else
            {
                var anam = GetAnamnesisByPatientId((long)patientId);
                if (anam == null)
                    return response;
                result = GetAnamnesisBlobDetails(anam.ANM_ID, blobType ?? 0);
            }

            // No blob rows and no anamnesis for the patient both end here or above as DataNotFound
            // with a null result model.
            if (result.Count == 0)
                return response;

            // Each file is read whole from BlobPath on the local file system; a missing or
            // unreadable file throws and ends the whole download. Dictionary.Add throws if two
            // blob rows carry the same Id.
            foreach (var each in result)
            {
                // Read the file and convert it to Byte Array

                byte[] bytes = File.ReadAllBytes(each.BlobPath);
                resultDictionary.Add(each.Id, bytes);
            }
            response = EnumerationUtils.ResponseCode.Success;
            // The model receives the metadata list and the byte map together; a row and its
            // content are matched through the blob id.
            resultModel = new GetFileResultModel(result, resultDictionary);
            return response;
        }

        /// <summary>
        /// Same lookup as the overload above, but file content is read only when type is 1. Any
        /// other type returns Success with the blob metadata and an empty byte map, as long as blob
        /// rows exist.
        /// </summary>
        public EnumerationUtils.ResponseCode DownloadFile(long? patientId, long? anamnesisId, int? blobType, int type,
            out GetFileResultModel resultModel)
        {
            var response = EnumerationUtils.ResponseCode.DataNotFound;
            Dictionary<long, byte[]> resultDictionary = new Dictionary<long, byte[]>();
            resultModel = null;
            List<AnamnesisBlobDetails> result;
            if (patientId == null || patientId == 0)
            {
                result = GetAnamnesisBlobDetails(anamnesisId ?? 0, blobType ?? 0);
            }
            else
            {
                var anam = GetAnamnesisByPatientId((long)patientId);
                if (anam == null)
                    return response;
                result = GetAnamnesisBlobDetails(anam.ANM_ID, blobType ?? 0);
            }

            if (result.Count == 0)
                return response;


            // With type 1, content is loaded exactly as in the first overload, including the
            // exception on a missing file.
            if (type == 1)
            {
                foreach (var each in result)
                {
                    // Read the file and convert it to Byte Array

                    byte[] bytes = File.ReadAllBytes(each.BlobPath);
                    resultDictionary.Add(each.Id, bytes);
                }
            }

            response = EnumerationUtils.ResponseCode.Success;
            resultModel = new GetFileResultModel(result, resultDictionary);
            return response;
        }
        #endregion DownLoad File

        #region Get Last Anamnesis
        /// <summary>
        /// Get AnamnesisId based on Patient
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="anamnesisId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode CheckAnamnesis(long? patientId, out long? anamnesisId)
        {
            // Takes the first anamnesis the repository returns for the patient. When there is none
            // the id is null, and a null long? is never greater than 0, so the comparison fails
            // and the result is DataNotFound with a null id.
            var response = EnumerationUtils.ResponseCode.DataNotFound;
            anamnesisId =
                _unitOfWork.AnamnesisRepository.FindBy(e => e.PAT_ID == patientId).FirstOrDefault()?
                    .ANM_ID;
            if (anamnesisId > 0)
            {
                response = EnumerationUtils.ResponseCode.Success;
            }
            return response;
        }
        #endregion Get Last Anamnesis
        #region CheckAnamnesisByAnmId
        /// <summary>
        /// Check if anamensisId belongs to patient or not
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="anamnesisId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode CheckAnamnesisByAnmId(long? patientId, long anamnesisId)
        {
            EnumerationUtils.ResponseCode response;
            // Succeeds only when a row matches both the patient and the anamnesis id, so an
            // anamnesis belonging to another patient reports DataNotFound just like a missing one.
            if (_unitOfWork.AnamnesisRepository.FindBy(e => e.PAT_ID == patientId && e.ANM_ID == anamnesisId).FirstOrDefault() !=
                null)
            {
                response = EnumerationUtils.ResponseCode.Success;

            }
            else
            {
                response = EnumerationUtils.ResponseCode.DataNotFound;
            }
            return response;
        }
        #endregion CheckAnamnesisByAnmId
        #region editanamnesis
        /// <summary>
        /// edit anamnesis
        /// </summary>
        /// <param name="anamnesis"></param>
        /// <param name="anamnesisId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode EditAnamnesis(AnamnesisModel anamnesis, long anamnesisId)
        {

            // Details are reconciled by id against the stored rows of this anamnesis. Example:
            // stored ids 4, 5, 6 and request ids 0, 5, 6 give sameIds {5, 6} and diffIds {4}; row
            // 4 is deleted, the detail with Id 0 is inserted, and 5 and 6 are rewritten only if
            // their values differ. A nonzero id that is not stored, such as 9, is in neither list
            // and is ignored.
            var toEdit = anamnesis.AnamnesisDetails;
            var sameIds =
                toEdit.Select(e => e.Id)
                    .ToList()
                    .Intersect(_unitOfWork.AnamnesisDetailsRepository.FindBy(e => e.ANM_ID == anamnesisId)
                        .Select(e => e.AND_ID)
                    .ToList())
                    .ToList();
            var diffIds =
                _unitOfWork.AnamnesisDetailsRepository.FindBy(e => e.ANM_ID == anamnesisId)
                    .Select(e => e.AND_ID)
                    .ToList()
                    .Except(toEdit.Select(e => e.Id).ToList())
                    .ToList();

            // diffIds was computed before this loop, so rows inserted here can never be in it and
            // are not deleted below.
            foreach (var each in toEdit)
            {
                UpdateAnamnesisDetails(each, anamnesisId, sameIds);
            }

            // Each stored detail the request no longer lists is deleted and committed on its own.
            foreach (var eachId in diffIds)
            {
                _unitOfWork.AnamnesisDetailsRepository.DeleteWhere(e => e.AND_ID == eachId);
                _unitOfWork.Commit();
            }
            // Each child collection goes through its own Update helper. An empty collection
            // removes every stored item of that kind from the anamnesis, deleting the item itself
            // along with its link.
            UpdateSurgery(anamnesis.AnamnesisSurgery, anamnesisId);
            UpdateTreatment(anamnesis.AnamnesisTreatment, anamnesisId);
            UpdateFracture(anamnesis.AnamnesisFracture, anamnesisId);
            UpdateProsthetics(anamnesis.AnamnesisProsthetics, anamnesisId);
            UpdateSprain(anamnesis.AnamnesisSprain, anamnesisId);
            // Success is returned whenever nothing throws; all earlier steps have already
            // committed their own changes.
            return EnumerationUtils.ResponseCode.Success;
        }
        #endregion edit
        #region Delete Blob
        /// <summary>
        /// Delete Blob
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="anamnesisId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode DeleteBlob(int? fileId, int? anamnesisId)
        {

            // Three cases: with both ids, one blob of that anamnesis is deleted, file first and
            // row second; with only a file id, that blob is deleted whichever anamnesis it belongs
            // to; with only an anamnesis id, every blob row of the anamnesis is removed. With both
            // ids null nothing is deleted, yet the call still commits and reports Success.
            if (fileId != null && anamnesisId != null)
            {
                var physicalPath = (_unitOfWork.AnamnesisBlobDetailsRepository
                    .FindBy(e => e.ANM_ID == anamnesisId && e.ANB_ID == fileId).FirstOrDefault())?.ANB_BlobPath;
                // File.Exists returns false for a null path, so a missing row skips the file
                // delete and the row delete below simply matches nothing.
                if (File.Exists(physicalPath) && physicalPath != null)
                    File.Delete(physicalPath);
                _unitOfWork.AnamnesisBlobDetailsRepository
                    .DeleteWhere(e => e.ANB_ID == fileId && e.ANM_ID == anamnesisId);

            }
            else if (fileId != null)
            {
                var physicalPath =
                    (_unitOfWork.AnamnesisBlobDetailsRepository.FindBy(e => e.ANB_ID == fileId)
                        .FirstOrDefault())?.ANB_BlobPath;
                if (File.Exists(physicalPath) && physicalPath != null)
                    File.Delete(physicalPath);
                _unitOfWork.AnamnesisBlobDetailsRepository.DeleteWhere(e => e.ANB_ID == fileId);
            }
            else if (anamnesisId != null)
            {
                // No path is read in this case, so the files of these blobs stay on disk after
                // their rows are removed.
                _unitOfWork.AnamnesisBlobDetailsRepository.DeleteWhere(e => e.ANM_ID == anamnesisId);

            }
            _unitOfWork.Commit();
            return EnumerationUtils.ResponseCode.Success;
        }
        #endregion Delete Blob

        #region Create Anamnesis
        /// <summary>
        /// calls the private function to insert data in the database and returns response
        /// </summary>
        /// <param name="patientId"></param>
        /// <returns></returns>
        public long CreateAnamnesis(int patientId, Guid token, Guid user)
        {
            // Creates an empty anamnesis stamped with the release version reported as current for
            // the token. Returns the new id, or 0 when the version lookup does not succeed, in
            // which case nothing is written.
            VersionServices vs = new VersionServices();
            try
            {
                int versionId = 0;
                // versionId is filled through the out parameter; its value is used only when the
                // call reports Success.
                var result = vs.GetCurrentReleaseVersionId(token, out versionId);

                if (result == EnumerationUtils.ResponseCode.Success)
                {
                    ANM_Anamnesis objAnamnesis = new ANM_Anamnesis();
                    objAnamnesis.PAT_ID = patientId;
                    // Creation time is stored in UTC and the creator is the user argument.
                    objAnamnesis.ANM_CreatedOn = DateTime.UtcNow;
                    objAnamnesis.ANM_CreatedBy = user;
                    objAnamnesis.VER_ID = versionId;

                    ANM_Anamnesis savedAnamnesis = _unitOfWork.AnamnesisRepository.Add(objAnamnesis);
                    // The id is read from the saved entity only after Commit, the same order
                    // SaveAnamnesis uses.
                    _unitOfWork.Commit();

                    return savedAnamnesis.ANM_ID;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception)
            {
                // Exceptions are rethrown unchanged; the catch adds no handling of its own.
                throw;
            }
        }
        #endregion Create Anamnesis

        #region GetPatientAnamnesesFormUrls
        /// <summary>
        /// get patient forms list
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="patientId"></param>
        /// <param name="anamnesisList"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetAnamnesisListForConsultationMapping(int? caseId, int patientId, out List<AnamnesisModel> anamnesisList)
        {
            // Lists every anamnesis of a patient, adding a display name for the person who last
            // edited it and the case id it is attached to through a consultation.
            anamnesisList = null;
            // Single-entry caches for the last staff author and the last patient author seen.
            // Consecutive rows by the same person reuse the cached name instead of another lookup;
            // a different person replaces the cache, so authors who alternate from row to row are
            // looked up each time.
            Guid CurrUserId = Guid.Empty;
            string CurrUsername = "";
            Guid CurrPatUserId = Guid.Empty;
            string CurrPatientname = "";

            List<AnamnesisModel> anamnesisListTemp = _unitOfWork.AnamnesisRepository.FindBy(x => x.PAT_ID == patientId).
                Select(e => new AnamnesisModel(e)).ToList();
            foreach (var resultAnamnesis in anamnesisListTemp) 
            {
                // The author is UpdatedBy when it is set, otherwise CreatedBy; in both branches
                // the resolved name is written to UpdatedByName.
                if (resultAnamnesis.UpdatedBy != null)
                {
                    if (resultAnamnesis.UpdatedBy == CurrUserId)
                    {
                        resultAnamnesis.UpdatedByName = CurrUsername;
                    }
                    else
                    {
                        var CurrUser = _userServices.GetUserByUserId((Guid)resultAnamnesis.UpdatedBy);
                        // Staff users are named from the user record, with doctors prefixed by
                        // 'Dr. '. Example: a doctor whose full name is 'A B' is shown as 'Dr. A
                        // B', while any other staff role shows just 'A B'.
                        if (CurrUser.roleValue != (int)EnumerationUtils.Role.Patient)
                        {
                            if (CurrUser.roleValue == (int)EnumerationUtils.Role.Doctor)
                            {
                                CurrUsername = "Dr. " + CurrUser.FullName;
                            }
                            else
                            {
                                CurrUsername = CurrUser.FullName;
                            }
                            resultAnamnesis.UpdatedByName = CurrUsername;
                            CurrUserId = resultAnamnesis.UpdatedBy.Value;
                        }
                        else    //Patient
                        {

                            // Patient authors are named from the patient record instead of the
                            // user record. The cache key stored afterwards is the USR_ID returned
                            // in that record.
                            if (resultAnamnesis.UpdatedBy == CurrPatUserId)
                            {
                                resultAnamnesis.UpdatedByName = CurrPatientname;
                            }
                            else
                            {
                                var Patient = new PatientModel();

                                _patientServices.GetPatientByUserId((Guid)resultAnamnesis.UpdatedBy, out Patient);
                                // The name is the first and last name joined by a single space.
                                resultAnamnesis.UpdatedByName = Patient.FirstName + ' ' + Patient.LastName;
                                CurrPatUserId = Patient.USR_ID;
                                CurrPatientname = Patient.FirstName + ' ' + Patient.LastName;
                            }
                        }
                    }
                }
                else
                {
                    // Same resolution as the branch above, applied to the creator when the row was
                    // never updated; the result still goes to UpdatedByName.
                    if (resultAnamnesis.CreatedBy == CurrUserId)
                    {
                        resultAnamnesis.UpdatedByName = CurrUsername;
                    }
                    else
                    {
                        var CurrUser = _userServices.GetUserByUserId((Guid)resultAnamnesis.CreatedBy);
                        if (CurrUser.roleValue != (int)EnumerationUtils.Role.Patient)
                        {
                            if (CurrUser.roleValue == (int)EnumerationUtils.Role.Doctor)
                            {
                                CurrUsername = "Dr. " + CurrUser.FullName;
                            }
                            else
                            {
                                CurrUsername = CurrUser.FullName;
                            }
                            resultAnamnesis.UpdatedByName = CurrUsername;
                            CurrUserId = resultAnamnesis.CreatedBy.Value;
                        }
                        else    //Patient
                        {


                            if (resultAnamnesis.CreatedBy == CurrPatUserId)
                            {
                                resultAnamnesis.UpdatedByName = CurrPatientname;
                            }
                            else
                            {
                                var Patient = new PatientModel();
                                _patientServices.GetPatientByUserId((Guid)resultAnamnesis.CreatedBy, out Patient);
                                resultAnamnesis.UpdatedByName = Patient.FirstName + ' ' + Patient.LastName;
                                CurrPatUserId = Patient.USR_ID;
                                CurrPatientname = Patient.FirstName + ' ' + Patient.LastName;
                            }
                        }
                    }
                }

                /*Case*/
                
                var consultationMapping = _unitOfWork.ConsultationMappingRepository.FindBy(x => x.ANM_ID == resultAnamnesis.Id).Select(x => new ConsultationMappingModel(x)).FirstOrDefault();
                // Only the first consultation mapping of the anamnesis is used. caseId is set only
                // when both the mapping and its consultation exist; otherwise it keeps the model's
                // default.
                if (consultationMapping != null)
                {
                    var consultation = _unitOfWork.ConsultationRepository.FindBy(x => x.CON_Id == consultationMapping.ConsultationId).FirstOrDefault();
                    if (consultation != null) resultAnamnesis.caseId = consultation.CAS_Id;
                }
            }
            // Success is reported even when the patient has no anamnesis and the list is empty.
            anamnesisList = anamnesisListTemp;
            return EnumerationUtils.ResponseCode.Success;
        }
        #endregion GetPatientAnamnesesFormUrls

        #region Anamnesis Report
        /// <summary>
        /// Builds the report for one anamnesis as a flat dictionary keyed by SignAttr pairs of sign
        /// id and value id. Answers that carry a value id are collected as 'SIG@SVA' strings and
        /// translated in one batch near the end; free-text answers go in as stored. Patient
        /// identity comes from an external SOAP service. Returns null when the anamnesis does not
        /// exist.
        /// </summary>
        public AnamesisReportModel GetReportData(long anmId, string token, string lang)
        {
            // dict is the final report map. Its Add calls throw on a repeated key, so every source
            // feeding it below must produce distinct SignAttr pairs.
            Dictionary<SignAttr, string> dict = new Dictionary<SignAttr, string>();
            // Holds the keys awaiting translation, each in 'SIG@SVA' form; it is also checked so
            // that later details for an already queued pair are skipped.
            List<string> filteredUnique = new List<string>();

            try
            {
                ANM_Anamnesis anamnesisData = _unitOfWork.AnamnesisRepository.FindBy(e => e.ANM_ID == anmId).FirstOrDefault();

                if (anamnesisData != null)
                {
                    // caseId stays null when the anamnesis has no consultation mapping, and then
                    // the report gets no Case entry.
                    int? caseId = null;
                    COM_ConsultationMapping cmData = _unitOfWork.ConsultationMappingRepository.FindBy(e => e.ANM_ID == anmId).FirstOrDefault();
                    if (cmData != null)
                    {
                        // Assumes the mapped consultation exists. FirstOrDefault().CAS_Id throws
                        // if the mapping points at a missing consultation.
                        caseId = _unitOfWork.ConsultationRepository.FindBy(e => e.CON_Id == cmData.CON_ID).FirstOrDefault().CAS_Id;
                    }

                    // The patient's user id leads to the profile culture, which is used only for
                    // the sprain previous-treatment labels; the rest of the report is translated
                    // in lang.
                    Guid patientUserId = (_unitOfWork.PatientRepository.FindBy(e => e.PAT_Id == anamnesisData.PAT_ID).FirstOrDefault()).USR_ID;

                    string patientCulture = (_unitOfWork.UserProfileRepository.FindBy(e => e.USR_Id == patientUserId).FirstOrDefault()).USR_Culture;

                    // Raw detail rows are loaded, not models, because the loop below reads
                    // SVA_UniqueID and AND_Value directly.
                    var anamnesisDetails = _unitOfWork.AnamnesisDetailsRepository.FindBy(e => e.ANM_ID == anmId).ToList();
                    var conservativeTreatment = GetAnamnesisConservativeTreatment(anmId);
                    // true selects surgeries whose ParentEventId is 1, false those whose
                    // ParentEventId is 0.
                    var surgicalTreatments = GetAnamnesisSurgicalTreatments(anmId, true);
                    var surgicalPreviousTreatments = GetAnamnesisSurgicalTreatments(anmId, false);
                    // Blob type 0 loads every blob of the anamnesis.
                    List<AnamnesisBlobDetails> anamnesisBlobDetails = GetAnamnesisBlobDetails(anmId, 0);

                    // Detail answers that carry both a value id and a value are staged here and
                    // merged after the loop, so they only fill pairs that dict does not already
                    // hold.
                    Dictionary<SignAttr, string> dictTemp = new Dictionary<SignAttr, string>();

                    foreach (var each in anamnesisDetails)
                    {
                        // Ids beginning with UNIQUE go straight into dict under the pair (id, id).
                        // Any other detail with a value id is staged in dictTemp when it has a
                        // value, or queued for translation when its value is empty. Details with
                        // an empty value id and no UNIQUE prefix are not taken here. Example: sign
                        // X, value id Y and value '' queue 'X@Y'; a later row for X and Y is
                        // skipped because that pair is already queued.
                        if (each.SVA_UniqueID.StartsWith("UNIQUE"))
                        {
                            dict.Add(new SignAttr(each.SVA_UniqueID, each.SVA_UniqueID), each.AND_Value);

                        } else if(! each.SVA_UniqueID.Equals("") 
                            && !filteredUnique.Contains(each.SIG_UniqueID + "@" + each.SVA_UniqueID)){
                                if(!each.AND_Value.Equals("")){

                                dictTemp.Add(new SignAttr(each.SIG_UniqueID , each.SVA_UniqueID  ), each.AND_Value);

                                }else{

                                   filteredUnique.Add(each.SIG_UniqueID + "@" + each.SVA_UniqueID);

                                }                          

                        }

                    }

                    // A staged value fills only a gap; a pair already placed in dict keeps its
                    // first value.
                    foreach (KeyValuePair<SignAttr, string> each in dictTemp)
                    {

                        if (!dict.ContainsKey(each.Key))
                        {

                            dict.Add(each.Key , each.Value);

                        }
                    }

                    // Conservative treatment answers: a detail with a value id is queued for
                    // translation, and a free-text detail goes into dict under its sign id paired
                    // with the empty value id. Treatments whose own sign id is empty are skipped
                    // entirely.
                    foreach (var treatment in conservativeTreatment)
                    {
                        if (treatment.ConservativeTreatment.SignUniqueId != "")
                        {

                            foreach (var each in treatment.ConservativeTreatment.TreatmentDetails)
                            {

                                if (each.SignUniqueId != "")
                                {

                                    if(! each.TreatmentValueUniqueId.Equals("")){

                                        filteredUnique.Add(each.SignUniqueId + "@" + each.TreatmentValueUniqueId);

                                    }else{
                                        dict.Add(new SignAttr(each.SignUniqueId, each.TreatmentValueUniqueId), each.TreatmentValue);

                                    }
                                    
                                }
                            }
                        }
                    }
                    // Only standalone surgeries are used, those whose FractureId and SprainId are
                    // both 0; surgeries belonging to a fracture or a sprain are left out of the
                    // flat dictionary.
                    foreach (var treatment in surgicalTreatments)
                    {
                        if (treatment.Surgery.SignUniqueId != "")
                        {
                            if (treatment.Surgery.FractureId == 0 && treatment.Surgery.SprainId == 0)
                            {
                                foreach (var each in treatment.Surgery.SurgeryDetails)
                                {

                                    if (each.SignUniqueId != "")
                                    {

                                        if(! each.SurgeryValueUniqueId.Equals("")){

                                            filteredUnique.Add(each.SignUniqueId + "@" +  each.SurgeryValueUniqueId);

                                        }else{

                                            dict.Add(new SignAttr(each.SignUniqueId, each.SurgeryValueUniqueId), each.SurgeryValue);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Same filtering for the ParentEventId 0 surgeries, so both groups feed the
                    // same translation queue and the same dict.
                    foreach (var treatment in surgicalPreviousTreatments)
                    {
                        if (treatment.Surgery.SignUniqueId != "")
                        {
                            if (treatment.Surgery.FractureId == 0 && treatment.Surgery.SprainId == 0)
                            {
                                foreach (var each in treatment.Surgery.SurgeryDetails)
                                {
                                    if (each.SignUniqueId != "")
                                    {
                                        if (!each.SurgeryValueUniqueId.Equals(""))
                                        {
                                            filteredUnique.Add(each.SignUniqueId + "@" + each.SurgeryValueUniqueId);
                                        }
                                        else
                                        {
                                            dict.Add(new SignAttr(each.SignUniqueId, each.SurgeryValueUniqueId), each.SurgeryValue);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Fracture, sprain and prosthetic answers are read through the entity's
                    // navigation collections rather than through the services. A value id queues a
                    // translation; an empty one stores the raw value under the sign id and the
                    // empty value id.
                    foreach (var anmFracture in anamnesisData.AFR_Anamnesis_Fracture)
                    {
                        foreach (var each in anmFracture.FRA_Fracture.FRD_Fracture_Details)
                        {
                            if(each.SVA_UniqueID != ""){
                                filteredUnique.Add(each.SIG_UniqueID + "@"+  each.SVA_UniqueID);
                            } else {
                                dict.Add(new SignAttr(each.SIG_UniqueID, each.SVA_UniqueID), each.FRD_Value);
                            }
                        }
                    }
                    foreach (var anmSprain in anamnesisData.ASP_Anamnesis_Sprain)
                    {
                        // The previous-treatment answers of each sprain are gathered into one
                        // label string, except the no-treatment answer, which is queued and
                        // translated like any other value.
                        List<String> sprainTreatments = new List<string>();
                        foreach (var each in anmSprain.SPR_Sprain.SPD_Sprain_Details)
                        {
                            if (each.SIG_UniqueID.Equals("SIG_UNIQUEID_PREVIOUS_TREATMENT"))
                            {
                                if (each.SVA_UniqueID.Equals("ATTR_VALUE_PREVIOUS_TREATMENT_NO_TREATMENT"))
                                {
                                    filteredUnique.Add(each.SIG_UniqueID + "@" + each.SVA_UniqueID);
                                }
                                else
                                {
                                    sprainTreatments.Add(each.SIG_UniqueID + "@" + each.SVA_UniqueID);
                                }

                            }
                            else if (each.SVA_UniqueID != "")
                            {
                                filteredUnique.Add(each.SIG_UniqueID + "@" + each.SVA_UniqueID);
                            }
                            else
                            {
                                dict.Add(new SignAttr(each.SIG_UniqueID, each.SVA_UniqueID), each.SPD_Value);
                            }
                        }
                        // The list is created just above, so only its Count decides. Labels are
                        // resolved in the patient's culture and joined with a trailing ', ', e.g.
                        // labels A and B give 'A, B, '. The entry uses a fixed key, so a second
                        // sprain with previous treatments would repeat it and Add would throw.
                        if (sprainTreatments != null && sprainTreatments.Count > 0)
                        {
                            string sprainVals = "";
                            foreach (var each in GetResultDictionary(token, patientCulture, sprainTreatments))
                            {
                                sprainVals = sprainVals + each.Value + ", ";
                            }
                            dict.Add(new SignAttr("SIG_UNIQUEID_PREVIOUS_TREATMENT", "SIG_UNIQUEID_PREVIOUS_TREATMENT"), sprainVals);
                        }
                    }
                    foreach (var anmPros in anamnesisData.APR_Anamnesis_Prosthetic)
                    {
                        foreach (var each in anmPros.PRO_Prosthetic.PRD_Prosthetic_Details)
                        {
                            if (each.SVA_UniqueID != "")
                            {
                                filteredUnique.Add(each.SIG_UniqueID + "@" + each.SVA_UniqueID);
                            }
                            else
                            {
                                dict.Add(new SignAttr(each.SIG_UniqueID, each.SVA_UniqueID), each.PRD_Value);
                            }
                        }
                    }

                    foreach (var each in anamnesisBlobDetails)
                    {
                        // Only the file name after the last backslash is shown. The key is fixed,
                        // so this Add succeeds for at most one blob per anamnesis.
                        dict.Add(new SignAttr("Previous_Examination", "Previous_Examination"), each.BlobPath.Split('\\').LastOrDefault());
                    }
                    // The patient's share id is the identifier passed to the external service; the
                    // login and password come from app settings, and DefaultInstitutionId must
                    // parse as an int or int.Parse throws.
                    var patientShareId = (_unitOfWork.PatientRepository.FindBy(e => e.USR_ID == patientUserId).FirstOrDefault()).PAT_ShareId;
                    int institutionId = int.Parse(ConfigurationManager.AppSettings["DefaultInstitutionId"]);
                    string serverLogin = ConfigurationManager.AppSettings["CyberenLogin"];
                    string password = ConfigurationManager.AppSettings["CyberenPwd"];
                    FendeLixWsSoapClient service = new FendeLixWsSoapClient();

                    var serviceResponse = service.GetPatientById(serverLogin, password, patientShareId);
                    // The service answers with a JSON envelope whose Message is itself a JSON
                    // patient object; dates in it are read in dd/MM/yyyy form.
                    CyberenReturn validResponse =
                        JsonConvert.DeserializeObject<CyberenReturn>(serviceResponse);
                    var pat = JsonConvert.DeserializeObject<CyberenPatient>(validResponse.Message, new JsonConverter[]{  new IsoDateTimeConverter
                    {
                        DateTimeFormat = "dd/MM/yyyy"
                    }});
                    if (caseId != null)
                    {
                        dict.Add(new SignAttr("Case", "Case"), caseId.ToString());
                    }
                    // Fixed header entries use the same text for both halves of their SignAttr
                    // key.
                    dict.Add(new SignAttr("AnamnesisId", "AnamnesisId"), anmId.ToString());
                    dict.Add(new SignAttr("Name", "Name"), pat.Name);
                    dict.Add(new SignAttr("Forname", "Forname"), pat.Firstname);
                    dict.Add(new SignAttr("Gender", "Gender"), pat.Gender);
                    // Age in whole years: one less while this year's birthday is still ahead.
                    // Birthdate must have a value.
                    dict.Add(new SignAttr("Age", "Age"), (DateTime.Now.Year - pat.Birthdate.Value.Year - (pat.Birthdate.Value > DateTime.Now.AddYears(pat.Birthdate.Value.Year - DateTime.Now.Year) ? 1 : 0)).ToString());
                    // Height and weight must be present: FirstOrDefault returns null for a missing
                    // sign and reading AND_Value then throws. Smoking amount and pain intensity
                    // are optional, so they are checked with Exists before being read.
                    dict.Add(new SignAttr("SIG_UNIQUEID_HEIGHT", "SIG_UNIQUEID_HEIGHT"), anamnesisData.AND_Anamnesis_Details.FirstOrDefault(a => a.SIG_UniqueID.Equals("SIG_UNIQUEID_HEIGHT")).AND_Value);
                    dict.Add(new SignAttr("SIG_UNIQUEID_WEIGHT", "SIG_UNIQUEID_WEIGHT"), anamnesisData.AND_Anamnesis_Details.FirstOrDefault(a => a.SIG_UniqueID.Equals("SIG_UNIQUEID_WEIGHT")).AND_Value);
                    if (anamnesisDetails.Exists(a => a.SIG_UniqueID.Equals("SIG_UNIQUEID_SMOKING_HOW_MANY")))
                    {
                        dict.Add(new SignAttr("SIG_UNIQUEID_SMOKING_HOW_MANY", "SIG_UNIQUEID_SMOKING_HOW_MANY"), anamnesisData.AND_Anamnesis_Details.FirstOrDefault(a => a.SIG_UniqueID.Equals("SIG_UNIQUEID_SMOKING_HOW_MANY")).AND_Value);
                    }
                    if (anamnesisDetails.Exists(a => a.SIG_UniqueID.Equals("SIG_UNIQUEID_PAIN_INTENSITY")))
                    {
                        dict.Add(new SignAttr("SIG_UNIQUEID_PAIN_INTENSITY", "SIG_UNIQUEID_PAIN_INTENSITY"), anamnesisData.AND_Anamnesis_Details.FirstOrDefault(a => a.SIG_UniqueID.Equals("SIG_UNIQUEID_PAIN_INTENSITY")).AND_Value);
                    }
                    
                    // Translations
                    Dictionary<SignAttr, string> resultTranslationDict = GetResultDictionary(token, lang, filteredUnique);
                    // All queued pairs are translated in lang in a single call, and the returned
                    // pairs are added with Add, so a pair that dict already holds would throw.
                    if (resultTranslationDict != null)
                    {
                        foreach (KeyValuePair<SignAttr, string> each in resultTranslationDict)
                        {
                            dict.Add(each.Key, each.Value);
                        }
                    }

                    // Per-surgery label dictionaries for the detailed surgery sections. This list
                    // is built from the ParentEventId 0 surgeries and stored as
                    // SurgicalTreatments; the next one is built from the ParentEventId 1 surgeries
                    // and stored as SurgicalPreviousTreatments.
                    List<Dictionary<SignAttr, string>> resultTreatmentDicts = new List<Dictionary<SignAttr, string>>();
                    foreach (var treatment in surgicalPreviousTreatments)
                    {
                        List<string> uniqueIdList = new List<string>();
                        // Unlike the flat pass above, every detail with a sign id is queued here,
                        // including free-text ones whose key has an empty part after the '@'.
                        if (treatment.Surgery.SignUniqueId != "")
                        {
                            if (treatment.Surgery.FractureId == 0 && treatment.Surgery.SprainId == 0)
                            {
                                foreach (var each in treatment.Surgery.SurgeryDetails)
                                {

                                    if (each.SignUniqueId != "")
                                    {
                                        uniqueIdList.Add(each.SignUniqueId + "@" + each.SurgeryValueUniqueId);
                                    }
                                }
                            }
                        }
                        // One translated dictionary is added per surgery, including a null entry
                        // for surgeries that were skipped. This keeps list positions aligned with
                        // the surgery order.
                        resultTreatmentDicts.Add(GetResultDictionary(token, lang, uniqueIdList));
                    }

                    List<Dictionary<SignAttr, string>> resultPreviousTreatmentDicts = new List<Dictionary<SignAttr, string>>();
                    foreach (var treatment in surgicalTreatments)
                    {
                        List<string> uniqueIdList = new List<string>();
                        if (treatment.Surgery.SignUniqueId != "")
                        {
                            if (treatment.Surgery.FractureId == 0 && treatment.Surgery.SprainId == 0)
                            {
                                foreach (var each in treatment.Surgery.SurgeryDetails)
                                {

                                    if (each.SignUniqueId != "")
                                    {
                                        uniqueIdList.Add(each.SignUniqueId + "@" + each.SurgeryValueUniqueId);
                                    }
                                }
                            }
                        }
                        // Same per-surgery translation for the ParentEventId 1 surgeries, again
                        // one entry per surgery in list order.
                        resultPreviousTreatmentDicts.Add(GetResultDictionary(token, lang, uniqueIdList));
                    }
                    // The flat dict seeds the model, and the two list properties carry the
                    // per-surgery translations.
                    return new AnamesisReportModel(dict) { SurgicalTreatments = resultTreatmentDicts, SurgicalPreviousTreatments = resultPreviousTreatmentDicts };

                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion Anamnesis Report

        #region SF12 Score
        /// <summary>
        /// Scores one anamnesis on the SF12 signs. Each sign listed in the SF12Signs enum must have
        /// exactly one detail row; otherwise the method reports MinimumScoreNotAchieved when a sign
        /// is missing or MaximumScoreExceeded when one is answered more than once, and returns an
        /// empty result without calling the scorer.
        /// </summary>
        public EnumerationUtils.ResponseCode GetSF12Scores(long anmId, string token, out Dictionary<string, double> result)
        {
            EnumerationUtils.ResponseCode retVal = EnumerationUtils.ResponseCode.DataNotFound;
            result = new Dictionary<string, double>();
            // The anamnesis must exist: FirstOrDefault returns null for an unknown id and reading
            // VER_ID then throws. Its VER_ID is passed to the scorer together with the answers.
            var anamVersionId = _unitOfWork.AnamnesisRepository.FindBy(e => e.ANM_ID == anmId).FirstOrDefault().VER_ID;
            Dictionary<string, string> signValueUniqueIds;
            // The enum values are turned into sign ids by their names, through ToString inside
            // FetchSignValueUniqueIds.
            Array signs = Enum.GetValues(typeof(EnumerationUtils.SF12Signs));
            int checkResult = FetchSignValueUniqueIds(anmId, signs, out signValueUniqueIds);
            if (checkResult == 1)
            {
                retVal = EnumerationUtils.ResponseCode.MinimumScoreNotAchieved; //Insufficient data to be able to calculate
            }
            else if(checkResult == 2)
            {
                retVal = EnumerationUtils.ResponseCode.MaximumScoreExceeded;
            }
            else
            {

                // The scorer is built per call from the ExpertAPI address and the caller's token,
                // and the map it returns replaces the empty result.
                ISignValueParameterBusiness objSvaParam = new SignValueParameterBusiness(Talvolix_ExpertAPI, token);
                result = objSvaParam.GetSF12Score(signValueUniqueIds, anamVersionId);
                retVal = EnumerationUtils.ResponseCode.Success;
            }
            return retVal;
        }
        #endregion SF12 Score
        #region FAOS scores
        /// <summary>
        /// Same check-then-score flow as GetSF12Scores, using the FAOSPainSigns enum and the pain
        /// scorer.
        /// </summary>
        public EnumerationUtils.ResponseCode GetFAOSPainScore(long anmId, string token, out Dictionary<string, double> result)
        {
            EnumerationUtils.ResponseCode retVal = EnumerationUtils.ResponseCode.DataNotFound;
            result = new Dictionary<string, double>();
            var anamVersionId = _unitOfWork.AnamnesisRepository.FindBy(e => e.ANM_ID == anmId).FirstOrDefault().VER_ID;
            Dictionary<string, string> signValueUniqueIds;
            Array signs = Enum.GetValues(typeof(EnumerationUtils.FAOSPainSigns));
            int checkResult = FetchSignValueUniqueIds(anmId, signs, out signValueUniqueIds);
            if (checkResult == 1)
            {
                retVal = EnumerationUtils.ResponseCode.MinimumScoreNotAchieved;
            }
            else if (checkResult == 2)
            {
                retVal = EnumerationUtils.ResponseCode.MaximumScoreExceeded;
            } else
            {
                    ISignValueParameterBusiness objSvaParam = new SignValueParameterBusiness(Talvolix_ExpertAPI, token);
                result = objSvaParam.GetFAOSPainScore(signValueUniqueIds, anamVersionId);
                retVal = EnumerationUtils.ResponseCode.Success;
            }

                return retVal;
        }

            /// <summary>
            /// Daily-life subscale; same flow over the FAOSDailyLifeSigns enum.
            /// </summary>
            public EnumerationUtils.ResponseCode GetFAOSDailyLifeScore(long anmId, string token, out Dictionary<string, double> result)
            {
            EnumerationUtils.ResponseCode retVal = EnumerationUtils.ResponseCode.DataNotFound;
            result = new Dictionary<string, double>();
            var anamVersionId = _unitOfWork.AnamnesisRepository.FindBy(e => e.ANM_ID == anmId).FirstOrDefault().VER_ID;
            Dictionary<string, string> signValueUniqueIds;
            Array signs = Enum.GetValues(typeof(EnumerationUtils.FAOSDailyLifeSigns));
            int checkResult = FetchSignValueUniqueIds(anmId, signs, out signValueUniqueIds);
            if (checkResult == 1)
            {
                retVal = EnumerationUtils.ResponseCode.MinimumScoreNotAchieved;
            }
            else if (checkResult == 2)
            {
                retVal = EnumerationUtils.ResponseCode.MaximumScoreExceeded;
            }
            else
            {
                ISignValueParameterBusiness objSvaParam = new SignValueParameterBusiness(Talvolix_ExpertAPI, token);
                result = objSvaParam.GetFAOSDailyScore(signValueUniqueIds, anamVersionId);
                retVal = EnumerationUtils.ResponseCode.Success;
            }

            return retVal;
        }
        /// <summary>
        /// Sports subscale; same flow over the FAOSSportsSigns enum.
        /// </summary>
        public EnumerationUtils.ResponseCode GetFAOSSportsScore(long anmId, string token, out Dictionary<string, double> result)
        {
            EnumerationUtils.ResponseCode retVal = EnumerationUtils.ResponseCode.DataNotFound;
            result = new Dictionary<string, double>();
            var anamVersionId = _unitOfWork.AnamnesisRepository.FindBy(e => e.ANM_ID == anmId).FirstOrDefault().VER_ID;
            Dictionary<string, string> signValueUniqueIds;
            Array signs = Enum.GetValues(typeof(EnumerationUtils.FAOSSportsSigns));
            int checkResult = FetchSignValueUniqueIds(anmId, signs, out signValueUniqueIds);
            if (checkResult == 1)
            {
                retVal = EnumerationUtils.ResponseCode.MinimumScoreNotAchieved;
            }
            else if (checkResult == 2)
            {
                retVal = EnumerationUtils.ResponseCode.MaximumScoreExceeded;
            }
            else
            {
                ISignValueParameterBusiness objSvaParam = new SignValueParameterBusiness(Talvolix_ExpertAPI, token);
                result = objSvaParam.GetFAOSSportsScore(signValueUniqueIds, anamVersionId);
                retVal = EnumerationUtils.ResponseCode.Success;
            }

            return retVal;
        }
        /// <summary>
        /// Quality-of-life subscale; same flow over the FAOSQualitySigns enum.
        /// </summary>
        public EnumerationUtils.ResponseCode GetFAOSQualityLifeScore(long anmId, string token, out Dictionary<string, double> result)
        {
            EnumerationUtils.ResponseCode retVal = EnumerationUtils.ResponseCode.DataNotFound;
            result = new Dictionary<string, double>();
            var anamVersionId = _unitOfWork.AnamnesisRepository.FindBy(e => e.ANM_ID == anmId).FirstOrDefault().VER_ID;
            Dictionary<string, string> signValueUniqueIds;
            Array signs = Enum.GetValues(typeof(EnumerationUtils.FAOSQualitySigns));
            int checkResult = FetchSignValueUniqueIds(anmId, signs, out signValueUniqueIds);
            if (checkResult == 1)
            {
                retVal = EnumerationUtils.ResponseCode.MinimumScoreNotAchieved;
            }
            else if (checkResult == 2)
            {
                retVal = EnumerationUtils.ResponseCode.MaximumScoreExceeded;
            }
            else
            {
                ISignValueParameterBusiness objSvaParam = new SignValueParameterBusiness(Talvolix_ExpertAPI, token);
                result = objSvaParam.GetFAOSQualityScore(signValueUniqueIds, anamVersionId);
                retVal = EnumerationUtils.ResponseCode.Success;
            }


            return retVal;
        }
        /// <summary>
        /// Other-symptoms subscale; same flow over the FAOSOtherSymptomsSigns enum.
        /// </summary>
        public EnumerationUtils.ResponseCode GetFAOSOtherSymptomsScore(long anmId, string token, out Dictionary<string, double> result)
        {
            EnumerationUtils.ResponseCode retVal = EnumerationUtils.ResponseCode.DataNotFound;
            result = new Dictionary<string, double>();
            var anamVersionId = _unitOfWork.AnamnesisRepository.FindBy(e => e.ANM_ID == anmId).FirstOrDefault().VER_ID;
            Dictionary<string, string> signValueUniqueIds;
            Array signs = Enum.GetValues(typeof(EnumerationUtils.FAOSOtherSymptomsSigns));
            int checkResult = FetchSignValueUniqueIds(anmId, signs, out signValueUniqueIds);
            if (checkResult == 1)
            {
                retVal = EnumerationUtils.ResponseCode.MinimumScoreNotAchieved;
            }
            else if (checkResult == 2)
            {
                retVal = EnumerationUtils.ResponseCode.MaximumScoreExceeded;
            }
            else
            {
                ISignValueParameterBusiness objSvaParam = new SignValueParameterBusiness(Talvolix_ExpertAPI, token);
                result = objSvaParam.GetFAOSOtherScore(signValueUniqueIds, anamVersionId);
                retVal = EnumerationUtils.ResponseCode.Success;
            }

                return retVal;
        }
        /// <summary>
        /// Combines the five FAOS subscales into their plain average. All five are computed first,
        /// each with its own database checks and remote call. If any of them reports anything other
        /// than Success, the method returns DataNotFound with an empty result, whatever the
        /// specific subscale code was.
        /// </summary>
        public EnumerationUtils.ResponseCode GetFAOSScore(long anmId, string token, out Dictionary<string, double> result)
        {
            EnumerationUtils.ResponseCode retVal = EnumerationUtils.ResponseCode.DataNotFound;
            bool allFAOSScoresSucceeded = true;
            result = new Dictionary<string, double>();
            Dictionary<string, double> resPain;
            Dictionary<string, double> resDaily;
            Dictionary<string, double> resSports;
            Dictionary<string, double> resQualityLife;
            Dictionary<string, double> resOtherSymptoms;
            EnumerationUtils.ResponseCode[] subscaleResults = new EnumerationUtils.ResponseCode[5]; 
                subscaleResults[0] = GetFAOSPainScore(anmId, token, out resPain);
                subscaleResults[1] = GetFAOSDailyLifeScore(anmId, token, out resDaily);
                subscaleResults[2] = GetFAOSSportsScore(anmId, token, out resSports);
                subscaleResults[3] = GetFAOSQualityLifeScore(anmId, token, out resQualityLife);
                subscaleResults[4] = GetFAOSOtherSymptomsScore(anmId, token, out resOtherSymptoms);

            // Each failed subscale sets the flag to false; once false it never becomes true again.
            for (int i = 0; i < 5; i++)
            { 
                if (subscaleResults[i] != EnumerationUtils.ResponseCode.Success)
                {
                    allFAOSScoresSucceeded = allFAOSScoresSucceeded && false;
                }
            }
            if (allFAOSScoresSucceeded)
            {
                // Each subscale map must contain its named key or the indexer throws. Example:
                // pain 80, daily life 70, sports 60, quality 90 and other 50 give (80 + 70 + 60 +
                // 90 + 50) / 5 = 70. The 5d divisor keeps the division in double.
                result["FaosScore"] =
                    (resPain["PainScore"] + resDaily["DailyLifeScore"]
                    + resSports["SportsScore"]
                    + resQualityLife["QualityScore"] + resOtherSymptoms["OtherScore"])
                    / 5d;
                retVal = EnumerationUtils.ResponseCode.Success;
            }
            return retVal;
        }
        #endregion FAOS scores
        #region Sprain
        /// <summary>
        /// Save Sprain
        /// </summary>
        /// <param name="anmSprains"></param>
        /// <param name="anamensisId"></param>
        private void SaveSprain(IEnumerable<AnamnesisSprainModel> anmSprains, long anamensisId)
        {
            // Each sprain is created through the sprain service, which returns its new id, and is
            // then linked to the anamnesis by a link row stamped with the entry's creator and the
            // current UTC time. Entries without a Sprain payload are skipped, and each link is
            // committed on its own.
            foreach (var each in anmSprains)
            {
                if (each.Sprain == null) continue;
                long sprainId;
                _sprainServices.CreateSprain(each.Sprain, out sprainId);
                var anmSprain = new ASP_Anamnesis_Sprain
                {
                    ANM_ID = anamensisId,
                    SPR_ID = sprainId,
                    ASP_CreatedBy = each.CreatedBy,
                    ASP_CreatedOn = DateTime.UtcNow
                };
                _unitOfWork.AnamnesisSprainRepository.Add(anmSprain);
                _unitOfWork.Commit();
            }
        }

        /// <summary>
        /// update sprain for anamnesis
        /// </summary>
        /// <param name="anmSprain"></param>
        /// <param name="anamensisId"></param>
        private void UpdateSprain(IEnumerable<AnamnesisSprainModel> anmSprain, long anamensisId)
        {
            // Entries with Id 0 are new links; any other id is taken as the id of an existing
            // link.
            List<AnamnesisSprainModel> toAdd = new List<AnamnesisSprainModel>();
            List<AnamnesisSprainModel> toEdit = new List<AnamnesisSprainModel>();
            foreach (var each in anmSprain)
            {
                if (each.Id == 0)
                    toAdd.Add(each);
                else
                    toEdit.Add(each);
            }
            // Existing links are reconciled before new ones are saved: UpdateAnamnesisSprain
            // deletes every stored link whose id is not in toEdit, so running SaveSprain first
            // would have it delete the links just created.
            if (anmSprain.Any())
            {
                UpdateAnamnesisSprain(toEdit, anamensisId);
            }
            if (toAdd.Any() && toAdd.Count > 0)
            {
                SaveSprain(toAdd, anamensisId);
            }
            // An empty request removes every sprain of the anamnesis together with its treatments
            // and surgeries.
            if (anmSprain.Count() == 0)
            {
                foreach (var each in _unitOfWork.AnamnesisSprainRepository.FindBy(e => e.ANM_ID == anamensisId)
                    .Select(e => e.ASP_ID)
                    .ToList())
                {
                    DeleteAnamnesisSprain(each);
                }
            }

        }

        /// <summary>
        /// get sprain anamnesis data
        /// </summary>
        /// <param name="anamnesisId"></param>
        /// <returns></returns>
        private List<AnamnesisSprainModel> GetAnamnesisSprain(long anamnesisId)
        {
            // Links are read in ascending link id order, then each entry is filled with its sprain
            // model from the sprain service using the sprain id stored on the link.
            var result = _unitOfWork.AnamnesisSprainRepository.FindBy(e => e.ANM_ID == anamnesisId).ToList()
                 .Select(e => new AnamnesisSprainModel(e)).OrderBy(e => e.Id).ToList();

            if (result.Count <= 0)
                return result;
            foreach (var each in result)
            {
                SprainModel sprainModel;
                _sprainServices.GetSprain(each.SprainId, out sprainModel);
                each.Sprain = sprainModel;

            }
            return result;
        }

        /// <summary>
        /// update each sprains details
        /// </summary>
        /// <param name="sprainDetails"></param>
        /// <param name="sprainId"></param>
        private void UpdateEachSprainDetails(List<SprainDetailsModel> sprainDetails,
            long sprainId)
        {
            // Reconciles the details of one sprain by SPD_ID. Stored ids missing from the request
            // are deleted, each committed alone. Id 0 entries are saved only when UpdatedBy is
            // set, since its value is passed to the save call. Known ids are updated through the
            // service only when the stored value differs.
            var diffIds = _unitOfWork.SprainDetailsRepository.FindBy(e => e.SPR_ID == sprainId).Select(e => e.SPD_ID)
                 .ToList()
                        .Except(sprainDetails.Select(e => e.Id).ToList())
                        .ToList();

            var sameIds =
                sprainDetails.Select(e => e.Id)
                    .ToList()
                    .Intersect(_unitOfWork.SprainDetailsRepository.FindBy(e => e.SPR_ID == sprainId)
                        .Select(e => e.SPD_ID)
                        .ToList())
                        .ToList();


            foreach (var eachId in diffIds)
            {
                _unitOfWork.SprainDetailsRepository.DeleteWhere(e => e.SPD_ID == eachId);
                _unitOfWork.Commit();
            }

            foreach (var each in sprainDetails)
            {
                if (each.Id == 0)
                {
                    if (each.UpdatedBy != null)
                        _sprainServices.SaveSprainDetail(each, sprainId, each.UpdatedBy.Value);
                }
                else if (sameIds.Contains(each.Id))
                {
                    var dbSprainValue = (_unitOfWork.SprainDetailsRepository.FindBy(e => e.SPD_ID == each.Id))
                        .FirstOrDefault();
                    if (dbSprainValue != null && dbSprainValue.SPD_Value != each.SprainValue)
                    {
                        _sprainServices.UpdateSprainDetailsValue(each);
                    }
                }
            }
        }

        /// <summary>
        /// Delete anamnesis sprain 
        /// </summary>
        /// <param name="anmSprainId"></param>
        private void DeleteAnamnesisSprain(long anmSprainId)
        {
            // Deletes one sprain link and then the sprain data: the link row is removed and
            // committed, then the treatments and surgeries recorded against the sprain, and
            // finally the sprain itself. An unknown link id throws when SPR_ID is read from the
            // null result.
            if (_unitOfWork != null)
            {
                var sprainId = (_unitOfWork.AnamnesisSprainRepository.FindBy(e => e.ASP_ID == anmSprainId).FirstOrDefault()).SPR_ID;


                //remove it from anamnesis
                _unitOfWork.AnamnesisSprainRepository.DeleteWhere(e => e.ASP_ID == anmSprainId);
                _unitOfWork.Commit();

                //delete sprain and its treatments
                _treatServices.DeleteTreatmentBySprain(sprainId);
                _surgeryServices.DeleteSurgeryBySprain(sprainId);
                _sprainServices.DeleteSprain(sprainId);
            }
        }

        /// <summary>
        /// updates sprain for anamensisId
        /// </summary>
        /// <param name="anmSprain"></param>
        /// <param name="anamensisId"></param>
        private void UpdateAnamnesisSprain(List<AnamnesisSprainModel> anmSprain, long anamensisId)
        {

            // sameIds are links present both in the request and in storage; diffIds are stored
            // links the request no longer lists, and each is deleted with its sprain data.
            var sameIds =
                anmSprain.Select(e => e.Id)
                    .ToList()
                    .Intersect(_unitOfWork.AnamnesisSprainRepository.FindBy(e => e.ANM_ID == anamensisId).Select(e => e.ASP_ID)
                        .ToList())
                        .ToList();
            var diffIds =
                _unitOfWork.AnamnesisSprainRepository.FindBy(e => e.ANM_ID == anamensisId).Select(e => e.ASP_ID)
                    .ToList()
                    .Except(anmSprain.Select(e => e.Id).ToList())
                    .ToList();

            foreach (var eachId in diffIds)
            {
                //remove it from anamnesis where anmId = eachId 
                DeleteAnamnesisSprain(eachId);
            }

            // For each kept link, the sprain payload in the request supplies the sprain id and the
            // new details, surgeries and treatments. The sprain id is the payload's Id rather than
            // one read from storage, so the payload must carry it.
            foreach (var each in sameIds)
            {
                var sprainModel = anmSprain.FindAll(e => e.Id == each).ToList().Select(e => e.Sprain).FirstOrDefault();
                var sprainId = sprainModel.Id;
                //update the sprain detail
                var sprainDetail =
                    anmSprain.FindAll(e => e.Id == each).ToList().Select(e => e.Sprain).FirstOrDefault()
                        .SprainDetails.ToList();
                UpdateEachSprainDetails(sprainDetail, sprainId);
                //update the surgery/conservative for the sprain
                var toEditSurgeries = anmSprain.FindAll(e => e.Id == each).ToList().Select(e => e.Sprain).FirstOrDefault()
                .Surgery.ToList();
                // Surgeries tied to the sprain are matched by SUR_SprainEventID: stored ones
                // absent from the payload are deleted, shared ones have their details updated, and
                // payload entries with Id 0 are created.
                var diffSprainSurgeries =
                    _unitOfWork.SurgeryRepository.FindBy(e => e.SUR_SprainEventID == sprainId).Select(e => e.SUR_ID).ToList()
                        .Except(toEditSurgeries.Select(e => e.Id).ToList())
                        .ToList();
                var sameSprainSurgeries =
                toEditSurgeries.Select(e => e.Id)
                    .ToList()
                    .Intersect((_unitOfWork.SurgeryRepository.FindBy(e => e.SUR_SprainEventID == sprainId)
                        .Select(e => e.SUR_ID).ToList()))
                        .ToList();
                UpdateSurgeryForSPrainOrFracture(toEditSurgeries, diffSprainSurgeries, sameSprainSurgeries);
                var toEditTreatments = anmSprain.FindAll(e => e.Id == each).ToList().Select(e => e.Sprain).FirstOrDefault()
               .ConservativeTreatment.ToList();
                // Conservative treatments of the sprain follow the same three-way split, matched
                // by TRE_SprainEventID.
                var diffSprainTreatments =
                    (_unitOfWork.ConservativeTreatmentRepository.FindBy(e => e.TRE_SprainEventID == sprainId).Select(e => e.TRE_ID)
                        .ToList())
                        .Except(toEditTreatments.Select(e => e.Id).ToList())
                        .ToList();
                var sameSprainTreatments =
               toEditTreatments.Select(e => e.Id)
                   .ToList()
                   .Intersect(
                       (_unitOfWork.ConservativeTreatmentRepository.FindBy(e => e.TRE_SprainEventID == sprainId)
                           .Select(e => e.TRE_ID).ToList()))
                        .ToList();
                UpdateTreatmentForSPrainOrFracture(toEditTreatments, diffSprainTreatments, sameSprainTreatments);
            }
        }
        #endregion Sprain

        #region Prosthetic
        /// <summary>
        /// save prosthetics
        /// </summary>
        /// <param name="prosthetics"></param>
        /// <param name="anamensisId"></param>        
        private void SaveProsthetics(IEnumerable<AnamnesisProstheticModel> prosthetics, long anamensisId)
        {
            // Same create-then-link flow as SaveSprain, for prosthetics; entries without a payload
            // are skipped.
            foreach (var each in prosthetics)
            {
                if (each.Prosthetic == null)
                { continue; }

                long prostheticId;
                _prostheticServices.CreateProsthetic(each.Prosthetic, out prostheticId);
                var anmProsthetic = new APR_Anamnesis_Prosthetic
                {
                    ANM_ID = anamensisId,
                    PRO_ID = prostheticId,
                    APR_CreatedBy = each.CreatedBy,
                    APR_CreatedOn = DateTime.UtcNow
                };
                _unitOfWork.AnamnesisProstheticRepository.Add(anmProsthetic);
                _unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Get prosthetics
        /// </summary>
        /// <param name="anamnesisId"></param>
        /// <returns></returns>
        private List<AnamnesisProstheticModel> GetAnamnesisProsthetic(long anamnesisId)
        {
            // Links in ascending link id order, each filled with its prosthetic from the
            // prosthetic service.
            var result = _unitOfWork.AnamnesisProstheticRepository.FindBy(e => e.ANM_ID == anamnesisId).ToList()
                  .Select(e => new AnamnesisProstheticModel(e)).OrderBy(e => e.Id).ToList();

            if (result.Count <= 0)
                return result;
            foreach (var each in result)
            {
                ProstheticModel prostheticModel;
                _prostheticServices.GetProsthetic(each.ProstheticId, out prostheticModel);
                each.Prosthetic = prostheticModel;

            }
            return result;

        }

        /// <summary>
        /// updates the prothesis for anamnesis
        /// </summary>
        /// <param name="anmProsthetic"></param>
        /// <param name="anamensisId"></param>
        private void UpdateProsthetics(IEnumerable<AnamnesisProstheticModel> anmProsthetic, long anamensisId)
        {
            // Same order as UpdateSprain: existing links are reconciled first, so the links saved
            // next are not deleted as absent.
            List<AnamnesisProstheticModel> toAdd = new List<AnamnesisProstheticModel>();
            List<AnamnesisProstheticModel> toEdit = new List<AnamnesisProstheticModel>();
            foreach (var each in anmProsthetic)
            {
                if (each.Id == 0)
                    toAdd.Add(each);
                else
                    toEdit.Add(each);
            }
            if (anmProsthetic.Any())
            {
                UpdateAnamnesisProsthetic(toEdit, anamensisId);
            }
            if (toAdd.Any() && toAdd.Count > 0)
            {
                SaveProsthetics(toAdd, anamensisId);
            }
            // An empty request deletes every prosthetic link of the anamnesis along with its
            // prosthetic.
            if (anmProsthetic.Count() == 0)
            {
                foreach (var each in _unitOfWork.AnamnesisProstheticRepository.FindBy(e => e.ANM_ID == anamensisId).Select(e => e.APR_ID)
                    .ToList())
                {
                    DeleteAnamnesisProsthetic(each);
                }

            }
        }

        /// <summary>
        /// updates each prostheses details
        /// </summary>
        /// <param name="prostheticDetail"></param>
        /// <param name="prostheticId"></param>
        private void UpdateEachProstheticDetails(List<ProstheticDetailsModel> prostheticDetail,
            long prostheticId)
        {
            //get available details for the prosthetic
            var availableIds = _unitOfWork.ProstheticDetailsRepository.FindBy(e => e.PRO_ID == prostheticId).Select(e => e.PRD_ID)
                .ToList();

            // get details to delete
            var diffIds = availableIds.Except(prostheticDetail.Select(e => e.Id).ToList()).ToList();
            // Stored detail rows that the request no longer lists are removed, each committed
            // alone.
            foreach (var eachId in diffIds)
            {
                _unitOfWork.ProstheticDetailsRepository.DeleteWhere(e => e.PRD_ID == eachId);
                _unitOfWork.Commit();
            }

            foreach (var each in prostheticDetail)
            {
                if (each.Id == 0)
                {
                    // New details are saved only when UpdatedBy is set, since its value is passed
                    // to the save call.
                    if (each.UpdatedBy != null)
                    {
                        _prostheticServices.SaveProstheticDetail(each, prostheticId, each.UpdatedBy.Value);
                    }
                }
                else
                {
                    // Known details are read with both PRD_ID and PRO_ID, so an id belonging to
                    // another prosthetic finds nothing and is ignored. A changed value is written
                    // in place with the UTC update time and the request's UpdatedBy, then
                    // committed.
                    var dbProstheticValue = _unitOfWork.ProstheticDetailsRepository.FindBy(e => e.PRD_ID == each.Id && e.PRO_ID == prostheticId).FirstOrDefault();
                    if (dbProstheticValue != null && dbProstheticValue.PRD_Value != each.ProstheticValue)
                    {
                        dbProstheticValue.PRD_Value = each.ProstheticValue;
                        dbProstheticValue.PRD_UpdatedOn = DateTime.UtcNow;
                        dbProstheticValue.PRD_UpdatedBy = each.UpdatedBy;
                        _unitOfWork.ProstheticDetailsRepository.Edit(dbProstheticValue);
                        _unitOfWork.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// update anamesis prosthesis
        /// </summary>
        /// <param name="anmProsthetic"></param>
        /// <param name="anamnesisId"></param>
        private void UpdateAnamnesisProsthetic(List<AnamnesisProstheticModel> anmProsthetic, long anamnesisId)
        {

            // sameIn keeps links found in both the request and storage; diffIn holds stored links
            // the request dropped.
            var sameIn =
                anmProsthetic.Select(e => e.Id)
                    .ToList()
                    .Intersect(_unitOfWork.AnamnesisProstheticRepository.FindBy(e => e.ANM_ID == anamnesisId)
                        .Select(e => e.APR_ID).ToList()).ToList();
            var diffIn = _unitOfWork.AnamnesisProstheticRepository.FindBy(e => e.ANM_ID == anamnesisId)
                .Select(e => e.APR_ID).ToList()
                .Except(anmProsthetic.Select(e => e.Id).ToList())
                .ToList();

            foreach (var each in diffIn)
            {
                //remove it from anamnesis where anmId = eachId 
                DeleteAnamnesisProsthetic(each);
            }

            // Only the details of each kept prosthetic are updated; prosthetics carry no surgeries
            // or treatments in this flow.
            foreach (var each in sameIn)
            {
                var prostheticId =  anmProsthetic.FindAll(e => e.Id == each).ToList()
                        .Select(e => e.Prosthetic).FirstOrDefault().Id;
                //update the prosthetic detail
                var prostheticDetail =
                    anmProsthetic.FindAll(e => e.Id == each).ToList()
                        .Select(e => e.Prosthetic).FirstOrDefault()
                        .ProstheticDetails.ToList();
                UpdateEachProstheticDetails(prostheticDetail, prostheticId);
            }
        }
        /// <summary>
        /// Delete prosthetics
        /// </summary>
        /// <param name="anmProstheticId"></param>
        private void DeleteAnamnesisProsthetic(long anmProstheticId)
        {
            // Removes and commits the link first, then deletes the prosthetic through its service.
            // An unknown link id throws when PRO_ID is read.
            if (_unitOfWork != null)
            {
                var prosthId = (_unitOfWork.AnamnesisProstheticRepository.FindBy(e => e.APR_ID == anmProstheticId).FirstOrDefault()).PRO_ID;


                //remove it from anamnesis
                _unitOfWork.AnamnesisProstheticRepository.DeleteWhere(e => e.APR_ID == anmProstheticId);
                _unitOfWork.Commit();

                _prostheticServices.DeleteProsthetic(prosthId);

            }
        }
        #endregion Prosthetic

        #region Fracture
        /// <summary>
        /// save the fracture for an anamnesis
        /// </summary>
        /// <param name="anmFracs"></param>
        /// <param name="anamensisId"></param>        
        private void SaveFracture(IEnumerable<AnamnesisFractureModel> anmFracs, long anamensisId)
        {
            // Same create-then-link flow for fractures; entries without a Fracture payload are
            // skipped.
            foreach (var each in anmFracs)
            {
                if (each.Fracture == null) { continue; }

                long fractureId;
                _fractureServices.CreateFracture(each.Fracture, out fractureId);
                var anmFracture = new AFR_Anamnesis_Fracture
                {
                    ANM_ID = anamensisId,
                    FRA_ID = fractureId,
                    AFR_CreatedBy = each.CreatedBy,
                    AFR_CreatedOn = DateTime.UtcNow
                };
                _unitOfWork.AnamnesisFractureRepository.Add(anmFracture);
                _unitOfWork.Commit();
            }
        }

        /// <summary>
        /// get the anamneses fracture
        /// </summary>
        /// <param name="anamnesisId"></param>
        /// <returns></returns>
        private List<AnamnesisFractureModel> GetAnamnesisFracture(long anamnesisId)
        {
            // Links in ascending link id order, each filled with its fracture from the fracture
            // service.
            var result = _unitOfWork.AnamnesisFractureRepository.FindBy(e => e.ANM_ID == anamnesisId).ToList()
                  .Select(e => new AnamnesisFractureModel(e)).OrderBy(e => e.Id).ToList();
            if (result.Count <= 0)
                return result;
            foreach (var each in result)
            {
                FractureModel fractureModel;
                _fractureServices.GetFracture(each.FractureId, out fractureModel);
                each.Fracture = fractureModel;

            }
            return result;

        }

        /// <summary>
        /// update anamneses fractures
        /// </summary>
        /// <param name="anmFracture"></param>
        /// <param name="anamensisId"></param>
        private void UpdateFracture(IEnumerable<AnamnesisFractureModel> anmFracture, long anamensisId)
        {
            // Same order as the other Update helpers: reconcile existing links, then save the new
            // ones, or delete every fracture when the request is empty.
            List<AnamnesisFractureModel> toAdd = new List<AnamnesisFractureModel>();
            List<AnamnesisFractureModel> toEdit = new List<AnamnesisFractureModel>();
            foreach (var each in anmFracture)
            {
                if (each.Id == 0)
                    toAdd.Add(each);
                else
                    toEdit.Add(each);
            }
            if (anmFracture.Any())
            {
                UpdateAnamnesisFracture(toEdit, anamensisId);
            }
            if (toAdd.Any() && toAdd.Count > 0)
            {
                SaveFracture(toAdd, anamensisId);
            }
            if (anmFracture.Count() == 0)
            {
                foreach (var each in _unitOfWork.AnamnesisFractureRepository.FindBy(e => e.ANM_ID == anamensisId).Select(e => e.AFR_ID)
                    .ToList())
                {
                    DeleteAnamnesisFracture(each);
                }

            }
        }

        /// <summary>
        /// update anamneses fracture details
        /// </summary>
        /// <param name="fractureDetails"></param>
        /// <param name="fractureId"></param>
        private void UpdateEachFractureDetails(List<FractureDetailsModel> fractureDetails,
            long fractureId)
        {
            // Fracture details follow the sprain detail rules: stored ids not sent are deleted, Id
            // 0 entries with UpdatedBy are inserted, and shared ids whose value changed are
            // updated through the service.
            var diffIds =
                _unitOfWork.FractureDetailsRepository.FindBy(e => e.FRA_ID == fractureId)
                    .Select(e => e.FRD_ID)
                    .ToList()
                    .Except(fractureDetails.Select(e => e.Id).ToList())
                    .ToList();
            var toEditIds =
                fractureDetails.Select(e => e.Id)
                    .ToList()
                    .Intersect(_unitOfWork.FractureDetailsRepository.FindBy(e => e.FRA_ID == fractureId)
                        .Select(e => e.FRD_ID)
                        .ToList())
                        .ToList();

            foreach (var eachId in diffIds)
            {
                _unitOfWork.FractureDetailsRepository.DeleteWhere(e => e.FRD_ID == eachId);
                _unitOfWork.Commit();
            }

            foreach (var each in fractureDetails)
            {
                if (each.Id == 0)
                {
                    if (each.UpdatedBy != null)
                        _fractureServices.SavefractureDetails(each, fractureId, each.UpdatedBy.Value);
                }
                else if (toEditIds.Contains(each.Id))
                {
                    var dbFractureValue =
                        (_unitOfWork.FractureDetailsRepository.FindBy(e => e.FRD_ID == each.Id)).FirstOrDefault();
                    if (dbFractureValue != null && dbFractureValue.FRD_Value != each.FractureValue)
                    {
                        _fractureServices.UpdateFractureDetailValue(each);
                    }
                }
            }
        }

        /// <summary>
        /// Delete anamneses fracture 
        /// </summary>
        /// <param name="anmFractureId"></param>
        private void DeleteAnamnesisFracture(long anmFractureId)
        {
            // Order of removal: the link row is removed and committed, then the treatments and
            // surgeries recorded against the fracture, then the fracture itself. An unknown link
            // id throws when FRA_ID is read.
            if (_unitOfWork != null)
            {
                var fracId = (_unitOfWork.AnamnesisFractureRepository.FindBy(e => e.AFR_ID == anmFractureId).FirstOrDefault()).FRA_ID;


                //remove it from anamnesis
                _unitOfWork.AnamnesisFractureRepository.DeleteWhere(e => e.AFR_ID == anmFractureId);
                _unitOfWork.Commit();

                //delete fracture and treatment
                _treatServices.DeleteTreatmentByfracture(fracId);
                _surgeryServices.DeleteSurgeryByfracture(fracId);
                _fractureServices.DeleteFracture(fracId);
            }
        }

        /// <summary>
        /// updates the fractures for anamnesis
        /// </summary>
        /// <param name="anmFracture"></param>
        /// <param name="anamensisId"></param>
        private void UpdateAnamnesisFracture(List<AnamnesisFractureModel> anmFracture, long anamensisId)
        {

            // Kept links are updated from their fracture payload, whose Id is used as the fracture
            // id for the details, for the surgeries matched by SUR_FractureEventID and for the
            // treatments matched by TRE_FractureEventID.
            var toEditAnamAfterSame =
                anmFracture.Select(e => e.Id)
                    .ToList()
                    .Intersect(_unitOfWork.AnamnesisFractureRepository.FindBy(e => e.ANM_ID == anamensisId)
                        .Select(e => e.AFR_ID).ToList())
                        .ToList();
            var diffInAnam = _unitOfWork.AnamnesisFractureRepository.FindBy(e => e.ANM_ID == anamensisId)
                .Select(e => e.AFR_ID)
                .ToList()
                .Except(anmFracture.Select(e => e.Id).ToList())
                .ToList();

            foreach (var eachId in diffInAnam)
            {
                //remove it from anamnesis where anmId = eachId 
                DeleteAnamnesisFracture(eachId);
            }

            foreach (var each in toEditAnamAfterSame)
            {
                var fractureModel =
                    anmFracture.FindAll(e => e.Id == each).ToList().Select(e => e.Fracture).FirstOrDefault();
                var fractureId = fractureModel.Id;
                //update the fracture detail
                var fractureDetail =
                    anmFracture.FindAll(e => e.Id == each).ToList().Select(e => e.Fracture).FirstOrDefault()
                        .FractureDetails.ToList();
                UpdateEachFractureDetails(fractureDetail, fractureId);
                //update fracture surgery
                var toEditFractureSurgeries = anmFracture.FindAll(e => e.Id == each).ToList()
                    .Select(e => e.Fracture).FirstOrDefault()
                    .Surgery.ToList();
                var diffFractureSurgeries =
                    _unitOfWork.SurgeryRepository.FindBy(e => e.SUR_FractureEventID == fractureId)
                        .Select(e => e.SUR_ID).ToList()
                        .Except(toEditFractureSurgeries.Select(e => e.Id).ToList())
                        .ToList();
                var sameFractureSurgeries =
                toEditFractureSurgeries.Select(e => e.Id)
                    .ToList()
                    .Intersect((_unitOfWork.SurgeryRepository.FindBy(e => e.SUR_FractureEventID == fractureId)
                        .Select(e => e.SUR_ID).ToList()))
                        .ToList();

                UpdateSurgeryForSPrainOrFracture(toEditFractureSurgeries, diffFractureSurgeries, sameFractureSurgeries);
                //fracture treatments
                var toEditFractureTreatment = anmFracture.FindAll(e => e.Id == each).ToList()
                    .Select(e => e.Fracture).FirstOrDefault()
                    .ConservativeTreatment.ToList();
                var diffFractureTreatment =
                    (_unitOfWork.ConservativeTreatmentRepository.FindBy(e => e.TRE_FractureEventID == fractureId)
                        .Select(e => e.TRE_ID).ToList())
                        .Except(toEditFractureTreatment.Select(e => e.Id).ToList())
                        .ToList();
                var sameFractureTreatment =
                toEditFractureTreatment.Select(e => e.Id)
                    .ToList()
                    .Intersect((_unitOfWork.ConservativeTreatmentRepository.FindBy(e => e.TRE_FractureEventID == fractureId)
                        .Select(e => e.TRE_ID).ToList()))
                        .ToList();

                UpdateTreatmentForSPrainOrFracture(toEditFractureTreatment, diffFractureTreatment, sameFractureTreatment);
            }
        }
        #endregion Fracture
        #region Treatment
        /// <summary>
        /// Save the treatment for an anamnesis
        /// </summary>
        /// <param name="anmTreatments"></param>
        /// <param name="anamensisId"></param>
        private void SaveTreatment(IEnumerable<AnamnesisTreatmentModel> anmTreatments, long anamensisId)
        {
            // Same create-then-link flow for conservative treatments; entries without a payload
            // are skipped.
            foreach (var each in anmTreatments)
            {
                if (each.ConservativeTreatment == null) { continue; }

                long treatmentId;
                _treatServices.CreateTreatment(each.ConservativeTreatment, out treatmentId);
                var anmTreatment = new ATR_Anamnesis_Treatment
                {
                    ANM_ID = anamensisId,
                    TRE_ID = treatmentId,
                    ATR_CreatedBy = each.CreatedBy,
                    ATR_CreatedOn = DateTime.UtcNow
                };
                _unitOfWork.AnamnesisTreatmentRepository.Add(anmTreatment);
                _unitOfWork.Commit();
            }
        }

        /// <summary>
        /// gets the conservative treatments for anamnesis
        /// </summary>
        /// <param name="anamnesisId"></param>
        /// <returns></returns>
        private List<AnamnesisTreatmentModel> GetAnamnesisConservativeTreatment(long anamnesisId)
        {
            // Links in ascending link id order, each filled with its treatment from the treatment
            // service.
            var result = _unitOfWork.AnamnesisTreatmentRepository.FindBy(e => e.ANM_ID == anamnesisId).ToList()
                .Select(e => new AnamnesisTreatmentModel(e)).OrderBy(e => e.Id).ToList();

            if (result.Count <= 0)
                return result;
            foreach (var each in result)
            {
                ConservativeTreatmentModel conservativeTreatmentModel;
                _treatServices.GetConservativeTreatment(each.TreatmentId, out conservativeTreatmentModel);
                each.ConservativeTreatment = conservativeTreatmentModel;

            }
            return result;
        }

        /// <summary>
        /// gets the surgical treatments of the anamnesis
        /// </summary>
        /// <param name="anamnesisId"></param>
        /// <param name="previousTreatment"></param>
        /// <returns></returns>
        private List<AnamnesisSurgeryModel> GetAnamnesisSurgicalTreatments(long anamnesisId, bool previousTreatment)
        {
            // ParentEventId selects the group: true keeps rows with 1, false keeps rows with 0,
            // and rows whose ParentEventId is null match neither. Results are in ascending link id
            // order.
            var result = _unitOfWork.AnamnesisSurgeryRepository.FindBy(e => e.ANM_ID == anamnesisId).ToList()
               .Select(e => new AnamnesisSurgeryModel(e))
               .Where(e => (e.ParentEventId == (previousTreatment ? 1 : 0)) && e.ParentEventId != null)
               .OrderBy(e => e.Id).ToList();

            if (result.Count <= 0)
                return result;
            foreach (var each in result)
            {
                SurgeryModel surgeryModel;
                _surgeryServices.GetSurgery(each.SurgeryId, out surgeryModel);
                each.Surgery = surgeryModel;

            }
            return result;

        }

        /// <summary>
        /// updates the treatments for anamnesis
        /// </summary>
        /// <param name="anmTreatments"></param>
        /// <param name="anamensisId"></param>
        private void UpdateTreatment(IEnumerable<AnamnesisTreatmentModel> anmTreatments, long anamensisId)
        {
            // Same order as the other Update helpers: reconcile, then save new links, or delete
            // all treatments when the request is empty.
            List<AnamnesisTreatmentModel> toAdd = new List<AnamnesisTreatmentModel>();
            List<AnamnesisTreatmentModel> toEdit = new List<AnamnesisTreatmentModel>();
            foreach (var each in anmTreatments)
            {
                if (each.Id == 0)
                    toAdd.Add(each);
                else
                    toEdit.Add(each);
            }
            if (anmTreatments.Any())
            {
                UpdateAnamnesisTreatment(toEdit, anamensisId);
            }
            if (toAdd.Any() && toAdd.Count > 0)
            {
                SaveTreatment(toAdd, anamensisId);
            }
            if (anmTreatments.Count() == 0)
            {
                foreach (var each in _unitOfWork.AnamnesisTreatmentRepository.FindBy(e => e.ANM_ID == anamensisId).Select(e => e.ATR_ID)
                    .ToList())
                {
                    DeleteAnamnesisConservativeTreatment(each);
                }
            }
        }

        /// <summary>
        /// updates the conservative treatment details
        /// </summary>
        /// <param name="conservativeTreatmentDetails"></param>
        /// <param name="conservativeId"></param>
        private void UpdateEachConservativeDetails(List<ConservativeTreatmentDetailsModel> conservativeTreatmentDetails,
            long conservativeId)
        {
            // Treatment details are reconciled by TRD_ID: stored ids not sent are deleted, Id 0
            // entries with UpdatedBy are saved, and shared ids with a changed value are updated
            // through the treatment service.
            var extraTreatIds =
                _unitOfWork.ConservativeTreatmentDetailsRepository.FindBy(e => e.TRE_ID == conservativeId).Select(e => e.TRD_ID)
                    .ToList()
                    .Except(conservativeTreatmentDetails.Select(e => e.Id).ToList())
                    .ToList();
            var needToEditConservative =
               conservativeTreatmentDetails.Select(e => e.Id)
                   .ToList()
                   .Intersect(_unitOfWork.ConservativeTreatmentDetailsRepository.FindBy(e => e.TRE_ID == conservativeId)
                       .Select(e => e.TRD_ID)
                       .ToList())
                       .ToList();



            foreach (var eachId in extraTreatIds)
            {
                _unitOfWork.ConservativeTreatmentDetailsRepository.DeleteWhere(e => e.TRD_ID == eachId);
                _unitOfWork.Commit();
            }

            foreach (var each in conservativeTreatmentDetails)
            {
                if (each.Id == 0)
                {
                    if (each.UpdatedBy != null)
                        _treatServices.SaveConservativeDetail(each, conservativeId, each.UpdatedBy.Value);
                }
                else if (needToEditConservative.Contains(each.Id))
                {
                    var dbConservativeValue =
                        (_unitOfWork.ConservativeTreatmentDetailsRepository.FindBy(e => e.TRD_ID == each.Id))
                            .FirstOrDefault();
                    if (dbConservativeValue != null && dbConservativeValue.TRD_Value != each.TreatmentValue)
                    {
                        _treatServices.UpdateConservativeTreatmentValue(each);
                    }
                }
            }
        }

        /// <summary>
        /// updates the details for an anamneses
        /// </summary>
        /// <param name="anmTreatment"></param>
        /// <param name="anamnesisId"></param>
        private void UpdateAnamnesisTreatment(List<AnamnesisTreatmentModel> anmTreatment,
            long anamnesisId)
        {

            var sameIn =
                anmTreatment.Select(e => e.Id)
                    .ToList()
                    .Intersect(_unitOfWork.AnamnesisTreatmentRepository.FindBy(e => e.ANM_ID == anamnesisId)
                        .Select(e => e.ATR_ID)
                        .ToList())
                        .ToList();
            var otherIn =
                _unitOfWork.AnamnesisTreatmentRepository.FindBy(e => e.ANM_ID == anamnesisId).Select(e => e.ATR_ID)
                    .ToList()
                    .Except(anmTreatment.Select(e => e.Id).ToList())
                    .ToList();

            foreach (var each in otherIn)
            {
                //remove it from anamnesis where anmId = eachId 
                DeleteAnamnesisConservativeTreatment(each);
            }

            foreach (var each in sameIn)
            {
                // The treatment id comes from the request payload of each kept link, not from
                // storage.
                var treatmentId = anmTreatment.FindAll(e => e.Id == each).ToList()
                        .Select(e => e.ConservativeTreatment).FirstOrDefault().Id;
                //update the conservative detail
                var conservativeDetail =
                    anmTreatment.FindAll(e => e.Id == each).ToList()
                        .Select(e => e.ConservativeTreatment).FirstOrDefault()
                        .TreatmentDetails.ToList();
                UpdateEachConservativeDetails(conservativeDetail, treatmentId);
            }
        }

        /// <summary>
        /// Delete the anamnesis treatment conservative
        /// </summary>
        /// <param name="anmConservativeId"></param>
        private void DeleteAnamnesisConservativeTreatment(long anmConservativeId)
        {
            // The link is removed and committed first, then the treatment through its service. An
            // unknown link id throws when TRE_ID is read.
            if (_unitOfWork != null)
            {
                var treatId = (_unitOfWork.AnamnesisTreatmentRepository.FindBy(e => e.ATR_ID == anmConservativeId).FirstOrDefault()).TRE_ID;

                _unitOfWork.AnamnesisTreatmentRepository.DeleteWhere(e => e.ATR_ID == anmConservativeId);
                _unitOfWork.Commit();
                _treatServices.DeleteTreatment(treatId);

            }
        }
        /// <summary>
        /// updates the treatments
        /// </summary>
        /// <param name="treatments"></param>
        /// <param name="diffTreatments"></param>
        /// <param name="sameTreatments"></param>
        private void UpdateTreatmentForSPrainOrFracture(List<ConservativeTreatmentModel> treatments, List<long> diffTreatments, List<long> sameTreatments)
        {
            //save the add
            foreach (var each in treatments)
            {
                // Reconciles the treatments of one sprain or fracture from lists the caller has
                // already split: entries with Id 0 are created, dropped ids are deleted, and
                // shared ids get their details updated.
                if (each.Id == 0)
                {
                    long treatmentId = 0;
                    _treatServices.CreateTreatment(each, out treatmentId);
                }
            }
            //remove the delete
            foreach (var each in diffTreatments)
            {
                _treatServices.DeleteTreatment(each);
            }
            //update the same ids
            foreach (var each in sameTreatments)
            {
                // Every id in sameTreatments came from this same list, so the lookup always finds
                // an entry.
                var treatmentId = treatments.FindAll(e => e.Id == each).ToList()
                        .FirstOrDefault().Id;
                //update the conservative detail
                var conservativeDetail =
                    treatments.FindAll(e => e.Id == each).ToList()
                        .FirstOrDefault()
                        .TreatmentDetails.ToList();
                UpdateEachConservativeDetails(conservativeDetail, treatmentId);
            }
        }
        #endregion Treatment
        #region Surgery
        /// <summary>
        /// Saves the surgery of an anamnesis
        /// </summary>
        /// <param name="anmSurgeries"></param>
        /// <param name="anamensisId"></param>
        private void SaveSurgery(IEnumerable<AnamnesisSurgeryModel> anmSurgeries, long anamensisId)
        {
            // Same create-then-link flow for surgeries. A null ParentEventId is stored as 0 on the
            // link.
            foreach (var each in anmSurgeries)
            {
                if (each.Surgery == null) continue;
                long surgeryId;
                _surgeryServices.CreateSurgery(each.Surgery, out surgeryId);
                var anmSurgery = new ASU_Anamnesis_Surgery
                {
                    ANM_ID = anamensisId,
                    SUR_ID = surgeryId,
                    ASU_ParentEventID = each.ParentEventId ?? 0,
                    ASU_CreatedBy = each.CreatedBy,
                    ASU_CreatedOn = DateTime.UtcNow
                };
                _unitOfWork.AnamnesisSurgeryRepository.Add(anmSurgery);
                _unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Gets the surgery for an anamnesis
        /// </summary>
        /// <param name="anamnesisId"></param>
        /// <returns></returns>
        private List<AnamnesisSurgeryModel> GetAnamnesisSurgery(long anamnesisId)
        {
            // Links in ascending link id order, each filled with its surgery from the surgery
            // service; unlike GetAnamnesisSurgicalTreatments, no ParentEventId filter is applied.
            var result = _unitOfWork.AnamnesisSurgeryRepository.FindBy(e => e.ANM_ID == anamnesisId).ToList()
               .Select(e => new AnamnesisSurgeryModel(e)).OrderBy(e => e.Id).ToList();
            if (result.Count <= 0)
                return result;
            foreach (var each in result)
            {
                SurgeryModel surgeryModel;
                _surgeryServices.GetSurgery(each.SurgeryId, out surgeryModel);
                each.Surgery = surgeryModel;

            }
            return result;

        }

        /// <summary>
        /// Updates the surgery for an anamnesis
        /// </summary>
        /// <param name="anmSurgeries"></param>
        /// <param name="anamensisId"></param>
        private void UpdateSurgery(IEnumerable<AnamnesisSurgeryModel> anmSurgeries, long anamensisId)
        {
            // Same order as the other Update helpers: reconcile, then save new links, or delete
            // all surgeries when the request is empty.
            List<AnamnesisSurgeryModel> toAdd = new List<AnamnesisSurgeryModel>();
            List<AnamnesisSurgeryModel> toEdit = new List<AnamnesisSurgeryModel>();
            foreach (var each in anmSurgeries)
            {
                if (each.Id == 0)
                    toAdd.Add(each);
                else
                    toEdit.Add(each);
            }
            if (anmSurgeries.Any())
            {
                UpdateAnamnesisSurgery(toEdit, anamensisId);
            }
            if (toAdd.Any() && toAdd.Count > 0)
            {
                SaveSurgery(toAdd, anamensisId);
            }
            if (anmSurgeries.Count() == 0)
            {
                foreach (var each in _unitOfWork.AnamnesisSurgeryRepository.FindBy(e => e.ANM_ID == anamensisId).Select(e => e.ASU_ID)
                    .ToList())
                {
                    DeleteAnamnesisSurgery(each);
                }
            }
        }

        /// <summary>
        /// updates an anamnesis surgery
        /// </summary>
        /// <param name="anmSurgeries"></param>
        /// <param name="anamnesisId"></param>
        private void UpdateAnamnesisSurgery(List<AnamnesisSurgeryModel> anmSurgeries, long anamnesisId)
        {

            var sameIn =
                anmSurgeries.Select(e => e.Id)
                    .ToList()
                    .Intersect(_unitOfWork.AnamnesisSurgeryRepository.FindBy(e => e.ANM_ID == anamnesisId)
                        .Select(e => e.ASU_ID)
                        .ToList())
                        .ToList();
            var otherIn =
                _unitOfWork.AnamnesisSurgeryRepository.FindBy(e => e.ANM_ID == anamnesisId).Select(e => e.ASU_ID)
                    .ToList()
                    .Except(anmSurgeries.Select(e => e.Id).ToList())
                    .ToList();


            foreach (var each in otherIn)
            {
                //remove it from anamnesis where anmId = eachId 
                DeleteAnamnesisSurgery(each);
            }

            foreach (var each in sameIn)
            {


                // The surgery id comes from the request payload of each kept link, not from
                // storage.
                var surgeryId = anmSurgeries.FindAll(e => e.Id == each).ToList().Select(e => e.Surgery)
                    .FirstOrDefault().Id;
                //update the surgery detail
                var surgeryDetail =
                    anmSurgeries.FindAll(e => e.Id == each).ToList().Select(e => e.Surgery).FirstOrDefault()
                        .SurgeryDetails.ToList();
                UpdateEachSurgeryDetails(surgeryDetail, surgeryId);
            }
        }


        /// <summary>
        /// updates each surgery details
        /// </summary>
        /// <param name="surgeryDetails"></param>
        /// <param name="surgeryId"></param>
        private void UpdateEachSurgeryDetails(List<SurgeryDetailsModel> surgeryDetails,
            long surgeryId)
        {
            // Same detail rules as for prosthetics: stored ids not sent are deleted, Id 0 entries
            // are saved only with UpdatedBy, and known ids are looked up with both SUD_ID and
            // SUR_ID and edited in place when the value changed.
            var diffIds =
                _unitOfWork.SurgeryDetailsRepository.FindBy(e => e.SUR_ID == surgeryId).Select(e => e.SUD_ID)
                    .ToList()
                    .Except(surgeryDetails.Select(e => e.Id).ToList())
                    .ToList();
            foreach (var eachId in diffIds)
            {
                _unitOfWork.SurgeryDetailsRepository.DeleteWhere(e => e.SUD_ID == eachId);
                _unitOfWork.Commit();
            }

            foreach (var each in surgeryDetails)
            {
                if (each.Id == 0)
                {
                    if (each.UpdatedBy != null)
                        _surgeryServices.SaveSurgeryDetail(each, surgeryId, each.UpdatedBy.Value);
                }
                else
                {
                    var dbSurgeryValue = _unitOfWork.SurgeryDetailsRepository.FindBy(e => e.SUD_ID == each.Id && e.SUR_ID == surgeryId).FirstOrDefault();
                    if (dbSurgeryValue != null && dbSurgeryValue.SUD_Value != each.SurgeryValue)
                    {
                        dbSurgeryValue.SUD_Value = each.SurgeryValue;
                        dbSurgeryValue.SUD_UpdatedOn = DateTime.UtcNow;
                        dbSurgeryValue.SUD_UpdatedBy = each.UpdatedBy;
                        _unitOfWork.SurgeryDetailsRepository.Edit(dbSurgeryValue);
                        _unitOfWork.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Delete the anamnesis surgery
        /// </summary>
        /// <param name="anmSurgeryId"></param>
        private void DeleteAnamnesisSurgery(long anmSurgeryId)
        {
            // The link is removed and committed first, then the surgery through its service. An
            // unknown link id throws when SUR_ID is read.
            if (_unitOfWork != null)
            {
                var surgeryId = (_unitOfWork.AnamnesisSurgeryRepository.FindBy(e => e.ASU_ID == anmSurgeryId).FirstOrDefault()).SUR_ID;

                _unitOfWork.AnamnesisSurgeryRepository.DeleteWhere(e => e.ASU_ID == anmSurgeryId);
                _unitOfWork.Commit();
                _surgeryServices.DeleteSurgery(surgeryId);

            }
        }

        /// <summary>
        /// updates the surgeries
        /// </summary>
        /// <param name="surgeries"></param>
        /// <param name="diffSurgeries"></param>
        /// <param name="sameSurgeries"></param>
        private void UpdateSurgeryForSPrainOrFracture(List<SurgeryModel> surgeries, List<long> diffSurgeries, List<long> sameSurgeries)
        {
            //save the add
            foreach (var each in surgeries)
            {
                // Same split as the treatment variant: entries with Id 0 are created, dropped ids
                // deleted, and shared ids get their details updated.
                if (each.Id == 0)
                {
                    long surgeryId = 0;
                    _surgeryServices.CreateSurgery(each, out surgeryId);
                }
            }
            //remove the delete
            foreach (var each in diffSurgeries)
            {
                _surgeryServices.DeleteSurgery(each);
            }
            //update the same ids
            foreach (var each in sameSurgeries)
            {
                // Every id in sameSurgeries came from this same list, so the lookup always finds
                // an entry.
                var surgeryId = surgeries.FindAll(e => e.Id == each).ToList()
                        .FirstOrDefault().Id;
                //update the surgery detail
                var surgeryDetail =
                    surgeries.FindAll(e => e.Id == each).ToList()
                        .FirstOrDefault()
                        .SurgeryDetails.ToList();
                UpdateEachSurgeryDetails(surgeryDetail, surgeryId);
            }
        }
        #endregion Surgery

        #region common
        /// <summary>
        /// Id 0 inserts a new detail. A known id is rewritten only when it belongs to this
        /// anamnesis, that is, appears in sameId, and its stored value differs; anything else, such
        /// as a nonzero id from another anamnesis, is ignored.
        /// </summary>
        private void UpdateAnamnesisDetails(AnamnesisDetailsModel detail, long anmId,
            ICollection<long> sameId)
        {
            if (detail.Id == 0)
            {
                AddAnamnesisDetails(detail, anmId);
                return;
            }
            if (sameId.Contains(detail.Id))
            {
                var dbValue =
                    (_unitOfWork.AnamnesisDetailsRepository.FindBy(e => e.AND_ID == detail.Id)).FirstOrDefault();
                if (dbValue != null && dbValue.AND_Value != detail.Value)
                {
                    UpdateAnamnesisValue(detail);
                }
            }
        }

        /// <summary>
        /// common function to add anamesis details
        /// </summary>
        /// <param name="detail"></param>
        /// <param name="anmId"></param>
        private void AddAnamnesisDetails(AnamnesisDetailsModel detail, long anmId)
        {
            // Creation stamps the UTC time and the detail's creator, and the row is committed at
            // once, so each detail stays stored even if a later step fails.
            var anmDetail = new AND_Anamnesis_Details
            {
                ANM_ID = anmId,
                AND_Value = detail.Value,
                SEM_UniqueID = detail.SemUniqueId,
                SIG_UniqueID = detail.SignUniqueId,
                SVA_UniqueID = detail.SignValueUniqueId,
                AND_CreatedOn = DateTime.UtcNow,
                AND_CreatedBy = detail.CreatedBy
            };
            _unitOfWork.AnamnesisDetailsRepository.Add(anmDetail);
            _unitOfWork.Commit();
        }

        /// <summary>
        /// common function to update anamnesis details
        /// </summary>
        /// <param name="detail"></param>
        private void UpdateAnamnesisValue(AnamnesisDetailsModel detail)
        {
            // Reloads the row, writes the value, UTC time and editor, and commits; if the row is
            // gone nothing is edited but Commit still runs.
            var anmDetail = (_unitOfWork.AnamnesisDetailsRepository.FindBy(e => e.AND_ID == detail.Id)).FirstOrDefault();
            if (anmDetail != null)
            {
                anmDetail.AND_Value = detail.Value;
                anmDetail.AND_UpdatedOn = DateTime.UtcNow;
                anmDetail.AND_UpdatedBy = detail.UpdatedBy;
                _unitOfWork.AnamnesisDetailsRepository.Edit(anmDetail);

            }

            _unitOfWork.Commit();
        }

        /// <summary>
        /// insert data in Anamnesis table
        /// </summary>
        /// <param name="anamnesis"></param>
        /// <returns></returns>
        private long SaveAnamnesis(AnamnesisModel anamnesis)
        {
            // The version id is taken from the request model here, unlike CreateAnamnesis(int,
            // Guid, Guid), which asks the version service for it.
            var newAnamnesis = new ANM_Anamnesis
            {
                PAT_ID = anamnesis.PatientId,
                ANM_CreatedOn = DateTime.UtcNow,
                ANM_CreatedBy = anamnesis.CreatedBy,
                VER_ID = anamnesis.VersionId
            };

            var result = _unitOfWork.AnamnesisRepository.Add(newAnamnesis);
            _unitOfWork.Commit();
            return result.ANM_ID;
        }

        /// <summary>
        /// Get anamnesis details data
        /// </summary>
        /// <param name="anamnesisId"></param> 
        /// <returns></returns>
        private List<AnamnesisDetailsModel> GetAnamnesisDetailsByAnmId(long anamnesisId)
        {

            // Details come back in ascending id order.
            return
                _unitOfWork.AnamnesisDetailsRepository.FindBy(e => e.ANM_ID == anamnesisId).ToList()
                    .Select(e => new AnamnesisDetailsModel(e)).
                    OrderBy(e => e.Id).ToList();
        }

        /// <summary>
        /// get anamnesis blob details
        /// </summary>
        /// <param name="anamnesisId"></param>
        /// <param name="blobType"></param>
        /// <returns></returns>
        private List<AnamnesisBlobDetails> GetAnamnesisBlobDetails(long anamnesisId, int blobType)
        {
            // Blob type 0 returns every blob of the anamnesis; any other value returns only that
            // type. Example: with stored types 1, 2 and 2, blobType 2 returns two rows and
            // blobType 0 all three. Rows come in ascending ANB_ID order.
            return
                (_unitOfWork.AnamnesisBlobDetailsRepository.FindBy(x => (x.ANM_ID == anamnesisId && x.ANB_BlobType == blobType) || (blobType == 0 && x.ANM_ID == anamnesisId)).OrderBy(x => x.ANB_ID).ToList()).Select(e => new AnamnesisBlobDetails(e)).ToList();
        }

        /// <summary>
        /// Get anamnesis by patient id
        /// </summary>
        /// <param name="patientId"></param>
        /// <returns></returns>
        private ANM_Anamnesis GetAnamnesisByPatientId(long patientId)
        {
            // Returns the first match in repository order, or null; callers treat null as not
            // found.
            return _unitOfWork.AnamnesisRepository.FindBy(x => x.PAT_ID == patientId).FirstOrDefault();
        }

        /// <summary>
        /// Get the intuition URL for a specific anamnesis to store and show in the calling application
        /// </summary>
        /// <param name="anmId">Anamnesis Id</param>
        /// <param name="type">Form url type: type =HTML or PDF</param>
        /// <returns></returns>
        private string searchIntuitmURL(long anmId, string type)
        {
            // The service is built per call, and the URL it writes to the out parameter is
            // returned as is.
            AnamnesisFootModelService objAFMServ = new AnamnesisFootModelService();
            string strUrl;
            objAFMServ.CreateIntuitimURL(anmId, type, out strUrl);
            return strUrl;
        }

        /// <summary>
        /// Turns "SIG@SVA" keys into SignAttr-keyed labels in the given culture. The labels come
        /// from the version reported as current by the ExpertAPI, not from the anamnesis's own
        /// VER_ID. Returns null when there are no ids or the label service returns null.
        /// </summary>
        private Dictionary<SignAttr, string> GetResultDictionary(String token, string culture, List<string> uniqueIds)
        {
            Dictionary<string, string> labels = new Dictionary<string, string>();
            Dictionary<SignAttr, string> dict = new Dictionary<SignAttr, string>();

            // The version and label clients are created per call from the ExpertAPI setting. The
            // current version is fetched before the id list is checked, so an empty list still
            // costs that remote call.
            VersionBusiness vBusiness = new VersionBusiness(ConfigurationManager.AppSettings["ExpertAPI"], token);
            int anamVersionId = vBusiness.GetCurrentVersionId();

            SignValueBusiness signValueBusiness = new SignValueBusiness(ConfigurationManager.AppSettings["ExpertAPI"], token);

            if (uniqueIds != null && uniqueIds.Count > 0)
            {
                labels = signValueBusiness.GetLabelFromUniqueId(uniqueIds, anamVersionId, culture);

                if (labels != null)
                {
                    foreach (KeyValuePair<string, string> entry in labels)
                    {
                        // Each returned key must contain '@': the part before it becomes the sign
                        // id and the part after it the value id, and a key without '@' makes
                        // keys[1] throw. A key such as 'X@' yields an empty value id.
                        string[] keys = entry.Key.Split('@');
                        SignAttr signAttr = new SignAttr(keys[0], keys[1]);
                        dict.Add(signAttr, entry.Value);
                    }
                    return dict;
                }
                else
                {
                    return null;
                }
            }         
            return null;
        }
        /// <summary>
        /// Looks up each enum sign in order among this anamnesis's details and stops at the first
        /// problem: 1 when a sign has no row, 2 when it has more than one. On 0 the out map holds
        /// one value id per sign name; after an early stop it holds only the signs checked before
        /// it.
        /// </summary>
        private int FetchSignValueUniqueIds(long anmId, Array signUniqueIds, out Dictionary<string, string> signValueUniqueIds)
        {
            signValueUniqueIds = new Dictionary<string, string>();
            foreach (var each in signUniqueIds)
            {
                // Each enum value is compared by its name, through ToString, with SIG_UniqueID, so
                // one query runs per sign.
                List<AND_Anamnesis_Details> anmDetail = _unitOfWork.AnamnesisDetailsRepository.FindBy
                    (e => e.ANM_ID == anmId && e.SIG_UniqueID == each.ToString()).ToList();

                if (anmDetail == null || anmDetail.Count == 0)
                {
                    return 1;
                }
                else if (anmDetail.Count > 1)
                {
                    return 2;
                }
                else
                {
                    // Exactly one row exists at this point, so FirstOrDefault returns it and its
                    // value id is stored under the sign name.
                    signValueUniqueIds[each.ToString()] = anmDetail.FirstOrDefault().SVA_UniqueID;
                }
            }
            return 0;
        }
        #endregion Common

    }
}
