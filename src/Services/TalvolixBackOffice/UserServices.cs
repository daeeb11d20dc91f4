/*
 * Wraps the back-office REST API's user endpoints: name lookups, creating and updating users,
 * fetching a user, and issuing, validating and deleting security codes and sign-up tokens. Every
 * method builds a fresh RestClient from the BackOfficeAPI app setting and executes one synchronous
 * request. Only on HTTP 200 does it read a field from the JSON reply with JObject, usually after
 * checking that ResponseCode is 0. Failures that raise no exception fall back to a default: null,
 * -1, or new Guid(), which is Guid.Empty. PutUserDetails, GetUserByUserId and DeleteSecurityToken
 * each have one overload that sends the Token header and one that sends none, and parse exceptions
 * are rethrown unchanged.
 */
using JalneLia.DTO;
using JalneLia.DTO.TalvolixBackOffice;
using JalneLia.Services.Interfaces.TalvolixBackOffice;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;

namespace JalneLia.Services.TalvolixBackOffice
{
    public class UserServices : IUserServices
    {
        #region Public Methods

        /// <summary>
        /// There are no fields to set up, because each call builds everything it needs.
        /// </summary>
        public UserServices(){}

        /// <summary>
        /// Given a list of doctor id, returns a list of doctor names from BackOffice API
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public Dictionary<Guid, string> GetDoctorNames(List<Guid> ids, Guid token)
        {
            // Stays null when the status is not 200 or ResponseCode is non-zero.
            Dictionary<Guid, string> dictionary = null;

            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                RestRequest RR = new RestRequest("api/User/GetNameByIds", Method.POST);

                RR.AddHeader("Token", token.ToString());
                // The Guid list is wrapped in UserModelGuidList and sent as the JSON body of a
                // POST.
                RR.AddJsonBody(new UserModelGuidList<List<Guid>>(ids));
                
                IRestResponse Response = RC.Execute(RR);
                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);

