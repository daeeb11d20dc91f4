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
    /// Client for theme endpoints: theme lists, single themes and their pictures.
    /// </summary>
    public class ThemeExpertBusiness : IThemeExpertBusiness
    {
        internal string _Talvolix_WebAPI { get; set; }
        internal string _userToken { get; set; }

        public ThemeExpertBusiness(string Talvolix_WebAPI, string userToken)
        {
            _Talvolix_WebAPI = Talvolix_WebAPI;
            _userToken = userToken;
        }

        /// <summary>
        /// Language and version are both sent in the Accept header; the path carries neither.
        /// </summary>
        public List<ThemeExpertModel> GetAllThemeExpert(string language, string version)
        {
            List<ThemeExpertModel> themeExpertsModels;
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
                    HttpResponseMessage responseMessage = httpWebClient.GetAsync($"api/Theme/").Result;

                    // Throw an exception if the response status is not "ok"
                    responseMessage.EnsureSuccessStatusCode();

                    // Read and deserialize the content
                    themeExpertsModels = responseMessage.Content.ReadAsAsync<List<ThemeExpertModel>>().Result;


                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }

            return themeExpertsModels;
        }

        /// <summary>
        /// Returns null only if the body deserializes to null; an error status throws before that.
        /// </summary>
        public ThemeExpertModel GetThemeExpertById(string language, int themeId, string version)
        {
            ThemeExpertModel themeExpertModel = null;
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
                    HttpResponseMessage responseMessage = httpWebClient.GetAsync($"api/Theme/{themeId}").Result;

                    // Throw an exception if the response status is not "ok"
                    responseMessage.EnsureSuccessStatusCode();

                    // Read and deserialize the content
                    themeExpertModel = responseMessage.Content.ReadAsAsync<ThemeExpertModel>().Result;


                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }

            return themeExpertModel;
        }

        /// <summary>
        /// Posts the theme ids and gets back pictures grouped by theme id. The empty dictionary
        /// made at the start is replaced by the response.
        /// </summary>
        public IDictionary<int, List<PictureModel>> GetPicturesByIdList(List<int> themeIds)
        {
            IDictionary<int, List<PictureModel>> picturesDto = new Dictionary<int, List<PictureModel>>();

            using (var httpWebClient = new HttpClient())
            {
                try
                {
                    httpWebClient.BaseAddress = new Uri(_Talvolix_WebAPI);
                    httpWebClient.DefaultRequestHeaders.Add("Token", _userToken);

                    // Setup the accepted content type
                    httpWebClient.DefaultRequestHeaders.Accept.Clear();

                    //Set requesting to json format
                    httpWebClient.DefaultRequestHeaders.Add("Accept", "application/json");

                    //call the webAPI synchronously
                    HttpResponseMessage responseMessage = httpWebClient.PostAsJsonAsync($"api/Theme/GetPicturesByIdList", themeIds).Result;

                    // Throw an exception if the response status is not "ok"
                    responseMessage.EnsureSuccessStatusCode();

                    // Read and deserialize the content
                    picturesDto = responseMessage.Content.ReadAsAsync<IDictionary<int, List<PictureModel>>>().Result;


                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }

            return picturesDto;
        }

        /// <summary>
        /// Same list as GetAllThemeExpert(language, version), with only the version in the Accept
        /// header.
        /// </summary>
        public List<ThemeExpertModel> GetAllThemeExpert(string version)
        {
            using (var httpWebClient = new HttpClient())
            {
                try
                {
                    httpWebClient.BaseAddress = new Uri(_Talvolix_WebAPI);
                    httpWebClient.DefaultRequestHeaders.Add("Token", _userToken);

                    // Setup the accepted content type
                    httpWebClient.DefaultRequestHeaders.Accept.Clear();

                    //Set requesting to json format
                    httpWebClient.DefaultRequestHeaders.Add("Accept", "application/json;version=" + version);

                    //call the webAPI synchronously
                    HttpResponseMessage responseMessage = httpWebClient.GetAsync($"api/Theme/").Result;

                    // Throw an exception if the response status is not "ok"
                    responseMessage.EnsureSuccessStatusCode();

                    // Read and deserialize the content
                    return responseMessage.Content.ReadAsAsync<List<ThemeExpertModel>>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Only the first picture of the list is kept; an empty list gives null.
        /// </summary>
        public PictureModel GetPicturesByThemeId(int themeId)
        {
            using (var httpWebClient = new HttpClient())
            {
                try
                {
                    httpWebClient.BaseAddress = new Uri(_Talvolix_WebAPI);
                    httpWebClient.DefaultRequestHeaders.Add("Token", _userToken);

                    // Setup the accepted content type
                    httpWebClient.DefaultRequestHeaders.Accept.Clear();

                    //Set requesting to json format
                    httpWebClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    //call the webAPI synchronously
                    HttpResponseMessage responseMessage = httpWebClient.GetAsync($"api/Theme/GetPictures/{themeId}").Result;

                    // Throw an exception if the response status is not "ok"
                    responseMessage.EnsureSuccessStatusCode();

                    // Read and deserialize the content                    
                    return responseMessage.Content.ReadAsAsync<List<PictureModel>>().Result.FirstOrDefault();
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
        }
    }
}
