/*
 * Posts an anamnesis report model as JSON to a web API and returns the response body as a string.
 * The constructor stores the base URI and token, and each GenerateReport call builds its own
 * HttpClient, sends the model to Report/Index and blocks until the result arrives.
 */
using JalneLia.DTO;
using System;
using System.Net.Http;

namespace JalneLia.Repositories.Report
{
    public class AnamnesisReportBusiness
    {
        internal string _ReportURL { get; set; }
        internal string _userToken { get; set; }

        /// <summary>
        /// Talvolix_WebAPI must be an absolute URI, because it becomes the client's base address.
        /// </summary>
        public AnamnesisReportBusiness(string Talvolix_WebAPI, string userToken)
        {
            _ReportURL = Talvolix_WebAPI;
            _userToken = userToken;
        }

        public string GenerateReport(AnamesisReportModel data)
        {
            string path = "0";
            using (HttpClient httpClient = new HttpClient())
            {
                try
                {
                    httpClient.BaseAddress = new Uri(_ReportURL);
                    // Sends the stored token in a custom Token header on this request.
                    httpClient.DefaultRequestHeaders.Add("Token", _userToken);
                    httpClient.DefaultRequestHeaders.Accept.Clear();

                    HttpResponseMessage response = httpClient.PostAsJsonAsync("Report/Index", data).Result;
                    // A non-success status throws HttpRequestException, which the catch passes on
                    // unchanged.
                    response.EnsureSuccessStatusCode();
                    path = response.Content.ReadAsStringAsync().Result;

                }
                catch (HttpRequestException)
                {
                    throw;
                }

            }

            return path;

        }
    }
}