                    if ((int)JsonResponse["ResponseCode"] == 0)
                    {
                        // Reads Body.GuidResults and parses each JSON key into a Guid, so a key
                        // that is not a valid Guid string throws.
                        dictionary = JsonResponse["Body"]["GuidResults"].ToObject<Dictionary<Guid,string>>();
                    }
                }
            }
            catch (Exception ex)
            {
                throw; 
            }
            return dictionary; 
        }

        /// <summary>
        /// Adds a user and returns its Id
        /// </summary>
        /// <param name="usr"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public Guid SetUserDetails(BackOfficeUserModel usr, Guid token)
        {
            // new Guid() is Guid.Empty. It is returned when the status is not 200 or ResponseCode
            // is non-zero, so callers compare the result against Guid.Empty to detect failure.
            Guid generatedUid = new Guid();
            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                RestRequest RR = new RestRequest("api/User/", Method.POST);

                RR.AddHeader("Token", token.ToString());
                RR.AddJsonBody(usr);
                RR.RequestFormat = DataFormat.Json; 

                IRestResponse Response = RC.Execute(RR);

                // Only HTTP 200 counts as success; a 201 or any other 2xx code also falls through
                // to Guid.Empty.
                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);

                    if ((int)JsonResponse["ResponseCode"] == 0)
                    {
                        // The new user's id comes from the top-level Id property and is parsed
                        // from its string form; a value that is not a Guid throws.
                        generatedUid = new Guid(JsonResponse["Id"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                throw; 
            }
            return generatedUid; 
        }
        /// <summary>
        /// Updates user details
        /// </summary>
        /// <param name="userId">userId</param>
        /// <param name="usr">new details</param>
        /// <param name="token">Api key</param>
        /// <returns>negative on error '-1' on success '0'</returns>
        public int PutUserDetails(Guid userId, BackOfficeUserModel usr, Guid token, Guid currentUserId)
        {
            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                // The route carries currentUserId before userId. AddUrlSegment fills placeholders
                // by name, so the order of the two calls below does not matter.
                RestRequest RR = new RestRequest("api/User/{currentUserId}/{userId}", Method.PUT); 

                RR.AddHeader("Token", token.ToString());
                RR.AddUrlSegment("userId", userId.ToString());
                RR.AddUrlSegment("currentUserId", currentUserId.ToString());
                RR.AddJsonBody(usr);
                RR.RequestFormat = DataFormat.Json;

                IRestResponse Response = RC.Execute(RR);
                // Becomes 0 only for a 200 reply with ResponseCode 0 and stays -1 otherwise, so
                // the service's own non-zero code is not passed on.
                int Result = -1;

                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);
                    
                    if((int)JsonResponse["ResponseCode"] == 0)
                    {
                        Result = 0;
                    }
                }
                // Returned from inside the try, so the catch runs only when building, sending or
                // parsing throws.
                return Result; 
            }
            catch(Exception ex)
            {
                throw; 
            }
        }

        /// <summary>
        /// Overload without a token: no Token header is sent, and userId fills both route
        /// placeholders, so the same Guid appears in both positions.
        /// </summary>
        public int PutUserDetails(Guid userId, BackOfficeUserModel usr)
        {
            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                RestRequest RR = new RestRequest("api/User/{currentUserId}/{userId}", Method.PUT);
                RR.AddUrlSegment("userId", userId.ToString());
                RR.AddUrlSegment("currentUserId", userId.ToString());
                RR.AddJsonBody(usr);
                RR.RequestFormat = DataFormat.Json;

                IRestResponse Response = RC.Execute(RR);
                // As in the token overload, any non-zero ResponseCode from the service collapses
                // to -1.
                int Result = -1;

                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);

                    if ((int)JsonResponse["ResponseCode"] == 0)
                    {
                        Result = 0;
                    }
                }
                return Result;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Get User By Id
        /// </summary>
        /// <param name="usrId">User Id to retreive</param>
        /// <param name="token">Token</param>
        /// <returns>UserModel</returns>
        public BackOfficeUserModel GetUserByUserId(Guid usrId, Guid token)
        {
            // null is returned on a non-200 status. There is no ResponseCode check, so a 200 reply
            // with no Body throws at the conversion.
            BackOfficeUserModel usr = null; 
            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                RestRequest RR = new RestRequest("api/User/GetUser/{userId}", Method.GET);
                RR.AddHeader("Token", token.ToString());

                RR.AddUrlSegment("userId", usrId.ToString());
                
                IRestResponse Response = RC.Execute(RR);
                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);
                    usr = JsonResponse["Body"].ToObject<BackOfficeUserModel>(); 
                }

            }
            catch (Exception e)
            {
                throw;
            }
            return usr;
        }

        /// <summary>
        /// Sends the same request as the overload above, but with no Token header.
        /// </summary>
        public BackOfficeUserModel GetUserByUserId(Guid usrId)
        {
            BackOfficeUserModel usr = null;
            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                RestRequest RR = new RestRequest("api/User/GetUser/{userId}", Method.GET);
                RR.AddUrlSegment("userId", usrId.ToString());

                IRestResponse Response = RC.Execute(RR);
                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);
                    usr = JsonResponse["Body"].ToObject<BackOfficeUserModel>();
                }

            }
            catch (Exception e)
            {
                throw;
            }
            return usr;
        }

        /// <summary>
        /// The first parameter, userId, fills the currentUserId placeholder and the second, usrId,
        /// fills userId. Swapping the two arguments still compiles, because both are Guids.
        /// </summary>
        public Guid SetSecurityCode(Guid userId, Guid usrId)
        {
            Guid generatedSId = new Guid();
            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                // PUT with no body and no Token header; the code comes back in the Id property.
                RestRequest RR = new RestRequest("api/User/SetSecurityCode/{currentUserId}/{userId}", Method.PUT);
                RR.AddUrlSegment("currentUserId", userId.ToString());
                RR.AddUrlSegment("userId", usrId.ToString());
               IRestResponse Response = RC.Execute(RR);

                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);

                    if ((int)JsonResponse["ResponseCode"] == 0)
                    {
                        generatedSId = new Guid(JsonResponse["Id"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return generatedSId;
        }

        /// <summary>
        /// Resolves a security code to a user id through a GET. Guid.Empty means no id was
        /// obtained, whether because of a non-200 status or a non-zero ResponseCode.
        /// </summary>
        public Guid ValidateSecurityCode(Guid securityCode)
        {
            Guid userId = new Guid();

            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                RestRequest RR = new RestRequest("api/User/GetUserIdBySecurityCode/{securityCode}", Method.GET);
                // The code is placed in the route as its 36-character hyphenated string.
                RR.AddUrlSegment("securityCode", securityCode.ToString());

                IRestResponse Response = RC.Execute(RR);

                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);

                    if ((int)JsonResponse["ResponseCode"] == 0)
                    {
                        // Id is read as a string and parsed; a missing Id throws on ToString, and
                        // a value that is not a Guid throws on parsing.
                        userId = new Guid(JsonResponse["Id"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }

            return userId;
        }

        

        /// <summary>
        /// Uses the DeleteSecurityCode route and returns 0 for a 200 reply with ResponseCode 0, and
        /// -1 otherwise.
        /// </summary>
        public int DeleteSecurityToken(Guid userId, Guid usrId, Guid token)
        {
            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                // DELETE with the ids only in the route: userId fills currentUserId and usrId
                // fills userId, the same order as SetSecurityCode.
                RestRequest RR = new RestRequest("api/User/DeleteSecurityCode/{currentUserId}/{userId}", Method.DELETE); 
                RR.AddHeader("Token", token.ToString()); 
                RR.AddUrlSegment("currentUserId", userId.ToString());
                RR.AddUrlSegment("userId", usrId.ToString());

                IRestResponse Response = RC.Execute(RR);
                int Result = -1;

                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);

                    if ((int)JsonResponse["ResponseCode"] == 0)
                    {
                        Result = 0;
                    }
                }
                return Result;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Sends the same DELETE as the overload above, with no Token header.
        /// </summary>
        public int DeleteSecurityToken(Guid userId, Guid usrId)
        {
            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                RestRequest RR = new RestRequest("api/User/DeleteSecurityCode/{currentUserId}/{userId}", Method.DELETE);
                
                RR.AddUrlSegment("currentUserId", userId.ToString());
                RR.AddUrlSegment("userId", usrId.ToString());

                IRestResponse Response = RC.Execute(RR);
                int Result = -1;

                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);

                    if ((int)JsonResponse["ResponseCode"] == 0)
                    {
                        Result = 0;
                    }
                }
                return Result;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// GET that asks the service for a sign-up token for one user, with no Token header. The
        /// token is read from the Id property, and Guid.Empty means none was obtained.
        /// </summary>
        public Guid GenerateTokenSignUp(Guid userId)
        {
            Guid signUpToken = new Guid();
            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                RestRequest RR = new RestRequest("api/User/GenerateTokenSignUp/{userId}", Method.GET);
                RR.AddUrlSegment("userId", userId.ToString());

                IRestResponse Response = RC.Execute(RR);

                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);

                    if ((int)JsonResponse["ResponseCode"] == 0)
                    {
                        signUpToken = new Guid(JsonResponse["Id"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return signUpToken;
        }
        
        /// <summary>
        /// The same Guid is sent twice, as the Token header and as the token route placeholder, so
        /// no separate user id is passed.
        /// </summary>
        public List<Guid> GetPatientsForAppointments(Guid Token)
        {
            List<Guid> Results = null;
            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                RestRequest RR = new RestRequest("api/User/GetPatientUsersbyToken/{token}", Method.GET);
                RR.AddHeader("Token", Token.ToString());
                RR.AddUrlSegment("token", Token.ToString());
                
                IRestResponse Response = RC.Execute(RR);
                
                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);
                    if ((int)JsonResponse["ResponseCode"] == 0)
                    {
                        // Returns the top-level Ids list only when ResponseCode is 0, and null
                        // otherwise.
                        Results = JsonResponse["Ids"].ToObject<List<Guid>>();
                    }
                }

            }
            catch (Exception ex)
            {
                // throw; rethrows the exception and keeps the original stack trace.
                throw;
            }
            return Results;
        }

        #endregion
    }
}
