/*
 * Fetches release version data from a Web API over HTTP, sending the user token in a Token header
 * and asking for JSON. Each call builds its own HttpClient from the base URL and token given at
 * construction. It then blocks on the async calls with .Result, so the calling thread waits for
 * the response.
 */
using JalneLia.DTO.TalvolixExpert;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace JalneLia.Repositories.TalvolixExpert
{
    public class VersionBusiness : IVersionBusiness
    {
        internal string _Talvolix_WebAPI { get; set; }
        internal string _userToken { get; set; }

        public VersionBusiness(string Talvolix_WebAPI, string userToken)
        {
            this._Talvolix_WebAPI = Talvolix_WebAPI;
            this._userToken = userToken;
        }

        /// <summary>
        /// Reads the VersionModel from api/Version/CurrentRelease and returns only its Id.
        /// </summary>
        public int GetCurrentVersionId()
        {
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage response = client.GetAsync("api/Version/CurrentRelease").Result;
                    response.EnsureSuccessStatusCode(); // throw if not 200-299

                    // ReadAsAsync deserializes the JSON body into VersionModel through the
                    // System.Net.Http.Formatting extensions.
                    return response.Content.ReadAsAsync<VersionModel>().Result.Id;
                }
                catch (HttpRequestException)
                {
                    // Rethrows with the original stack trace. A non-success status arrives here as
                    // HttpRequestException, but a failure inside GetAsync surfaces through .Result
                    // as AggregateException and skips this catch.
                    throw;
                }
            }
        }

        public VersionModel GetVersion(int id)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // The path is relative to BaseAddress; for example, id 5 requests
                    // api/Version/5. If the base URL has no trailing slash, its last path segment
                    // is replaced.
                    HttpResponseMessage response = client.GetAsync($"api/Version/{id}").Result;
                    response.EnsureSuccessStatusCode(); // throw if not 200-299

                    return response.Content.ReadAsAsync<VersionModel>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }           
        }
    }
}
