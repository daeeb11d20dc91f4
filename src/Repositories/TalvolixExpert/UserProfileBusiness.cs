/*
 * Reads and writes user profiles on the web API at the address held in _Talvolix_WebAPI, using
 * RestSharp for transport and Newtonsoft.Json for the response body. Each method builds its own
 * RestClient and request and sends the stored token and the caller's culture in the headers. It
 * then executes synchronously and accepts only status 200: the body is deserialized into the
 * return type, and any other status throws an Exception carrying the status description. Calls
 * share nothing but the two strings set in the constructor, so they can be made in any order.
 */
using JalneLia.DTO;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using System;
using RestSharp;
using System.Net;
using Newtonsoft.Json;

namespace JalneLia.Repositories.TalvolixExpert
{
    public class UserProfileBusiness : IUserProfileBusiness
    {
        /// <summary>
        /// The base address and token are read afresh by every call, so assigning either one from
        /// inside the assembly changes all later requests.
        /// </summary>
        internal string _Talvolix_WebAPI { get; set; }
        internal string _userToken { get; set; }

        public UserProfileBusiness(string Talvolix_WebAPI,string userToken)
        {
            _Talvolix_WebAPI = Talvolix_WebAPI;
            _userToken = userToken;
        }
        public UserProfileModel GetById(Guid UserId,string cultureStr)
        {
            // This initial model is never returned: a 200 replaces it with the deserialized body,
            // and any other status throws.
            UserProfileModel userProfile = new UserProfileModel();
            RestClient client = new RestClient(_Talvolix_WebAPI);

            RestRequest request = new RestRequest("api/UserProfile/{UserId}", Method.GET);            
            // Fills the {UserId} placeholder in the route with the Guid's default hyphenated form.
            request.AddUrlSegment("UserId", UserId.ToString());
            request.AddHeader("Token", _userToken);
            request.AddHeader("Accept", "application/json;local-language="+cultureStr);

            IRestResponse response = client.Execute(request);

            // Only exactly 200 passes, so other success codes such as 201 or 204 also end in the
            // thrown Exception.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                userProfile = JsonConvert.DeserializeObject<UserProfileModel>(response.Content);
            }
            else
            {
                throw new Exception(response.StatusDescription);
            }

            return userProfile;       
        }

        public Guid Add(UserProfileModel userProfile,string cultureStr)
        {
            var client = new RestClient(_Talvolix_WebAPI);

            RestRequest request = new RestRequest("api/UserProfile", Method.POST);
            request.AddHeader("Token", _userToken);
            request.AddHeader("Accept", "application/json;local-language=" + cultureStr); ;
            // RequestFormat is set before AddBody because AddBody uses it to serialize userProfile
            // as JSON, with RestSharp's serializer rather than Newtonsoft.
            request.RequestFormat = DataFormat.Json;
            request.AddBody(userProfile);

            Guid userId;
            IRestResponse response = client.Execute(request);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The response body must be a JSON string holding a Guid, which becomes the new
                // profile's id.
                userId = JsonConvert.DeserializeObject<Guid>(response.Content);
            }
            else
            {
                throw new Exception(response.StatusDescription);
            }

            return userId;
        }

        /// <summary>
        /// The initial value of userId is always overwritten on 200 and never returned
        /// otherwise, so the Guid returned is the one the server sends back.
        /// </summary>
        public Guid Update(UserProfileModel userProfile,string cultureStr)
        {
            var client = new RestClient(_Talvolix_WebAPI);

            RestRequest request = new RestRequest("api/UserProfile/{UserId}", Method.PUT);
            
            // The route id comes from the model itself, so userProfile.UserId must already name
            // the profile to update.
            request.AddUrlSegment("UserId", userProfile.UserId.ToString());

            Guid userId = userProfile.UserId;

            request.AddHeader("Token", _userToken);
            request.AddHeader("Accept", "application/json;local-language=" + cultureStr); ;
            request.RequestFormat = DataFormat.Json;
            request.AddBody(userProfile);

            IRestResponse response = client.Execute(request);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                userId = JsonConvert.DeserializeObject<Guid>(response.Content);
            }
            else
            {
                throw new Exception(response.StatusDescription);
            }

            return userId;
        }

        public Guid Delete(Guid UserId,string cultureStr)
        {
            var client = new RestClient(_Talvolix_WebAPI);

            RestRequest request = new RestRequest("api/UserProfile/{UserId}", Method.DELETE);
            request.AddUrlSegment("UserId", UserId.ToString());
            request.AddHeader("Token", _userToken);
            request.AddHeader("Accept", "application/json;local-language=" + cultureStr);
            

            IRestResponse response = client.Execute(request);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The parameter is replaced by whatever Guid the server returns, so the caller
                // gets the server's value back and not the one it passed in.
                UserId = JsonConvert.DeserializeObject<Guid>(response.Content);
            }
            else
            {
                throw new Exception(response.StatusDescription);
            }

            return UserId; 
        }

        public bool Exists(Guid UserId,string cultureStr)
        {
            bool result = false;

            RestClient client = new RestClient(_Talvolix_WebAPI);

            RestRequest request = new RestRequest("api/UserProfile/Exists/{UserId}", Method.GET);
            request.AddUrlSegment("UserId", UserId.ToString());
            request.AddHeader("Token", _userToken);
            request.AddHeader("Accept", "application/json;local-language=" + cultureStr);

            IRestResponse response = client.Execute(request);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The body must be a JSON true or false; the false default only stands until this
                // line, since every other path throws.
                result = JsonConvert.DeserializeObject<bool>(response.Content);
            }
            else
            {
                throw new Exception(response.StatusDescription);
            }

            return result;
        }


    }
}
