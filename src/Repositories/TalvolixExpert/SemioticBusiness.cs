/*
 * Looks up semiotic records, their picture lists and their release ids through the web API. The
 * base URL and token come from the constructor. Each method creates and disposes its own
 * HttpClient, sends the token and an Accept header, blocks on the call and deserializes the body.
 * Lists of ids are sent as JSON request bodies by POST, and GetByParentId puts its single id in
 * the path instead.
 */
using JalneLia.DTO.TalvolixExpert;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Formatting;

namespace JalneLia.Repositories.TalvolixExpert
{
    public class SemioticBusiness : ISemioticBusiness
    {
        internal string _Talvolix_WebAPI { get; set; }
        internal string _userToken { get; set; }
        public SemioticBusiness(string Talvolix_WebAPI, string userToken)
        {
            _Talvolix_WebAPI = Talvolix_WebAPI;
            _userToken = userToken;
        }

        public List<SemioticModel> GetByListId(List<int> Ids, string language)
        {
            List<SemioticModel> semiotics;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    client.DefaultRequestHeaders.Accept.Clear();
                    // The parameter is written "local-language = " with spaces around the equals
                    // sign, unlike the organ and score headers, which use "local-language=".
                    client.DefaultRequestHeaders.Add("Accept", "application/json;local-language = " + language);

                    // The ids go as a JSON array in the body; an empty list posts "[]".
                    HttpResponseMessage response = client.PostAsJsonAsync("api/Semiotic/GetByListId", Ids).Result;
                    response.EnsureSuccessStatusCode();
                    semiotics = response.Content.ReadAsAsync<List<SemioticModel>>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return semiotics;
        }

        public List<SemioticModel> GetByParentId(int? id, int version, string language)
        {
            List<SemioticModel> semiotics;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    //HTTP GET
                    client.DefaultRequestHeaders.Accept.Clear();
                    // Only the language goes into the header here; the version argument is not
                    // placed in the request.
                    client.DefaultRequestHeaders.Add("Accept", "application/json;local-language = " + language);

                    // A null id formats as an empty string, giving "api/Semiotic/GetByParentId/",
                    // while 9 gives "api/Semiotic/GetByParentId/9".
                    HttpResponseMessage response = client.GetAsync(string.Format("api/Semiotic/GetByParentId/{0}", id)).Result;
                    response.EnsureSuccessStatusCode();
                    semiotics = response.Content.ReadAsAsync<List<SemioticModel>>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return semiotics;
        }

        /// <summary>
        /// Posts the old ids and returns whatever list of ints the server sends back.
        /// </summary>
        public List<int> GetReleaseIds(List<int> oldVersionIds, string language)
        {
            List<int> releaseIds;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Add("Accept", "application/json;local-language = " + language);

                    // string.Format with no placeholders returns the text unchanged, so the path
                    // is simply "api/Semiotic/GetPicturesByIdList" style fixed text.
                    HttpResponseMessage response = client.PostAsJsonAsync(string.Format("api/Semiotic/GetReleaseIds"), oldVersionIds).Result;
                    response.EnsureSuccessStatusCode();
                    releaseIds = response.Content.ReadAsAsync<List<int>>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return releaseIds;
        }

        public IDictionary<int, List<PictureModel>> GetPicturesByIdList(List<int> semIds)
        {
            // This empty dictionary is replaced on success, and a failed status throws instead of
            // returning it; a JSON null body leaves the result null.
            IDictionary<int, List<PictureModel>> pictures = new Dictionary<int, List<PictureModel>>();
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Add("Accept", "application/json");

                    HttpResponseMessage response = client.PostAsJsonAsync(string.Format("api/Semiotic/GetPicturesByIdList"), semIds).Result;
                    response.EnsureSuccessStatusCode();
                    // JSON object property names are strings, and the formatter converts them to
                    // int keys, so {"3":[...]} yields the key 3.
                    pictures = response.Content.ReadAsAsync<IDictionary<int, List<PictureModel>>>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return pictures;
        }
    }
}
