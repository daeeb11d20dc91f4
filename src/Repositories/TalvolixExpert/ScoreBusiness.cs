/*
 * Retrieves score definitions from the web API and asks it to evaluate a score against supplied
 * values. The constructor stores the base URL and token. Every method then follows the same
 * pattern: a new HttpClient on that base, a "Token" header, and an Accept header that may carry
 * version and local-language parameters. After a blocking request it calls EnsureSuccessStatusCode
 * and deserializes the body. GetById, GetScoreAttributes and GetOrigins read score models, while
 * Eval posts a map of names to values and reads back a single number.
 */
using JalneLia.DTO.TalvolixExpert;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using System;
using System.Collections.Generic;
using System.Net.Http.Formatting;
using System.Net.Http;

namespace JalneLia.Repositories.TalvolixExpert
{
    public class ScoreBusiness : IScoreBusiness
    {
        internal string _Talvolix_WebAPI { get; set; }
        internal string _userToken { get; set; }
        public ScoreBusiness(string Talvolix_WebAPI, string userToken)
        {
            _Talvolix_WebAPI = Talvolix_WebAPI;
            _userToken = userToken;
        }

        /// <summary>
        /// Sends only the language with the request, so no version is chosen by this call.
        /// </summary>
        public ScoreModel GetById(int Id, string language)
        {
            ScoreModel score;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    //HTTP GET
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Add("Accept", "application/json;local-language=" + language);

                    // Id is appended by string concatenation, so Id 12 requests "api/Score/12".
                    HttpResponseMessage response = client.GetAsync("api/Score/" + Id).Result;
                    // A non-2xx status throws HttpRequestException, which the catch rethrows;
                    // score is only assigned after this check passes.
                    response.EnsureSuccessStatusCode();
                    score = response.Content.ReadAsAsync<ScoreModel>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return score;
        }

        public List<ScoreModel> GetScoreAttributes(int version, string language)
        {
            List<ScoreModel> scores = null;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    //HTTP GET
                    client.DefaultRequestHeaders.Accept.Clear();
                    // With version 3 and language "en", the header becomes
                    // "application/json;version=3;local-language=en".
                    client.DefaultRequestHeaders.Add("Accept", "application/json;version=" + version + ";local-language=" + language);

                    HttpResponseMessage response = client.GetAsync("api/Score/GeneralHealthScores").Result;
                    response.EnsureSuccessStatusCode();
                    scores = response.Content.ReadAsAsync<List<ScoreModel>>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return scores;
        }

        public List<ScoreModel> GetOrigins(int scoreId, int version, string language)
        {
            List<ScoreModel> origins = null;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    //HTTP GET
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Add("Accept", "application/json;version=" + version + ";local-language=" + language);
                    // scoreId 7 requests "api/Score/7/Origins".
                    HttpResponseMessage response = client.GetAsync("api/Score/" + scoreId + "/Origins").Result;
                    response.EnsureSuccessStatusCode();
                    origins = response.Content.ReadAsAsync<List<ScoreModel>>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return origins;
        }

        /// <summary>
        /// Returns the number the server computes for score Id from the posted values; nothing is
        /// computed locally.
        /// </summary>
        public double Eval(int Id, IDictionary<string, double> values)
        {
            double score;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Add("Accept", "application/json");

                    // The dictionary is serialized as a JSON object, so { "weight": 70.0 } posted
                    // for Id 5 goes to "api/Score/5/Eval".
                    HttpResponseMessage response = client.PostAsJsonAsync(string.Format("api/Score/{0}/Eval", (Id)), values).Result;
                    response.EnsureSuccessStatusCode();
                    // The response body is read as a single JSON number.
                    score = response.Content.ReadAsAsync<double>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return score;
        }
    }
}
