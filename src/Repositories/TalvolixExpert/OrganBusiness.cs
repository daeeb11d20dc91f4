/*
 * Reads organ records from the web API by parent, by id or by a list of codes. Each method builds
 * a short-lived HttpClient from the base URL and token given to the constructor. It puts the
 * version and language into the Accept header as media type parameters and blocks on the request.
 * Any non-2xx status throws HttpRequestException before the body is deserialized.
 */
using JalneLia.DTO;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Formatting;

namespace JalneLia.Repositories.TalvolixExpert
{
    public class OrganBusiness : IOrganBusiness
    {
        internal string _Talvolix_WebAPI { get; set; }
        internal string _userToken { get; set; }
        public OrganBusiness(string Talvolix_WebAPI, string userToken)
        {
            _Talvolix_WebAPI = Talvolix_WebAPI;
            _userToken = userToken;
        }

        /// <summary>
        /// id may be null, and string.Format then writes an empty string: null gives
        /// "api/Organ/GetByParent/" with nothing after the slash, while 5 gives
        /// "api/Organ/GetByParent/5".
        /// </summary>
        public List<OrganModel> GetByParent(int? id, int version, string language)
        {
            List<OrganModel> organs;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    //HTTP GET
                    client.DefaultRequestHeaders.Accept.Clear();
                    // Version 2 with language "en" gives
                    // "application/json;version=2;local-language=en".
                    client.DefaultRequestHeaders.Add("Accept", "application/json;version=" + version + ";local-language=" + language);

                    HttpResponseMessage response = client.GetAsync(string.Format("api/Organ/GetByParent/{0}", id)).Result;
                    response.EnsureSuccessStatusCode();
                    organs = response.Content.ReadAsAsync<List<OrganModel>>().Result;
                }
                catch (HttpRequestException)
                {
                    // Rethrows the HttpRequestException from EnsureSuccessStatusCode with its
                    // stack trace intact.
                    throw;
                }
            }
            return organs;
        }

        public OrganModel GetById(int id, string language)
        {
            OrganModel organ = null;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    //HTTP GET
                    client.DefaultRequestHeaders.Accept.Clear();
                    // Only the language is sent here; this call carries no version parameter.
                    client.DefaultRequestHeaders.Add("Accept", "application/json;local-language=" + language);
                    HttpResponseMessage response = client.GetAsync(string.Format("api/Organ/{0}", id)).Result;
                    response.EnsureSuccessStatusCode();
                    // A JSON body of null deserializes to null, so callers can get null back
                    // despite a success status.
                    organ = response.Content.ReadAsAsync<OrganModel>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return organ;
        }

        public List<OrganModel> GetByCodeList(List<string> codes, int version, string language)
        {
            List<OrganModel> organs = null;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Add("Accept", "application/json;version=" + version + ";local-language=" + language);
                    // The codes travel as a JSON array in the body, so the path stays the same
                    // whatever the length of the list.
                    HttpResponseMessage response = client.PostAsJsonAsync(string.Format("api/Organ/GetByCodeList"), codes).Result;
                    response.EnsureSuccessStatusCode();
                    organs = response.Content.ReadAsAsync<List<OrganModel>>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return organs;
        }

    }
}
