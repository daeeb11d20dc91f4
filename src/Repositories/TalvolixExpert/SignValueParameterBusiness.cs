using JalneLia.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using RestSharp;
using System.Net;
using Newtonsoft.Json;
using JalneLia.DTO;

namespace JalneLia.Repositories.TalvolixExpert
{
    /// <summary>
    /// Client for questionnaire score endpoints built on RestSharp; each method posts answers as a
    /// string map and gets scores back as a string-to-double map.
    /// </summary>
    public class SignValueParameterBusiness : ISignValueParameterBusiness
    {

        internal string _Talvolix_WebAPI { get; set; }
        internal string _userToken { get; set; }

        public SignValueParameterBusiness(string Talvolix_WebAPI,string userToken)
        {
            _Talvolix_WebAPI = Talvolix_WebAPI;
            _userToken = userToken;
        }

        /// <summary>
        /// Any status other than 200 throws a plain Exception holding the status description. A
        /// transport failure leaves the status at zero and so also throws.
        /// </summary>
        public Dictionary<string, double> GetSF12Score(Dictionary<string, string> dictionary,int version)
        {
            Dictionary<string, double> result;
            //look at this example the implementation may be altered to fit our purpose https://restsharp.dev/usage.html
            var client = new RestClient(_Talvolix_WebAPI);//initialise the client with the target WEB API
            RestRequest request = new RestRequest("api/SignvalueParameter/GetSF12Score", Method.POST); // from here develop the query send and parameter request 
            request.AddHeader("Token", _userToken);
            request.AddHeader("Accept", "application/json;version=" + version + "");
            request.RequestFormat = DataFormat.Json;
            // The dictionary is serialized to a JSON string first and then passed to AddBody,
            // which serializes the body again.
            request.AddBody(JsonConvert.SerializeObject(dictionary));
            IRestResponse response = client.Execute(request);
            // Only 200 counts as success; other 2xx codes such as 201 or 204 throw here.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                result = JsonConvert.DeserializeObject<Dictionary<string, double>>(response.Content);
            }
            else
            {
                throw new Exception(response.StatusDescription);
            }
      
            return result;
        }

        /// <summary>
        /// Same request shape as GetSF12Score, against the FAOS pain endpoint.
        /// </summary>
        public Dictionary<string, double> GetFAOSPainScore(Dictionary<string, string> dictionary, int version)
        {
            Dictionary<string, double> result;
            //look at this example the implementation may be altered to fit our purpose https://restsharp.dev/usage.html
            var client = new RestClient(_Talvolix_WebAPI);//initialise the client with the target WEB API
            RestRequest request = new RestRequest("api/SignvalueParameter/GetFAOSPainScore", Method.POST); // from here develop the query send and parameter request 
            request.AddHeader("Token", _userToken);
            request.AddHeader("Accept", "application/json;version=" + version + "");
            request.RequestFormat = DataFormat.Json;
            request.AddBody(JsonConvert.SerializeObject(dictionary));
            IRestResponse response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                result = JsonConvert.DeserializeObject<Dictionary<string,double>>(response.Content);
            }
            else
            {
                throw new Exception(response.StatusDescription);
            }
            return result;
        }

        /// <summary>
        /// Same request shape as GetSF12Score; the endpoint name ends in DailyLifeScore while the
        /// method name does not.
        /// </summary>
        public Dictionary<string, double> GetFAOSDailyScore(Dictionary<string, string> dictionary, int version)
        {
            Dictionary<string, double> result;
            //look at this example the implementation may be altered to fit our purpose https://restsharp.dev/usage.html
            var client = new RestClient(_Talvolix_WebAPI);//initialise the client with the target WEB API
            RestRequest request = new RestRequest("api/SignvalueParameter/GetFAOSDailyLifeScore", Method.POST); // from here develop the query send and parameter request 
            request.AddHeader("Token", _userToken);
            // Setup the accepted content type             
            request.AddHeader("Accept", "application/json;version=" + version + "");
            request.RequestFormat = DataFormat.Json;
            request.AddBody(JsonConvert.SerializeObject(dictionary));
            IRestResponse response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                result = JsonConvert.DeserializeObject<Dictionary<string, double>>(response.Content);
            }
            else
            {
                throw new Exception(response.StatusDescription);
            }
            return result;
        }

        /// <summary>
        /// Same request shape as GetSF12Score, against the FAOS sports endpoint.
        /// </summary>
        public Dictionary<string, double> GetFAOSSportsScore(Dictionary<string, string> dictionary, int version)
        {
            Dictionary<string, double> result;
            //look at this example the implementation may be altered to fit our purpose https://restsharp.dev/usage.html
            var client = new RestClient(_Talvolix_WebAPI);//initialise the client with the target WEB API
            RestRequest request = new RestRequest("api/SignvalueParameter/GetFAOSSportsScore", Method.POST); // from here develop the query send and parameter request 
            request.AddHeader("Token", _userToken);
            // Setup the accepted content type            
            request.AddHeader("Accept", "application/json;version=" + version + "");
            request.RequestFormat = DataFormat.Json;
            request.AddBody(JsonConvert.SerializeObject(dictionary));
            IRestResponse response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                result = JsonConvert.DeserializeObject<Dictionary<string, double>>(response.Content);
            }
            else
            {
                throw new Exception(response.StatusDescription);
            }
            return result;
        }

        /// <summary>
        /// Same request shape as GetSF12Score, against the FAOS quality endpoint.
        /// </summary>
        public Dictionary<string, double> GetFAOSQualityScore(Dictionary<string, string> dictionary, int version)
        {
            Dictionary<string, double> result;
            //look at this example the implementation may be altered to fit our purpose https://restsharp.dev/usage.html
            var client = new RestClient(_Talvolix_WebAPI);//initialise the client with the target WEB API
            RestRequest request = new RestRequest("api/SignvalueParameter/GetFAOSQualityScore", Method.POST); // from here develop the query send and parameter request 
            request.AddHeader("Token", _userToken);
            // Setup the accepted content type      
            request.AddHeader("Accept", "application/json;version=" + version + "");
            request.RequestFormat = DataFormat.Json;
            request.AddBody(JsonConvert.SerializeObject(dictionary));
            IRestResponse response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                result = JsonConvert.DeserializeObject<Dictionary<string, double>>(response.Content);
            }
            else
            {
                throw new Exception(response.StatusDescription);
            }
            return result;
        }

        /// <summary>
        /// Same request shape as GetSF12Score, against the FAOS other endpoint.
        /// </summary>
        public Dictionary<string, double> GetFAOSOtherScore(Dictionary<string, string> dictionary, int version)
        {
            Dictionary<string, double> result;
            //look at this example the implementation may be altered to fit our purpose https://restsharp.dev/usage.html
            var client = new RestClient(_Talvolix_WebAPI);//initialise the client with the target WEB API
            RestRequest request = new RestRequest("api/SignvalueParameter/GetFAOSOtherScore", Method.POST); // from here develop the query send and parameter request 
            request.AddHeader("Token", _userToken);
            // Setup the accepted content type               
            request.AddHeader("Accept", "application/json;version=" + version + "");
            request.RequestFormat = DataFormat.Json;
            request.AddBody(JsonConvert.SerializeObject(dictionary));
            IRestResponse response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                result = JsonConvert.DeserializeObject<Dictionary<string, double>>(response.Content);
            }
            else
            {
                throw new Exception(response.StatusDescription);
            }
            return result;
        }
    }
}
