using JalneLia.DTO.TalvolixExpert;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using JalneLia.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;

namespace JalneLia.Repositories.TalvolixExpert
{
    /// <summary>
    /// Client for sign value endpoints; version and culture travel as Accept header parameters and
    /// the token in a "Token" header.
    /// </summary>
    public class SignValueBusiness : ISignValueBusiness
    {
        internal string _Talvolix_WebAPI { get; set; }
        internal string _userToken { get; set; }


        public SignValueBusiness(string Talvolix_WebAPI, string userToken)
        {
            _Talvolix_WebAPI = Talvolix_WebAPI;
            _userToken = userToken;
        }

        /// <summary>
        /// Lists the values of one sign for a given version; the id is placed in the path, as in
        /// api/Sign/5/SignValue.
        /// </summary>
        public List<SignValueModel> GetBySignId(int id, int version)
        {
            List<SignValueModel> signValueModels;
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
                    httpWebClient.DefaultRequestHeaders.Add("Accept", "application/json;version=" + version);                    

                    //call the webAPI synchronously
                    HttpResponseMessage responseMessage = httpWebClient.GetAsync("api/Sign/" + id + "/SignValue").Result;

                    // Throw an exception if the response status is not "ok"
                    responseMessage.EnsureSuccessStatusCode();

                    // Read and deserialize the content
                    signValueModels = responseMessage.Content.ReadAsAsync<List<SignValueModel>>().Result;


                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }

            return signValueModels;

        }

        /// <summary>
        /// Fetches a sign value by id, with no version parameter sent.
        /// </summary>
        public SignValueModel GetFromReleasedVersion(int id)
        {
            SignValueModel signValueModel;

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
                    httpWebClient.DefaultRequestHeaders.Add("Accept", "application/json");

                    //call the webAPI synchronously
                    HttpResponseMessage responseMessage = httpWebClient.GetAsync("api/SignValue/GetFromReleasedVersion/" + (id)).Result;

                    // Throw an exception if the response status is not "ok"
                    responseMessage.EnsureSuccessStatusCode();

                    // Read and deserialize the content
                    signValueModel = responseMessage.Content.ReadAsAsync<SignValueModel>().Result;
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }

            return signValueModel;
        }

        /// <summary>
        /// Posts the list of unique ids and returns their labels in the requested culture. Unlike
        /// the other methods, an HTTP failure here yields null instead of throwing, so callers must
        /// check for null.
        /// </summary>
        public Dictionary<string, string> GetLabelFromUniqueId(List<string> uniqueId, int version, string culture)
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
                    httpWebClient.DefaultRequestHeaders.Add("Accept", "application/json;version=" + version + ";local-language=" + culture + "");

                    //call the webAPI synchronously
                    HttpResponseMessage responseMessage = httpWebClient.PostAsJsonAsync("api/SignValue/GetSignValuesByLanguage", uniqueId).Result;

                    // Throw an exception if the response status is not "ok"
                    responseMessage.EnsureSuccessStatusCode();

                    // Read and deserialize the content
                    return responseMessage.Content.ReadAsAsync<Dictionary<string, string>>().Result;

                }
                catch (HttpRequestException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Entries that already hold a label are copied as they are; only empty labels are looked
        /// up remotely. The result holds both sets.
        /// </summary>
        public Dictionary<SignAttr, string> GetLabelFromSingleUniqueId(Dictionary<SignAttr, string> data, int version, string culture)
        {
            Dictionary<SignAttr, string> labels = new Dictionary<SignAttr, string>();
            List<String> keys = new List<string>();
            foreach (var item in data)
            {
                // A null value throws here, since only the empty string is treated as missing.
                if (item.Value.Equals(""))
                {
                    // Keys are sent as "SIG_ID@SVA_ID", for example "12@3"; the reply is split on
                    // '@' to rebuild them.
                    keys.Add(item.Key.SIG_ID + "@" + item.Key.SVA_ID);
                }
                else { labels.Add(item.Key, item.Value);  } 
            }

            using (var httpWebClient = new HttpClient())
            {
                try
                {
                    httpWebClient.BaseAddress = new Uri(_Talvolix_WebAPI);
                    httpWebClient.DefaultRequestHeaders.Add("Token", _userToken);

                    // Setup the accepted content type
                    httpWebClient.DefaultRequestHeaders.Accept.Clear();

                    //Set requesting to json format
                    httpWebClient.DefaultRequestHeaders.Add("Accept", "application/json;version=" + version + ";local-language=" + culture + "");

                    //call the webAPI synchronously
                    HttpResponseMessage responseMessage = httpWebClient.PostAsJsonAsync("api/SignValue/GetSignValuesByUniqueId/", keys).Result;

                    // Throw an exception if the response status is not "ok"
                    responseMessage.EnsureSuccessStatusCode();

                    // Read and deserialize the content
                    var readData =  responseMessage.Content.ReadAsAsync<Dictionary<string, string>>().Result;
                    // A key returned without '@' makes keyParts[1] throw, and a key that is already
                    // present makes Add throw.
                    foreach (var item in readData)
                    {
                        String[] keyParts = item.Key.Split('@');
                        labels.Add(new SignAttr(keyParts[0], keyParts[1]), item.Value);
                    }
                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }
            return labels;
        }
    }
}
