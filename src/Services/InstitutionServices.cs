/*
 * Wraps the back-office institution client in methods that return a ResponseCode plus an out
 * value: institution names and details, all institutions, a user's institutions,
 * user-to-institution links and patient membership. Each method calls the client once and turns
 * its answer into Success or DataNotFound. The rule differs per method: most need a non-null
 * result, the two patient lookups need a non-empty list, mapping needs a result of 0, and the
 * existence check needs true. Exceptions from the client are rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalneLia.Enumerations;
using JalneLia.DTO;
using JalneLia.UnitOfWork;
using JalneLia.Services.Interfaces;
using JalneLia.Services.TalvolixBackOffice;

namespace JalneLia.Services
{
    public class InstitutionServices : IInstitutionServices
    {
        /// <summary>
        /// One back-office client per instance, and each method passes its token argument on every
        /// call.
        /// </summary>
        TalvolixBackOffice.InstitutionServices _institutionService = new TalvolixBackOffice.InstitutionServices();        

        /// <summary>
        /// Looks up the single id through the name-by-ids call. A null dictionary leaves an empty
        /// model with DataNotFound, while a non-null dictionary without that key makes the indexer
        /// throw KeyNotFoundException, which is rethrown.
        /// </summary>
        public EnumerationUtils.ResponseCode GetInstitutionDetails(int institutionId, Guid token, out InstitutionModel resultInstitution)
        {
            try
            {
                resultInstitution = new InstitutionModel();
                EnumerationUtils.ResponseCode response = EnumerationUtils.ResponseCode.DataNotFound;
                List<int> institutionIds = new List<int>();
                institutionIds.Add(institutionId);
                var institutionNames = _institutionService.GetInstitutionNameByIds(institutionIds, token);
                if (institutionNames != null)
                {
                    resultInstitution.Name = institutionNames[institutionId];
                    resultInstitution.InstitutionId = institutionId;
                    response = EnumerationUtils.ResponseCode.Success;
                }
                return response;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// The empty list set first is replaced by the client's result, so a null from the client
        /// reaches the caller as null together with DataNotFound.
        /// </summary>
        public EnumerationUtils.ResponseCode GetAllInstitution(Guid Token, out List<InstitutionModel> resultInstitution)
        {
            try
            {
                resultInstitution = new List<InstitutionModel>();
                EnumerationUtils.ResponseCode response = EnumerationUtils.ResponseCode.DataNotFound;
                resultInstitution = _institutionService.GetAllInstitution(Token);
                if (resultInstitution != null)
                {
                    response = EnumerationUtils.ResponseCode.Success;
                }
                return response;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// A null from the client is passed out as null with DataNotFound, while an empty list
        /// still counts as Success.
        /// </summary>
        public EnumerationUtils.ResponseCode GetInstitutionByUserId(Guid userId, Guid token, out List<InstitutionModel> institutionList)
        {
            try
            {
                institutionList = new List<InstitutionModel>();
                EnumerationUtils.ResponseCode response = EnumerationUtils.ResponseCode.DataNotFound;
                institutionList = _institutionService.GetInstitutionByUserId(userId, token);
                if(institutionList != null)
                {
                    response = EnumerationUtils.ResponseCode.Success;
                }
                return response;
            }
            catch (Exception)
            {
                throw;
            }
            
        }

        /// <summary>
        /// A client result of 0 gives Success; any other value gives DataNotFound.
        /// </summary>
        public EnumerationUtils.ResponseCode MapUserToInstitution(int institutionId, Guid userId, Guid token)
        {
            try
            {
                EnumerationUtils.ResponseCode response = EnumerationUtils.ResponseCode.DataNotFound;
                int callResult = _institutionService.MapUserInstitution(institutionId, userId, token);
                if (callResult == 0)
                {
                    response = EnumerationUtils.ResponseCode.Success;
                }
                return response;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The code mirrors result: true gives Success and false gives DataNotFound.
        /// </summary>
        public EnumerationUtils.ResponseCode CheckUserExistsInInstitution(int institutionId, Guid userId, Guid token, out bool result)
        {
            try
            {
                EnumerationUtils.ResponseCode response = EnumerationUtils.ResponseCode.DataNotFound;
                result = _institutionService.UserInstitutionExists(institutionId, userId, token);
                if (result)
                {
                    response = EnumerationUtils.ResponseCode.Success;
                }
                return response;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Only a null dictionary gives DataNotFound, and that null is passed out; an empty
        /// dictionary counts as Success.
        /// </summary>
        public EnumerationUtils.ResponseCode GetInstitutionNameByIds(List<int> institutionIds, Guid token, out Dictionary<int, string> institutionDictionary)
        {
            try
            {
                EnumerationUtils.ResponseCode response = EnumerationUtils.ResponseCode.DataNotFound;
                institutionDictionary = new Dictionary<int, string>();
                institutionDictionary = _institutionService.GetInstitutionNameByIds(institutionIds, token);
                if (institutionDictionary != null)
                {
                    response = EnumerationUtils.ResponseCode.Success;
                }
                return response;
            }
            catch (Exception)
            {
                throw;
            }
            
        }

        /// <summary>
        /// Here an empty list gives DataNotFound as well as null, and the out list is the client's
        /// value in either case.
        /// </summary>
        public EnumerationUtils.ResponseCode GetPatientsByInstitutitonId(int institutionId, Guid token, out List<Guid> patientUserIdList)
        {
            try
            {
                EnumerationUtils.ResponseCode response = EnumerationUtils.ResponseCode.DataNotFound;
                patientUserIdList = _institutionService.GetPatientListByInstitutionId(institutionId, token);
                if(patientUserIdList != null && patientUserIdList.Any())
                {
                    response = EnumerationUtils.ResponseCode.Success;
                }
                return response;
            }
            catch (Exception)
            {

                throw;
            }
            
        }

        /// <summary>
        /// The out list is whatever the client returns for the given patient ids and institution.
        /// Success requires at least one id in it.
        /// </summary>
        public EnumerationUtils.ResponseCode CheckPatientUserIdsInInstitutitonId(List<Guid> patientUserIdList, int institutionId, Guid token, out List<Guid> resultPatientUserIdList)
        {
            try
            {
                EnumerationUtils.ResponseCode response = EnumerationUtils.ResponseCode.DataNotFound;
                resultPatientUserIdList = _institutionService.CheckPatientUserIdInInstitution(patientUserIdList, institutionId, token);
                if(resultPatientUserIdList !=null && resultPatientUserIdList.Any())
                {
                    response = EnumerationUtils.ResponseCode.Success;
                }
                return response;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The out value is null with DataNotFound when the client returns null.
        /// </summary>
        public EnumerationUtils.ResponseCode GetInstitutionById(int institutionId, Guid token, out InstitutionModel institution)
        {
            try
            {
                EnumerationUtils.ResponseCode response = EnumerationUtils.ResponseCode.DataNotFound;
                institution = new InstitutionModel();
                institution = _institutionService.GetInstitutionById(institutionId, token);
                if (institution != null)
                {
                    response = EnumerationUtils.ResponseCode.Success;
                }
                return response;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
