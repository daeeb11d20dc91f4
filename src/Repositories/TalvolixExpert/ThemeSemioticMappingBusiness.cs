using JalneLia.DTO.TalvolixExpert;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;

namespace JalneLia.Repositories.TalvolixExpert
{
    /// <summary>
    /// Client for theme-to-semiotic mapping lookups.
    /// </summary>
    public class ThemeSemioticMappingBusiness : IThemeSemioticMappingBusiness
    {
        internal string _Talvolix_WebAPI { get; set; }
        internal string _userToken { get; set; }

        public ThemeSemioticMappingBusiness(string Talvolix_WebAPI, string userToken)
        {
            _Talvolix_WebAPI = Talvolix_WebAPI;
            _userToken = userToken;
        }
        /// <summary>
        /// Returns the mappings of one expert theme, with language and version passed in the Accept
        /// header. A non-success status throws HttpRequestException.
        /// </summary>
        public List<ThemeSemioticMappingModel> GetSemioticMappingByThemeExpertId(int themeExpertId, string language, string version)
        {

            List<ThemeSemioticMappingModel> themeSemioticMapping;
            // create an access to the user's piece of information from the target web API 
            using (var httpWebClient = new HttpClient())
            {
                try
                {
                    httpWebClient.BaseAddress = new Uri(_Talvolix_WebAPI);
                    httpWebClient.DefaultRequestHeaders.Add("Token", _userToken);

                    // Setup the accepted content type
                    httpWebClient.DefaultRequestHeaders.Accept.Clear();

                    //Set requesting to json format
                    httpWebClient.DefaultRequestHeaders.Add("Accept", "application/json;local-language = " + language + ";version=" + version);

                    //call the webAPI synchronously
                    HttpResponseMessage responseMessage = httpWebClient.GetAsync($"api/ThemeSemioticMapping/GetByThemeId/{themeExpertId}").Result;

                    // Throw an exception if the response status is not "ok"
                    responseMessage.EnsureSuccessStatusCode();

                    // Read and deserialize the content
                    themeSemioticMapping = responseMessage.Content.ReadAsAsync<List<ThemeSemioticMappingModel>>().Result;


                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }

            return themeSemioticMapping;
        }

    }
}
