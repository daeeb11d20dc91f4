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
    /// Client for the sign endpoints of the expert web API; every request carries the user token in
    /// a "Token" header.
    /// </summary>
    public class SignBusiness : ISignBusiness
    {
        internal string _Talvolix_WebAPI { get; set; }
        internal string _userToken { get; set; }


        /// <summary>
        /// The base address must be an absolute URI, because each call builds a Uri from it and
        /// fails there otherwise; the token is sent as given.
        /// </summary>
        public SignBusiness(string Talvolix_WebAPI,string userToken)
        {
            _Talvolix_WebAPI = Talvolix_WebAPI;
            _userToken = userToken;
        }

        /// <summary>
        /// Fetches one sign by id. A non-success status throws HttpRequestException, and blocking
        /// on .Result wraps other failures in AggregateException.
        /// </summary>
        public SignModel GetById(int id)
        {
            SignModel signModel;
            // create an access to the user's piece of information from the target web API 
            using (var httpWebClient = new HttpClient())
            {
                try
                {
                    // A fresh HttpClient per call means the headers set here never leak between
                    // calls, but no connection is reused.
                    httpWebClient.BaseAddress = new Uri(_Talvolix_WebAPI);
                    httpWebClient.DefaultRequestHeaders.Add("Token", _userToken);

                    // Setup the accepted content type
                    httpWebClient.DefaultRequestHeaders.Accept.Clear();

                    //Set requesting to json format
                    httpWebClient.DefaultRequestHeaders.Add("Accept", "application/json");

                    //call the webAPI synchronously
                    HttpResponseMessage responseMessage = httpWebClient.GetAsync("api/Sign/" + id).Result;

                    // Throw an exception if the response status is not "ok"
                    responseMessage.EnsureSuccessStatusCode();

                    // Read and deserialize the content
                    signModel = responseMessage.Content.ReadAsAsync<SignModel>().Result;


                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }

            return signModel;
        }

        /// <summary>
        /// Returns the general health attributes for a version and language, both passed as
        /// parameters of the Accept header rather than in the URL.
        /// </summary>
        public List<SignModel> GetGeneralHealthAttributes(int version, string language)
        {
            List<SignModel> signModel;
            // create an access to the user's piece of information from the target web API 
            using (var httpWebClient = new HttpClient())
            {
                try
                {
                    // The relative path "api/..." resolves against the base address, so a base
                    // without a trailing slash loses its last segment.
                    httpWebClient.BaseAddress = new Uri(_Talvolix_WebAPI);
                    httpWebClient.DefaultRequestHeaders.Add("Token", _userToken);

                    // Setup the accepted content type
                    httpWebClient.DefaultRequestHeaders.Accept.Clear();

                    //Set requesting to json format
                    httpWebClient.DefaultRequestHeaders.Add("Accept", "application/json;version=" + version + ";local-language = " + language + "");

                    //call the webAPI synchronously
                    HttpResponseMessage responseMessage = httpWebClient.GetAsync("api/Semiotic/GeneralHealthAttributes").Result;

                    // Throw an exception if the response status is not "ok"
                    responseMessage.EnsureSuccessStatusCode();

                    // Read and deserialize the content
                    signModel = responseMessage.Content.ReadAsAsync<List<SignModel>>().Result;


                }
                catch (HttpRequestException)
                {
                    throw;
                }
            }

            return signModel;
        }
    }
}
