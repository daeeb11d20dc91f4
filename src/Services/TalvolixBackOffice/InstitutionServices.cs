/*
 * Wraps the back-office REST API's institution endpoints in blocking calls. Each method builds a
 * new RestClient on the base address from the BackOfficeAPI app setting, adds the caller's Guid
 * token as a Token header and fills the route placeholders. It then executes the request
 * synchronously and, only on HTTP 200, parses the reply with JObject and converts one property to
 * the return type. Any other status leaves the method's default result (null, -1 or false), and
 * some methods also require ResponseCode 0 in the body. Parse and conversion exceptions reach the
 * caller, because every catch block rethrows. No state is kept between calls.
 */
using JalneLia.DTO;
using JalneLia.Services.Interfaces.TalvolixBackOffice;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;

namespace JalneLia.Services.TalvolixBackOffice
{
    public class InstitutionServices : IInstitutionServices
    {
        #region Public Methods

        /// <summary>
        /// Get all Institution
        /// </summary>
        /// <param name="token">Token</param>
        /// <returns>List of InstitutionModel</returns>
        public List<InstitutionModel> GetAllInstitution(Guid token)
        {
            try
            {
                // The base address is read again on every call, and the route below is relative to
                // it.
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                RestRequest RR = new RestRequest("api/Institution/", Method.GET);
                // Guid.ToString() gives the 36-character hyphenated form, which is what the header
                // carries.
                RR.AddHeader("Token", token.ToString());
                List<InstitutionModel> Results = null;
                IRestResponse Response = RC.Execute(RR);

                // A non-200 status returns null instead of throwing, so callers must handle null
                // as well as an empty list.
                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);
                    // Only the Body property is converted. If the reply has no Body, ToObject is
                    // called on null and throws, and the catch below rethrows that exception.
                    Results = JsonResponse["Body"].ToObject<List<InstitutionModel>>();
                }

