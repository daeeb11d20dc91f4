/*
 * Fetches the list of languages from the expert API through CultureBusiness, using the address
 * from the ExpertAPI app setting and the caller's token as a string. Returns Success or lets the
 * exception propagate.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using JalneLia.Enumerations;
using JalneLia.Repositories.TalvolixExpert;
using LorviTra.Models;

namespace JalneLia.Services
{
    public class LanguageServices
    {
        private string _talvolixExpertAPI = "";

        private string Talvolix_ExpertAPI
        {
            get
            {
                // An empty setting is read again on every access. A missing one leaves the field
                // null, which is then returned each time without reading the setting again.
                if (_talvolixExpertAPI == "")
                {
                    _talvolixExpertAPI = ConfigurationManager.AppSettings["ExpertAPI"];
                }
                return _talvolixExpertAPI;
            }
        }

        public EnumerationUtils.ResponseCode GetLanguages(Guid token, out List<LanguageModel> languageList)
        {
            try
            {
                var cultureBusiness = new CultureBusiness(Talvolix_ExpertAPI, token.ToString());
                languageList = cultureBusiness.GetAll();
                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
