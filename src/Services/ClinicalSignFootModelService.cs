/*
 * Keeps foot model records that link a clinical sign id and a type to an external model created
 * through IntuitimUtils. Create methods generate a token and a unique id, ask the external service
 * for a computed value and store all three, while the address methods build a client link from
 * that computed value. The Modified methods fetch the external output and store it, and
 * GetOrganDetails reads organ codes from that stored output, so it returns data only after a
 * Modified call has run. Records are found either by clinical sign id and type, taking the first
 * match, or by their own id.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;
using JalneLia.Repositories.Interfaces;
using JalneLia.Services.Interfaces;
using JalneLia.UnitOfWork;
using JalneLia.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace JalneLia.Services
{
    public class ClinicalSignFootModelService : IClinicalSignFootModelService
    {
        private readonly UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();

        /// <summary>
        /// To Create Clinical Sign Foot Model Intuitim
        /// </summary>
        /// <param name="footModel"></param>
        /// <param name="clsFootModelId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode CreateFootModelIntuitim(ClinicalSignsFootModel footModel, out Int64 clsFootModelId)
        {

            clsFootModelId = 0;
            // Only one record per clinical sign id and type is allowed through this method; a
            // repeat request returns DataAlreadyExists before any external call is made.
            if (IsExistingUniqueId(footModel.ClsId, footModel.Type) == EnumerationUtils.ResponseCode.DataAlreadyExists)
            {
                return EnumerationUtils.ResponseCode.DataAlreadyExists;
            }
            string intuitimToken = IntuitimUtils.GenerateToken();
            // The unique id is the clinical sign id as text followed by a generated suffix; for
            // example ClsId 42 gives 42 with the suffix appended.
            string uniqueId = footModel.ClsId + IntuitimUtils.GenerateUniqueIdToken();
            string intuitimComputed = IntuitimUtils.CreateFootModel(uniqueId, intuitimToken);
            // An empty result means the external call failed: nothing is saved and the method
            // returns ServiceUnavailable with clsFootModelId left at 0.
            if (!string.IsNullOrEmpty(intuitimComputed))
            {
                CFM_ClinicalSignFootModel entity = this._unitOfWork.ClinicalSignsFootModelRepository.Add(new CFM_ClinicalSignFootModel
                {

                    CLS_ID = footModel.ClsId,
                    CFM_Type = footModel.Type,
                    CFM_CreatedOn = DateTime.Now,
                    CFM_CreatedBy = footModel.CreatedBy,
                    CFM_IntuitimComputed = intuitimComputed,
                    CFM_IntuitimToken = intuitimToken,
                    CFM_UniqueId = uniqueId
                });
                _unitOfWork.Commit();
                // Read after Commit, once the stored record carries its key.
                clsFootModelId = entity.CFM_ID;
                return EnumerationUtils.ResponseCode.Success;
            }

            return EnumerationUtils.ResponseCode.ServiceUnavailable;
        }


        /// <summary>
        /// To check whether a foot model already exists
        /// </summary>
        /// <param name="clsId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode IsExistingUniqueId(long clsId, string type)
        {
            // Returns DataAlreadyExists when any record has this clinical sign id and type, else
            // Success; a missing sign is not reported as an error.
            if (_unitOfWork.ClinicalSignsFootModelRepository.FindBy(e => e.CLS_ID == clsId && e.CFM_Type == type).FirstOrDefault() != null)
            {
                return EnumerationUtils.ResponseCode.DataAlreadyExists;
            }
            return EnumerationUtils.ResponseCode.Success;
        }



        /// <summary>
        /// To create treatment entity
        /// </summary>
        /// <param name="footModel"></param>
        /// <param name="clsFootModelId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode CreateTreatmentIntuitim(ClinicalSignsFootModel footModel, out Int64 clsFootModelId)
        {
            // Same steps as CreateFootModelIntuitim without the existence check, so several
            // records can share one clinical sign id and type; lookups by that pair return only
            // the first match, while the id-based overloads reach each record.
            clsFootModelId = 0;
            string intuitimToken = IntuitimUtils.GenerateToken();
            string uniqueId = footModel.ClsId + IntuitimUtils.GenerateUniqueIdToken();
            string intuitimComputed = IntuitimUtils.CreateFootModel(uniqueId, intuitimToken);
            // An empty computed value means nothing is saved, ServiceUnavailable is returned and
            // clsFootModelId stays 0.
            if (!string.IsNullOrEmpty(intuitimComputed))
            {
                CFM_ClinicalSignFootModel entity = this._unitOfWork.ClinicalSignsFootModelRepository.Add(new CFM_ClinicalSignFootModel
                {
                    CLS_ID = footModel.ClsId,
                    CFM_Type = footModel.Type,
                    CFM_CreatedOn = DateTime.Now,
                    CFM_CreatedBy = footModel.CreatedBy,
                    CFM_IntuitimComputed = intuitimComputed,
                    CFM_IntuitimToken = intuitimToken,
                    CFM_UniqueId = uniqueId
                });
                _unitOfWork.Commit();
                clsFootModelId = entity.CFM_ID;
                return EnumerationUtils.ResponseCode.Success;
            }

            return EnumerationUtils.ResponseCode.ServiceUnavailable;
        }

        /// <summary>
        /// To generate intuitim address
        /// </summary>
        /// <param name="clsId"></param>
        /// <param name="type"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode CreateIntuitimAddress(long clsId, string type,out string url)
        {
            var status = EnumerationUtils.ResponseCode.DataNotFound;
            url = "";
            // Takes the first record for the pair; with none, url stays empty and DataNotFound is
            // returned.
            CFM_ClinicalSignFootModel entity = this._unitOfWork.ClinicalSignsFootModelRepository.FindBy(e => e.CLS_ID == clsId && e.CFM_Type == type).FirstOrDefault();

            if (entity != null)
            {
                // Same address shape as CreateIntuitimURL for cases: configured base,
                // doctor?case=, the computed value, then a fixed timestamp parameter.
                url = ConfigurationManager.AppSettings["IntuitimClientUrl"] + "doctor?case=" + entity.CFM_IntuitimComputed + "&timestamp=12345";
                status = EnumerationUtils.ResponseCode.Success;
            }
            return status;
        }

        /// <summary>
        /// Finds the record by its own id instead of by clinical sign id and type, which reaches
        /// records that share that pair with others.
        /// </summary>
        public EnumerationUtils.ResponseCode CreateIntuitimAddress(long id, out string url)
        {
            var status = EnumerationUtils.ResponseCode.DataNotFound;
            url = "";
            CFM_ClinicalSignFootModel entity = this._unitOfWork.ClinicalSignsFootModelRepository.FindBy(e => e.CFM_ID == id).FirstOrDefault();

            if (entity != null)
            {
                url = ConfigurationManager.AppSettings["IntuitimClientUrl"] + "doctor?case=" + entity.CFM_IntuitimComputed + "&timestamp=12345";
                status = EnumerationUtils.ResponseCode.Success;
            }
            return status;
        }
        /// <summary>
        /// To delete ClinicalSign foot Model By ClinicalSign Id
        /// </summary>
        /// <param name="clsId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode DeleteClinicalSignFootModel(long clsId, string type)
        {
            // Removes every record with this clinical sign id and type, not just the first, and
            // reports Success even when none matched.
            this._unitOfWork.ClinicalSignsFootModelRepository.DeleteWhere(e => e.CLS_ID == clsId && e.CFM_Type == type);
            _unitOfWork.Commit();
            return EnumerationUtils.ResponseCode.Success;
        }

        /// <summary>
        /// To Modified Foot Model Intuitim
        /// </summary>
        /// <param name="footModel"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode ModifiedFootModelIntuitim(ClinicalSignsFootModel footModel)
        {
            var status = EnumerationUtils.ResponseCode.DataNotFound;
            var item = _unitOfWork.ClinicalSignsFootModelRepository.FindBy(e => e.CLS_ID == footModel.ClsId && e.CFM_Type == footModel.Type).FirstOrDefault();
            if (item != null)
            {
                // The stored computed value is sent back to the external service and its reply
                // replaces CFM_IntuitimOutput, which GetOrganDetails parses later.
                item.CFM_IntuitimOutput = IntuitimUtils.GetDataStringFromIntuitim(item.CFM_IntuitimComputed);
                item.CFM_UpdatedBy = footModel.UpdatedBy;
                item.CFM_UpdatedOn = DateTime.Now;
                _unitOfWork.ClinicalSignsFootModelRepository.Edit(item);
                _unitOfWork.Commit();
                status = EnumerationUtils.ResponseCode.Success;
            }
            return status;
        }

        /// <summary>
        /// To Modified conservative Foot Model Intuitim
        /// </summary>
        /// <param name="footModel"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode ModifiedConservativeFootModelIntuitim(ClinicalSignsFootModel footModel)
        {
            var status = EnumerationUtils.ResponseCode.DataNotFound;
            // Same update as ModifiedFootModelIntuitim but locates the record by footModel.Id,
            // ignoring ClsId and Type.
            var item = _unitOfWork.ClinicalSignsFootModelRepository.FindBy(e => e.CFM_ID == footModel.Id).FirstOrDefault();
            if (item != null)
            {
                item.CFM_IntuitimOutput = IntuitimUtils.GetDataStringFromIntuitim(item.CFM_IntuitimComputed);
                item.CFM_UpdatedBy = footModel.UpdatedBy;
                item.CFM_UpdatedOn = DateTime.Now;
                _unitOfWork.ClinicalSignsFootModelRepository.Edit(item);
                _unitOfWork.Commit();
                status = EnumerationUtils.ResponseCode.Success;
            }
            return status;
        }

        /// <summary>
        /// To Delete clinical sign foot model
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode DeleteFootModel(long id)
        {
            // Reports Success whether or not a record with this id existed.
            this._unitOfWork.ClinicalSignsFootModelRepository.DeleteWhere(e => e.CFM_ID == id);
            _unitOfWork.Commit();
            return EnumerationUtils.ResponseCode.Success;
        }


        /// <summary>
        /// To get list of organs selected
        /// </summary>
        /// <param name="clsId"></param>
        /// <param name="type"></param>
        /// <param name="organNames"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetOrganDetails(long clsId, string type, out OrganNames organNames)
        {
            var status = EnumerationUtils.ResponseCode.DataNotFound;
            organNames = new OrganNames();
            List<string> organCodes = new List<string>();

            var item = _unitOfWork.ClinicalSignsFootModelRepository.FindBy(e => e.CLS_ID == clsId && e.CFM_Type == type).FirstOrDefault();
            // Without stored output, null or empty, the method returns DataNotFound with a freshly
            // constructed OrganNames.
            if (item != null && item.CFM_IntuitimOutput != null && item.CFM_IntuitimOutput != "")
            {
                // The output is read as JSON: each business entry holds a result whose Proximity
                // list carries organ codes.
                var intuitimResult = JsonConvert.DeserializeObject<IntuitimOrganModel>(item.CFM_IntuitimOutput);
                var resultList = intuitimResult.business.Select(detail => detail.result).ToList();
                var outputList = resultList.Select(resultData => resultData.Proximity).ToList();

                // Codes are gathered in first-seen order across all entries: Proximity lists A, B
                // and B, C give A, B, C.
                foreach (var organList in outputList)
                {
                    var result = organList.Select(e => e.code).ToList();
                    foreach (var each in result)
                    {
                        // A code is kept once, however many jobs list it.
                        if (!organCodes.Contains(each))
                        {
                            organCodes.Add(each);
                        }
                    }                    
                }
                organNames.Organs = organCodes;
                status = EnumerationUtils.ResponseCode.Success;
            }
            return status;
        }
    }
}