                return Results;
            }
            catch (Exception ex)
            {
                // throw; keeps the original stack trace; the ex variable is not used.
                throw;
            }
        }

        /// <summary>
        /// Returns List of Association that the User belongs 
        /// </summary>
        /// <param name="usrId">current user id</param>
        /// <param name="token">api security token</param>
        /// <returns>List of Institutions</returns>
        public List<InstitutionModel> GetInstitutionByUserId(Guid usrId, Guid token)
        {
            List<InstitutionModel> Results = null;

            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                // AddUrlSegment replaces {userId} with the Guid string, giving
                // api/Institution/GetInstitutionsByUserId/ followed by the 36-character id.
                RestRequest RR = new RestRequest("api/Institution/GetInstitutionsByUserId/{userId}", Method.GET);

                RR.AddHeader("Token", token.ToString());
                RR.AddUrlSegment("userId", usrId.ToString());

                IRestResponse Response = RC.Execute(RR);

                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);
                    Results = JsonResponse["Body"].ToObject<List<InstitutionModel>>();
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            // Results is declared outside the try, so this one return serves both the OK and the
            // non-OK path.
            return Results; 
        }
        
        /// <summary>
        /// Maps a user with an institution 
        /// </summary>
        /// <param name="insId">institution id</param>
        /// <param name="usrId">user id</param>
        /// <param name="token">api id</param>
        /// <returns>http result code -1 if something went wrong</returns>
        public int MapUserInstitution(int insId, Guid usrId, Guid token)
        {
            // -1 is returned when the HTTP status is not 200. Otherwise the result is whatever
            // ResponseCode the service sent, which can itself be non-zero.
            int resultCode = -1;
            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                // PUT with no body: both ids travel only in the route, so insId 7 gives
                // api/Institution/MapPatient/7/ followed by the user Guid.
                RestRequest RR = new RestRequest("api/Institution/MapPatient/{institutionId}/{userId}", Method.PUT);

                RR.AddHeader("Token", token.ToString());
                RR.AddUrlSegment("institutionId", insId.ToString());
                RR.AddUrlSegment("userId", usrId.ToString());

                IRestResponse Response = RC.Execute(RR);

                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);
                    // Casting the ResponseCode token to int throws if the property is missing or
                    // not numeric.
                    resultCode = (int)JsonResponse["ResponseCode"];
                }
            }
            catch (Exception ex)
            {

                throw;
            }
            return resultCode;
        }

        /// <summary>
        /// Checks if a user is already associated with an institution 
        /// </summary>
        /// <param name="insId"></param>
        /// <param name="usrId"></param>
        /// <param name="token"></param>
        /// <returns>true | false</returns>
        public bool UserInstitutionExists(int insId, Guid usrId, Guid token)
        {
            // false comes back both when the service reports no link and when the status is not
            // 200, so the caller cannot tell the two cases apart.
            bool exists = false;

            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                RestRequest RR = new RestRequest("api/Institution/Exists/{institutionId}/{userId}", Method.GET);

                RR.AddHeader("Token", token.ToString());
                RR.AddUrlSegment("institutionId", insId.ToString());
                RR.AddUrlSegment("userId", usrId.ToString());

                IRestResponse Response = RC.Execute(RR);

                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);
                    // OperationResult must convert to a boolean, otherwise the cast throws.
                    exists = (bool)JsonResponse["OperationResult"];
                }
            }
            catch (Exception ex)
            {

                throw;
            }
            return exists;
        }

        /// <summary>
        /// Retrieves the Institutions Name given a list of Ids
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public Dictionary<int, string> GetInstitutionNameByIds(List<int> ids, Guid token)
        {
            Dictionary<int, string> dictionary = null;

            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                RestRequest RR = new RestRequest("api/Institution/GetByIds", Method.POST);

                RR.AddHeader("Token", token.ToString());
                // The id list is wrapped in IntegerListModel before it is serialized as the JSON
                // body, so the server receives that object's shape instead of a bare array.
                RR.AddJsonBody(new IntegerListModel<List<int>>(ids));

                IRestResponse Response = RC.Execute(RR);
                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);
                    // An OK status is not enough here: the body's ResponseCode must also be 0,
                    // otherwise null is returned.
                    if ((int)JsonResponse["ResponseCode"] == 0)
                    {
                        // JSON object keys are strings, and ToObject converts each one to an int
                        // key: "12" becomes 12, and a non-numeric key throws.
                        dictionary = JsonResponse["Body"]["Results"].ToObject<Dictionary<int, string>>();
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return dictionary;
        }

        public List<UserModel> GetDoctorListByInstitutionId(int institutionId, Guid token)
        {
            List<UserModel> doctors = null;

            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                // The placeholder is filled from the int id, so 3 gives
                // api/Institution/GetDoctorList/3.
                RestRequest RR = new RestRequest("api/Institution/GetDoctorList/{institutionId}", Method.GET); 

                RR.AddHeader("Token", token.ToString());

                RR.AddUrlSegment("institutionId", institutionId.ToString());

                IRestResponse Response = RC.Execute(RR);

                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);
                    // Unlike the name lookup, this method reads Body without checking ResponseCode
                    // first.
                    doctors = JsonResponse["Body"].ToObject<List<UserModel>>();
                }

            }
            catch (Exception e)
            {
                throw; 
            }
            return doctors; 
        }

        public List<Guid> GetPatientListByInstitutionId(int institutionId, Guid token)
        {
            List<Guid> patientList = null;

            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                RestRequest RR = new RestRequest("api/Institution/GetPatientList/{institutionId}", Method.GET);

                RR.AddHeader("Token", token.ToString());

                RR.AddUrlSegment("institutionId", institutionId.ToString());

                IRestResponse Response = RC.Execute(RR);

                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);
                    // Reads the top-level Ids property, not Body, and converts each entry to a
                    // Guid; a malformed id string throws.
                    patientList = JsonResponse["Ids"].ToObject<List<Guid>>();
                }
            }
            catch (Exception e)
            {
                throw;
            }

            return patientList; 
        }

        /// <summary>
        /// Sends the candidate user ids and returns the Ids list the service sends back. Returns
        /// null on a non-200 status or a non-zero ResponseCode.
        /// </summary>
        public List<Guid> CheckPatientUserIdInInstitution(List<Guid> userIds, int instituitonId, Guid token)
        {
            List<Guid> patientIds = null;

            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);

                RestRequest RR = new RestRequest("api/Institution/FilterUserIdListByInstitutionId/{institutionId}", Method.POST);
                RR.AddHeader("Token", token.ToString());
                RR.AddUrlSegment("institutionId", instituitonId.ToString());
                // The list itself is the body, serialized as a bare JSON array, unlike
                // GetInstitutionNameByIds, which wraps its list.
                RR.AddJsonBody(userIds);

                IRestResponse Response = RC.Execute(RR);
                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);

                    if ((int)JsonResponse["ResponseCode"] == 0)
                    {
                        patientIds = JsonResponse["Ids"].ToObject<List<Guid>>();
                    }
                }
            }
            catch (Exception e)
            {
                throw; 
            }
            return patientIds; 
        }

        /// <summary>
        /// Get Institution By Id
        /// </summary>
        /// <param name="id">Institution Id</param>
        /// <param name="token">Token</param>
        /// <returns>InstitutionModel</returns>
        public InstitutionModel GetInstitutionById(int id, Guid token)
        {
            InstitutionModel institution = null;

            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                RestRequest RR = new RestRequest("api/Institution/GetById/{institutionId}", Method.GET);

                RR.AddHeader("Token", token.ToString());
                RR.AddUrlSegment("institutionId", id.ToString());

                IRestResponse Response = RC.Execute(RR);

                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);
                    // Body is converted to a single InstitutionModel, not a list. There is no
                    // ResponseCode check, so a 200 reply without Body makes this line throw.
                    institution = JsonResponse["Body"].ToObject<InstitutionModel>();
                }
            }
            catch(Exception ex)
            {
                throw;
            }

            return institution;
        }
        #endregion
    }
}
