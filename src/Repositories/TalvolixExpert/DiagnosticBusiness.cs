/*
 * Sends diagnosis requests to the web API: Diagnose posts a list of sign mappings and
 * GetDiagnosticsFromEntitiesIds posts a list of ids, and both read back a list of
 * DiagnosticEntityModel. The base URL and token come from the constructor. Each call builds and
 * disposes its own HttpClient and passes the expert version, plus the language for Diagnose, as
 * parameters of the Accept header. It then blocks until the response is deserialized.
 */
using JalneLia.DTO.TalvolixExpert;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Formatting;

namespace JalneLia.Repositories.TalvolixExpert
{
    public class DiagnosticBusiness : IDiagnosticBusiness
    {
        internal string _Talvolix_WebAPI { get; set; }
        internal string _userToken { get; set; }
        public DiagnosticBusiness(string Talvolix_WebAPI, string userToken)
        {
            _Talvolix_WebAPI = Talvolix_WebAPI;
            _userToken = userToken;
        }

        public List<DiagnosticEntityModel> Diagnose(List<SemioticSignMappingExtendedModel> values, int expertVersion, string userLanguage)
        {
            List<DiagnosticEntityModel> diagnoses;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    client.DefaultRequestHeaders.Accept.Clear();
                    // With expertVersion 4 and userLanguage "de", the header becomes
                    // "application/json;version=4;local-language=de".
                    client.DefaultRequestHeaders.Add("Accept", "application/json;version=" + expertVersion + ";local-language=" + userLanguage);

                    // The list goes out as the JSON request body, and .Result blocks; a send
                    // failure arrives wrapped in AggregateException rather than as the caught
                    // HttpRequestException.
                    HttpResponseMessage response = client.PostAsJsonAsync("api/Diagnostic/Diagnose", values).Result;
                    // A non-2xx status throws HttpRequestException here, before any body is read,
                    // and the catch rethrows it unchanged.
                    response.EnsureSuccessStatusCode();
                    diagnoses = response.Content.ReadAsAsync<List<DiagnosticEntityModel>>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return diagnoses;
        }

        public List<DiagnosticEntityModel> GetDiagnosticsFromEntitiesIds(List<int> values, int expertVersion)
        {
            List<DiagnosticEntityModel> diagnoses;
            using (var client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(_Talvolix_WebAPI);
                    client.DefaultRequestHeaders.Add("Token", _userToken);
                    client.DefaultRequestHeaders.Accept.Clear();
                    // Only the version parameter is sent on this call; no language is attached.
                    client.DefaultRequestHeaders.Add("Accept", "application/json;version=" + expertVersion);

                    // The ids are posted as a JSON array of integers.
                    HttpResponseMessage response = client.PostAsJsonAsync("api/Diagnostic/GetDiagnosticsFromEntitiesIds", values).Result;
                    response.EnsureSuccessStatusCode();
                    diagnoses = response.Content.ReadAsAsync<List<DiagnosticEntityModel>>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return diagnoses;
        }
    }
}
