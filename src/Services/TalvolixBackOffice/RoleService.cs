/*
 * Asks the back-office REST API for a user's role value, sending the token as a header and the
 * user id in the route.
 */
using JalneLia.Services.Interfaces.TalvolixBackOffice;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Configuration;
using System.Net;

namespace JalneLia.Services.TalvolixBackOffice
{
    public class RoleService: IRoleService
    {
        #region Public Methods
        public RoleService(){}

        /// <summary>
        /// Get User Role by its Id
        /// </summary>
        /// <param name="userId">user id</param>
        /// <param name="token">token</param>
        /// <returns>[-1] error</returns>
        public int GetRoleValueByUserId(Guid userId, Guid token)
        {
            // The result stays -1 for a non-200 status or a non-zero ResponseCode.
            int roleValue = -1;

            try
            {
                RestClient RC = new RestClient(ConfigurationManager.AppSettings["BackOfficeAPI"]);
                RestRequest RR = new RestRequest("api/Roles/GetRoleByUserId/{userId}", Method.GET);

                RR.AddHeader("Token", token.ToString());
                RR.AddUrlSegment("userId", userId.ToString());

                // Runs synchronously on a RestClient built fresh for this call.
                IRestResponse Response = RC.Execute(RR);

                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    JObject JsonResponse = JObject.Parse(Response.Content);

                    if ((int)JsonResponse["ResponseCode"] == 0)
                    {
                        // Takes RoleValue from the first element of the Body array only. An empty
                        // array makes the index throw, and any further entries are ignored.
                        roleValue = JsonResponse["Body"][0]["RoleValue"].ToObject<int>();
                    }
                }
            }
            catch(Exception e)
            {
                throw; 
            }
            return roleValue; 
        }
        #endregion
    }
}
