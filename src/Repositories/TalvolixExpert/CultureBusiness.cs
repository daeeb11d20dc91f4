/*
 * Fetches culture and language data from the web API whose base address and token are set once in
 * the constructor and sent with every request. GetAllCultures builds its own HttpClient for each
 * call and fails through EnsureSuccessStatusCode. GetAll and GetByCulture use RestSharp instead,
 * and turn any non-200 answer into a plain Exception whose text comes from the body's "Message"
 * property or from the status description. All three methods block until the response is read and
 * return a fully deserialized result, and no call order between them is needed.
 */
using JalneLia.DTO.TalvolixExpert;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Web;
using System.Net.Http;
using System.Net.Http.Formatting;
using RestSharp;
using System.Net;

namespace JalneLia.Repositories.TalvolixExpert
{
    public class CultureBusiness : ICultureBusiness
    {
        /// <summary>
        /// Base URL of the web API, which every method parses with new Uri or hands to RestClient.
        /// </summary>
        internal string _Talvolix_WebAPI { get; set; }
        /// <summary>
        /// Sent as the "Token" header on every request this class makes.
        /// </summary>
        internal string _userToken { get; set; }

        #region Constructor
        public CultureBusiness(string Talvolix_WebAPI, string userToken)
        {

            _Talvolix_WebAPI = Talvolix_WebAPI;
            _userToken = userToken;
        }
        #endregion



        public List<CultureModel> GetAllCultures()
        {

            List<CultureModel> cultures = new List<CultureModel>();
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    //HTTP GET
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Add("Accept", "application/json");

                    // .Result blocks the calling thread, and a send failure here surfaces as an
                    // AggregateException, which the HttpRequestException catch below does not
                    // match.
                    HttpResponseMessage response = client.GetAsync("api/Language/Culture").Result;
                    // Any non-2xx status throws HttpRequestException, and the catch rethrows it
                    // with its original stack trace.
                    response.EnsureSuccessStatusCode();
                    cultures = response.Content.ReadAsAsync<List<CultureModel>>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return cultures;
        }

        public List<LorviTra.Models.LanguageModel> GetAll()
        {
            var rClient = new RestClient(this._Talvolix_WebAPI);
            var rRequest = new RestRequest("api/Language", Method.GET);
            rRequest.AddHeader("Token", this._userToken);
            IRestResponse rResponse = rClient.Execute(rRequest);
            List<LorviTra.Models.LanguageModel> languages = new List<LorviTra.Models.LanguageModel>();
            // Only 200 counts as success, so a 201 or 204 falls into the error branch and throws.
            if ((rResponse.StatusCode == HttpStatusCode.OK))
            {
                languages = JsonConvert.DeserializeObject<List<LorviTra.Models.LanguageModel>>(rResponse.Content);
            }
            else
            {
                var message = string.Empty;
                if (!string.IsNullOrEmpty(rResponse.Content))
                {
                    // Expects the error body to be a JSON object; if it has no "Message" property,
                    // message ends up null.
                    message = (string)JObject.Parse(rResponse.Content)["Message"];
                }
                else
                {
                    message = rResponse.StatusDescription;
                }
                throw new Exception(message);
            }
            return languages;
        }

        public LorviTra.Models.LanguageModel GetByCulture(string culture)
        {
            var rClient = new RestClient(this._Talvolix_WebAPI);
            var rRequest = new RestRequest("api/Language/ByCulture/{culture}", Method.GET);
            // Fills the {culture} placeholder, so the culture "fr" requests
            // "api/Language/ByCulture/fr".
            rRequest.AddUrlSegment("culture", culture);
            rRequest.AddHeader("Token", this._userToken);
            IRestResponse rResponse = rClient.Execute(rRequest);
            LorviTra.Models.LanguageModel language = new LorviTra.Models.LanguageModel();
            if ((rResponse.StatusCode == HttpStatusCode.OK))
            {
                language = JsonConvert.DeserializeObject<LorviTra.Models.LanguageModel>(rResponse.Content);
            }
            else
            {
                var message = string.Empty;
                if (!string.IsNullOrEmpty(rResponse.Content))
                {
                    message = (string)JObject.Parse(rResponse.Content)["Message"];
                }
                else
                {
                    message = rResponse.StatusDescription;
                }
                throw new Exception(message);
            }
            return language;
        }
    }
}
