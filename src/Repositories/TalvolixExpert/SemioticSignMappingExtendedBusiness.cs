/*
 * Fetches semiotic-sign mappings, their signs, attributes and origins from the web API. The
 * constructor stores the base URL and token. Each method then opens its own HttpClient, adds the
 * token and an Accept header with optional version and local-language parameters, and blocks on a
 * GET or POST. It calls EnsureSuccessStatusCode before deserializing the body into the model type
 * that method returns. GetBySemAndSigId returns the extended mapping model, while
 * GetFromReleasedVersion, GetOrigins and GetAttributesBySemiotics return the plain mapping model,
 * and GetSignsBySemioticId returns sign models. No state changes after construction, so the
 * methods can be called in any order.
 */
using JalneLia.DTO.TalvolixExpert;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Formatting;

namespace JalneLia.Repositories.TalvolixExpert
{
    public class SemioticSignMappingExtendedBusiness : ISemioticSignMappingExtendedBusiness
    {
        /// <summary>
        /// Base URL that each method parses with new Uri before resolving its relative path.
        /// </summary>
        internal string _Talvolix_WebAPI { get; set; }
        /// <summary>
        /// Added as the "Token" header on every request.
        /// </summary>
        internal string _userToken { get; set; }

        public SemioticSignMappingExtendedBusiness(string Talvolix_WebAPI, string userToken)
        {
            _Talvolix_WebAPI = Talvolix_WebAPI;
            _userToken = userToken;
        }

        /// <summary>
        /// version defaults to -1, which means the Accept header gets no version parameter at all.
        /// </summary>
        public SemioticSignMappingExtendedModel GetBySemAndSigId(int semId, int sigId, string language, int version = -1)
        {
            SemioticSignMappingExtendedModel mapping;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    //HTTP GET
                    client.DefaultRequestHeaders.Accept.Clear();
                    // For semId 12, sigId 7, language "en" and version 2, the header is
                    // "application/json;local-language=en;version=2"; with the default -1 it is
                    // "application/json;local-language=en".
                    if (version != -1)
                        client.DefaultRequestHeaders.Add("Accept", "application/json;local-language=" + language + ";version=" + version);
                    else
                        client.DefaultRequestHeaders.Add("Accept", "application/json;local-language=" + language);

                    // string.Format has no placeholders here, so the concatenated text is used as
                    // is: semId 12 and sigId 7 give
                    // "api/SemioticSignMapping/GetBySemAndSigId/12/7".
                    HttpResponseMessage response = client.GetAsync(string.Format("api/SemioticSignMapping/GetBySemAndSigId/" + semId + "/" + sigId)).Result;
                    // A non-2xx status throws HttpRequestException, and the catch rethrows it with
                    // its original stack trace.
                    response.EnsureSuccessStatusCode();
                    mapping = response.Content.ReadAsAsync<SemioticSignMappingExtendedModel>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return mapping;
        }

        /// <summary>
        /// Returns the plain mapping model rather than the extended one, and sends only the
        /// language.
        /// </summary>
        public SemioticSignMappingModel GetFromReleasedVersion(int semId, int sigId, string language)
        {
            SemioticSignMappingModel mapping;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    //HTTP GET
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Add("Accept", "application/json;local-language=" + language);

                    // The path takes sigId first and semId second: semId 12 and sigId 7 give
                    // "api/SemioticSignMapping/GetFromReleasedVersion/7/12".
                    HttpResponseMessage response = client.GetAsync("api/SemioticSignMapping/GetFromReleasedVersion/" + sigId + "/" + semId).Result;
                    response.EnsureSuccessStatusCode();
                    mapping = response.Content.ReadAsAsync<SemioticSignMappingModel>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return mapping;
        }

        public List<SemioticSignMappingExtendedModel> GetGeneralHealthAttributes(int version, string language)
        {
            List<SemioticSignMappingExtendedModel> attributes = null;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    //HTTP GET
                    client.DefaultRequestHeaders.Accept.Clear();
                    // Here version comes before local-language, and the language parameter is
                    // written with spaces around "=".
                    client.DefaultRequestHeaders.Add("Accept", "application/json;version=" + version + ";local-language = " + language);

                    HttpResponseMessage response = client.GetAsync("api/SemioticSignMapping/GeneralHealthAttributes").Result;
                    response.EnsureSuccessStatusCode();
                    // A JSON null body leaves attributes null even after a success status.
                    attributes = response.Content.ReadAsAsync<List<SemioticSignMappingExtendedModel>>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return attributes;
        }

        public List<SemioticSignMappingModel> GetOrigins(int sesId, int version, string language)
        {
            List<SemioticSignMappingModel> origins = null;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    //HTTP GET
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Add("Accept", "application/json;version=" + version + ";local-language = " + language);
                    // sesId 30 requests "api/SemioticSignMapping/30/Origins".
                    HttpResponseMessage response = client.GetAsync("api/SemioticSignMapping/" + sesId + "/Origins").Result;
                    response.EnsureSuccessStatusCode();
                    origins = response.Content.ReadAsAsync<List<SemioticSignMappingModel>>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return origins;
        }

        public List<SignModel> GetSignsBySemioticId(int semId, int version, string language)
        {
            List<SignModel> signs = null;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    //HTTP GET
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Add("Accept", "application/json;version=" + version + ";local-language = " + language);
                    // semId 12 requests "api/SemioticSignMapping/GetSignsBySemioticId/12".
                    HttpResponseMessage response = client.GetAsync("api/SemioticSignMapping/GetSignsBySemioticId/" + semId).Result;
                    response.EnsureSuccessStatusCode();
                    signs = response.Content.ReadAsAsync<List<SignModel>>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return signs;
        }

        public List<SemioticSignMappingModel> GetAttributesBySemiotics(List<int> listId, int version, string language)
        {
            List<SemioticSignMappingModel> attributes = null;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Add("Accept", "application/json;version=" + version + ";local-language = " + language);
                    // The ids are posted as a JSON array body; .Result blocks, and a send failure
                    // surfaces as AggregateException rather than the caught HttpRequestException.
                    HttpResponseMessage response = client.PostAsJsonAsync("api/SemioticSignMapping/GetAttributesBySemiotics", listId).Result;
                    response.EnsureSuccessStatusCode();
                    // The body is deserialized into plain mapping models, not the extended type
                    // that GetBySemAndSigId returns.
                    attributes = response.Content.ReadAsAsync<List<SemioticSignMappingModel>>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return attributes;
        }

    }
}
