/*
 * Keeps foot-model records keyed by an anamnesis id (ANM_ID) and a type string, and links each to
 * a case computed by the external calls in IntuitimUtils. A create call gets a token, builds a
 * unique id from it, asks for the computed case string and saves a record only when that string
 * comes back non-empty. The URL builders read that string back into a client link, the Modified
 * methods fetch the service's output for it and store it, and GetOrganDetails parses that stored
 * output as JSON to list codes. So the usual order is create, then modify, then read organ
 * details. Records are looked up either by the (anmId, type) pair or by their AFM_ID, and all
 * methods share one UnitOfWork whose Commit saves whatever is pending on it.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;
using JalneLia.Services.Interfaces;
using JalneLia.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using static JalneLia.Enumerations.EnumerationUtils;

namespace JalneLia.Services
{
    public class AnamnesisFootModelService : IAnamnesisFootModelService
    {
        /// <summary>
        /// Created once per service instance and shared by every method, so tracked entities and
        /// pending changes live as long as the service does.
        /// </summary>
        private readonly JalneLia.UnitOfWork.UnitOfWork _unitOfWork = new JalneLia.UnitOfWork.UnitOfWork();

        /// <summary>
        /// Allows at most one record per (AnmId, Type): when one exists it returns
        /// DataAlreadyExists with anmFootModelId 0, and the external service is never called.
        /// </summary>
        public ResponseCode CreateFootModelIntuitim(AnamnesisFootModel footModel, out long anmFootModelId)
        {
            try
            {

                // The out parameter must be assigned on every path; 0 means no record was created.
                anmFootModelId = 0;

                if (isExistingUniqueId(footModel.AnmId, footModel.Type) == ResponseCode.DataAlreadyExists)
                {
                    return ResponseCode.DataAlreadyExists;
                }

                var tokenstring = IntuitimUtils.GenerateToken();
                // The unique id combines AnmId with the result of GenerateUniqueIdToken, and it is
                // passed to CreateFootModel and also stored on the record.
                var uniqueId = footModel.AnmId + IntuitimUtils.GenerateUniqueIdToken();
                var computestring = IntuitimUtils.CreateFootModel(uniqueId, tokenstring);
                // When the service returns an empty or null case string, the external call
                // failed: nothing is stored and ServiceUnavailable is returned with anmFootModelId
                // left at 0.
                if (!string.IsNullOrEmpty(computestring))
                {
                    var entity = _unitOfWork.AnamnesisFootModelRepository.Add(new AFM_AnamnesisFootModel
                    {
                        ANM_ID = footModel.AnmId,
                        AFM_Type = footModel.Type,
                        AFM_CreatedOn = DateTime.Now,
                        AFM_CreatedBy = footModel.CreatedBy,
                        AFM_IntuitimComputed = computestring,
                        AFM_IntuitimToken = tokenstring,
                        AFM_UniqueId = uniqueId
                    });
                    // AFM_ID is read only after Commit, so the returned id is the one the save
                    // produced.
                    _unitOfWork.Commit();
                    anmFootModelId = entity.AFM_ID;
                    return ResponseCode.Success;
                }

                return ResponseCode.ServiceUnavailable;


            }
            catch (Exception)
            {
                throw; 
            }
        }

        /// <summary>
        /// Same steps as CreateFootModelIntuitim but with no existence check, so several records
        /// can share one (AnmId, Type); lookups by that pair then return whichever one
        /// FirstOrDefault yields, while the id-based overloads reach each record exactly.
        /// </summary>
        public ResponseCode CreateTreatmentIntuitim(AnamnesisFootModel footModel, out long anmFootModelId)
        {
            try
            {

                anmFootModelId = 0;

                var tokenstring = IntuitimUtils.GenerateToken();
                var uniqueId = footModel.AnmId + IntuitimUtils.GenerateUniqueIdToken();
                var computestring = IntuitimUtils.CreateFootModel(uniqueId, tokenstring);
                if (!string.IsNullOrEmpty(computestring))
                {
                    var entity = _unitOfWork.AnamnesisFootModelRepository.Add(new AFM_AnamnesisFootModel
                    {
                        ANM_ID = footModel.AnmId,
                        AFM_Type = footModel.Type,
                        AFM_CreatedOn = DateTime.Now,
                        AFM_CreatedBy = footModel.CreatedBy,
                        AFM_IntuitimComputed = computestring,
                        AFM_IntuitimToken = tokenstring,
                        AFM_UniqueId = uniqueId
                    });
                    _unitOfWork.Commit();
                    anmFootModelId = entity.AFM_ID;
                    return ResponseCode.Success;
                }

                return ResponseCode.ServiceUnavailable;


            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns DataNotFound with url set to an empty string when no record matches; if the
        /// IntuitimClientUrl setting is absent, AppSettings yields null and the ToString call
        /// throws.
        /// </summary>
        public ResponseCode CreateIntuitimURL(long anmId, string type, out string url)
        {
            try
            {
                ResponseCode res = ResponseCode.DataNotFound;
                url = "";
                var anmfootmodel = _unitOfWork.AnamnesisFootModelRepository.FindBy(e => e.ANM_ID == anmId && e.AFM_Type == type).FirstOrDefault();
                if (anmfootmodel != null)
                {
                    // Parts are joined with no separator added, so the setting must end with
                    // whatever precedes "patient": a setting "X/" and a computed string "c1" give
                    // "X/patient?case=c1&timestamp=12345", with the computed string inserted
                    // unescaped.
                    url = System.Configuration.ConfigurationManager.AppSettings["IntuitimClientUrl"].ToString() + "patient?case=" + anmfootmodel.AFM_IntuitimComputed + "&timestamp=12345";
                    res = ResponseCode.Success;
                }
                return res;
            }

            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same URL as the pair-based overload, but the record is chosen by AFM_ID.
        /// </summary>
        public ResponseCode CreateIntuitimURL(long id, out string url)
        {
            try
            {
                ResponseCode res = ResponseCode.DataNotFound;
                url = "";
                var anmfootmodel = _unitOfWork.AnamnesisFootModelRepository.FindBy(e => e.AFM_ID == id).FirstOrDefault();
                if (anmfootmodel != null)
                {
                    url = System.Configuration.ConfigurationManager.AppSettings["IntuitimClientUrl"].ToString() + "patient?case=" + anmfootmodel.AFM_IntuitimComputed + "&timestamp=12345";
                    res = ResponseCode.Success;
                }
                return res;
            }

            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Removes every record matching the pair and returns Success even when none matched.
        /// </summary>
        public ResponseCode DeleteAnamnesisFootModel(long anmId, string type)
        {
            try
            {
                _unitOfWork.AnamnesisFootModelRepository.DeleteWhere(e => e.ANM_ID == anmId && e.AFM_Type == type);
                _unitOfWork.Commit();
                return ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Success here means no record exists yet for the pair, which is the condition
        /// CreateFootModelIntuitim needs before it creates one.
        /// </summary>
        public ResponseCode isExistingUniqueId(long anmId, string type)
        {
            try
            {
                if (_unitOfWork.AnamnesisFootModelRepository.FindBy(e => e.ANM_ID == anmId && e.AFM_Type == type).FirstOrDefault() != null)
                    return ResponseCode.DataAlreadyExists;
                else
                    return ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same check by AFM_ID: DataAlreadyExists when that record exists, Success when it does
        /// not.
        /// </summary>
        public ResponseCode isExistingUniqueId(long id)
        {
            try
            {
                if (_unitOfWork.AnamnesisFootModelRepository.FindBy(e => e.AFM_ID == id).FirstOrDefault() != null)
                    return ResponseCode.DataAlreadyExists;
                else
                    return ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Works only on a record that a create call already saved, since it sends that record's
        /// computed string to GetDataStringFromIntuitim; the returned output is what
        /// GetOrganDetails later parses.
        /// </summary>
        public ResponseCode ModifiedFootModelIntuitim(AnamnesisFootModel footModel)
        {
            try
            {
                ResponseCode res = ResponseCode.DataNotFound;
                var anmfootmodel = _unitOfWork.AnamnesisFootModelRepository.FindBy(e => e.ANM_ID == footModel.AnmId && e.AFM_Type == footModel.Type).FirstOrDefault();
                if (anmfootmodel != null)
                {
                    var outputstring = IntuitimUtils.GetDataStringFromIntuitim(anmfootmodel.AFM_IntuitimComputed);
                    anmfootmodel.AFM_IntuitimOutput = outputstring;
                    anmfootmodel.AFM_UpdatedBy = footModel.UpdatedBy;
                    anmfootmodel.AFM_UpdatedOn = DateTime.Now;
                    _unitOfWork.AnamnesisFootModelRepository.Edit(anmfootmodel);
                    _unitOfWork.Commit();
                    res = ResponseCode.Success;
                }
                return res;
            }

            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same update as ModifiedFootModelIntuitim, but the record is found by matching
        /// footModel.Id to AFM_ID instead of by the (AnmId, Type) pair.
        /// </summary>
        public ResponseCode ModifiedConservativeFootModelIntuitim(AnamnesisFootModel footModel)
        {
            try
            {
                ResponseCode res = ResponseCode.DataNotFound;
                var anmfootmodel = _unitOfWork.AnamnesisFootModelRepository.FindBy(e =>e.AFM_ID == footModel.Id).FirstOrDefault();
                if (anmfootmodel != null)
                {
                    var outputstring = IntuitimUtils.GetDataStringFromIntuitim(anmfootmodel.AFM_IntuitimComputed);
                    anmfootmodel.AFM_IntuitimOutput = outputstring;
                    anmfootmodel.AFM_UpdatedBy = footModel.UpdatedBy;
                    anmfootmodel.AFM_UpdatedOn = DateTime.Now;
                    _unitOfWork.AnamnesisFootModelRepository.Edit(anmfootmodel);
                    _unitOfWork.Commit();
                    res = ResponseCode.Success;
                }
                return res;
            }

            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes by AFM_ID and returns Success whether or not a row matched.
        /// </summary>
        public ResponseCode DeleteFootModel(long id)
        {
            try
            {
                _unitOfWork.AnamnesisFootModelRepository.DeleteWhere(e => e.AFM_ID == id);
                _unitOfWork.Commit();
                return ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Returns DataNotFound with an empty OrganNames when there is no record or its output is
        /// null or empty, so results appear only after a Modified call has stored output.
        /// </summary>
        public ResponseCode GetOrganDetails(long anmId, string type , out OrganNames organNames)
        {
            ResponseCode res = ResponseCode.DataNotFound;
            organNames = new OrganNames();
            List<string> organCodes = new List<string>();
            var anmfootmodel = _unitOfWork.AnamnesisFootModelRepository.FindBy(e => e.ANM_ID == anmId && e.AFM_Type == type).FirstOrDefault();
            if (anmfootmodel !=null && anmfootmodel.AFM_IntuitimOutput !=null && anmfootmodel.AFM_IntuitimOutput != "")
            {
                // The output is parsed as IntuitimOrganModel; each business entry's
                // result.Proximity list is taken, and every code in those lists is gathered in the
                // order it is met.
                foreach (var proximity in Newtonsoft.Json.JsonConvert.DeserializeObject<IntuitimOrganModel>(anmfootmodel.AFM_IntuitimOutput).business.Select(a => a.result).Select(b => b.Proximity).ToList())
                {
                    foreach(var each in proximity.Select(e => e.code).ToList())
                    {
                        // A code already kept is skipped, so each code is listed once.
                        if (!organCodes.Contains(each))
                        {
                            organCodes.Add(each);
                        }
                    }
                }
                // Codes keep first-seen order: Proximity lists [A, B] and [B, C] give Organs [A,
                // B, C].
                organNames.Organs = organCodes;
                res = ResponseCode.Success;
            }
            return res;
        }
    }
}
