/*
 * Calls the Intuitim HTTP API, whose base address comes from the IntuitimAPI app setting, and
 * stores organ proximity results for a case. CreateCase and CreateFootModel post an encrypted {id,
 * token} JSON string in the query and return that encrypted string, or "" after logging any error.
 * GetOrgansWithProximity fetches case results with the same kind of token. UpdateCaseOrgans uses
 * it to merge hits per organ code, replace the case's organ mappings through UnitOfWork and record
 * whether jobs are still running. GetDataStringFromIntuitim fetches raw JSON for an already
 * computed token.
 */
using JalneLia.DTO;
using JalneLia.DTO.Intuitim;
using JalneLia.UnitOfWork;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace JalneLia.Utils
{
    public class IntuitimUtils
    {
        /// <summary>
        /// A fresh random GUID in its 36-character hyphenated text form.
        /// </summary>
        public static string GenerateToken()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Calls the CreateCase method from Intuitim API
        /// </summary>
        /// <param name="idCase"></param>
        /// <param name="intuitimToken"></param>
        /// <returns></returns>
        public static string CreateCase(int idCase, string intuitimToken)
        {
            string encrypted = "";
            using (HttpClient httpClient = new HttpClient())
            {
                try
                {
                    // The setting is read on each call. A missing setting makes the Uri
                    // constructor throw, which the catch below turns into "".
                    httpClient.BaseAddress = new Uri(ConfigurationManager.AppSettings["IntuitimAPI"]);
                    //Encrypt and encode JSON object
                    encrypted = CryptoUtils.EncryptAndEncode("{\"id\": " + idCase + ", \"token\": \"" + intuitimToken + "\"}");
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // The request has no body, so all data travels in the query string. Result
                    // blocks until the post completes, and EnsureSuccessStatusCode throws on a
                    // non-2xx status, which sends control to the catch.
                    httpClient.PostAsync("api/case?token=" + encrypted, null).Result.EnsureSuccessStatusCode();
                    return encrypted;
                }
                catch (Exception e)
                {
                    // An instance is created only so that getLogger can resolve a logger from its
                    // type.
                    object logSource = new IntuitimUtils();
                    AppGlobals.Instance.getLogger(logSource).ErrorFormat("{0} {1} : {2}, {3}", logSource.GetType(), "IntuitimUtils.CreateCase", e.Message, e.StackTrace);
                    return "";
                }
            }
        }

        /// <summary>
        /// Get the Organ list with proximity code from Intuitim API
        /// </summary>
        /// <param name="idCase"></param>
        /// <param name="intuitimToken"></param>
        /// <returns></returns>
        public static IntuitimAPIObject GetOrgansWithProximity(int idCase, string intuitimToken)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                try
                {
                    // Here only HttpRequestException is caught, and it is rethrown after logging,
                    // so callers such as UpdateCaseOrgans see the failure.
                    httpClient.BaseAddress = new Uri(ConfigurationManager.AppSettings["IntuitimAPI"]);
                    //Encrypt and encode JSON object
                    string encrypted = CryptoUtils.EncryptAndEncode("{\"id\": " + idCase + ", \"token\": \"" + intuitimToken + "\"}");

                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage response = httpClient.GetAsync("api/case?token=" + encrypted + "&timestamp=12345").Result;
                    response.EnsureSuccessStatusCode();
                    // ReadAsAsync deserializes the JSON body into IntuitimAPIObject, blocking
                    // through Result.
                    return response.Content.ReadAsAsync<IntuitimAPIObject>().Result;
                }
                catch (HttpRequestException e)
                {
                    object logSource = new IntuitimUtils();
                    AppGlobals.Instance.getLogger(logSource).ErrorFormat("{0} {1} : {2}, {3}", logSource.GetType(), "IntuitimUtils.CreateCase", e.Message, e.StackTrace);
                    throw;
                }
            }
        }

        /// <summary>
        /// Create calculated Organ values from Intuitim and saves them in CaseOrganMapping
        /// </summary>
        /// <param name="kase"></param>
        /// <param name="caoOrganMapping"></param>
        /// <returns></returns>
        public static List<CaseOrganMappingModel> UpdateCaseOrgans(CaseModel kase, CaseOrganMappingModel caoOrganMapping)
        {
            // One UnitOfWork is shared by the delete, the adds and the commit below.
            UnitOfWork.UnitOfWork unitOfWork = new UnitOfWork.UnitOfWork();
            IDictionary<string, CaseOrganMappingModel> dictProximity = new Dictionary<string, CaseOrganMappingModel>();
            IntuitimAPIObject intuitimResult = IntuitimUtils.GetOrgansWithProximity(kase.Id, kase.IntuitimToken);

            // Becomes true if any job reports "running". Jobs in any other state than "done" or
            // "running" are ignored.
            bool keepChecking = false;
            foreach (BusinessObject business in intuitimResult.business)
            {
                if (business.computed == "done")
                {
                    // A intuitim job may find 1 organ hit mutliple times
                    foreach (ProximityObject proximity in business.result.Proximity)
                    {
                        string organCode = proximity.code;

                        // Hits are merged by organ code. Code X at distances 5 and then 3 ends as
                        // one entry with distance 3.
                        if (!dictProximity.ContainsKey(organCode))
                        {
                            dictProximity.Add(organCode, new CaseOrganMappingModel()
                            {
                                CaseId = kase.Id,
                                Code = proximity.code, // or organCode
                                Distance = proximity.distance
                            });
                        }
                        else
                        {
                            CaseOrganMappingModel caseMap = dictProximity[organCode];
                            // Same organ many times. Take the min distance score and drop other entries
                            if (caseMap.Distance > proximity.distance)
                            {
                                caseMap.Distance = proximity.distance;
                            }
                        }
                    }
                }
                else if (business.computed == "running")
                {
                    keepChecking = true;
                }
            }

            // Copies the merged entries into new models with OrganId 0, and that OrganId is what
            // is stored.
            List<CaseOrganMappingModel> lstCaseOrgan = dictProximity.Values.Select(e => new CaseOrganMappingModel()
            {
                CaseId = kase.Id,
                Code = e.Code,
                Distance = e.Distance,
                OrganId = 0
            }).ToList();

            // Delete old CaseOrgans mapping, also when the finished jobs found no organ
            if (lstCaseOrgan.Count > 0 || !keepChecking)
            {
                // When jobs are still running and no hit has been found yet, the delete is skipped
                // and the existing mappings stay.
                int caseId = kase.Id;
                unitOfWork.CaseOrganMappingRepository.DeleteWhere(e => e.CAS_Id == caseId);
            }

            List<CAO_CaseOrgan> dbCaseOrgans = new List<CAO_CaseOrgan>();
            foreach (CaseOrganMappingModel caseOrganHit in lstCaseOrgan)
            {
                // Each merged hit becomes one CAO_CaseOrgan row for the case.
                CAO_CaseOrgan dbCaseOrgan = unitOfWork.CaseOrganMappingRepository.Add(new CAO_CaseOrgan()
                {
                    CAS_Id = caseOrganHit.CaseId,
                    ORG_Id = caseOrganHit.OrganId,
                    CAO_Code = caseOrganHit.Code,
                    CAO_Distance = caseOrganHit.Distance
                });
                // Replace caseOrgan with DB updated version to keep an Id reference
                dbCaseOrgans.Add(dbCaseOrgan);
            }

            // The delete and the adds are persisted by this one Commit. The status update after it
            // saves separately through SaveChanges.
            unitOfWork.Commit();

            // Update Case Intuitim Job mapping status
            string returnStatus = (keepChecking) ? "running" : "done";
            unitOfWork.CaseRepository.UpdateIntuitimComputed(kase.Id, returnStatus).SaveChanges();

            // The returned models are the pre-insert copies, without database ids.
            return lstCaseOrgan;
        }

        /// <summary>
        /// Same request as CreateCase, but id is a string placed unquoted into the JSON text.
        /// </summary>
        public static string CreateFootModel(string id, string intuitimToken)
        {
            string encrypted = "";
            using (HttpClient httpClient = new HttpClient())
            {
                try
                {
                    httpClient.BaseAddress = new Uri(ConfigurationManager.AppSettings["IntuitimAPI"]);
                    //Encrypt and encode JSON object
                    encrypted = CryptoUtils.EncryptAndEncode("{\"id\": " + id + ", \"token\": \"" + intuitimToken + "\"}");
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    httpClient.PostAsync("api/case?token=" + encrypted, null).Result.EnsureSuccessStatusCode();
                    return encrypted;
                }
                catch (Exception e)
                {
                    object logSource = new IntuitimUtils();
                    AppGlobals.Instance.getLogger(logSource).ErrorFormat("{0} {1} : {2}, {3}", logSource.GetType(), "IntuitimUtils.CreateCase", e.Message, e.StackTrace);
                    return "";
                }
            }
        }

        public static string GenerateUniqueIdToken()
        {
            // Ticks count 100 ns, so Ticks / 10 is microseconds. Modulo 1e9 keeps the last nine
            // digits, and d9 zero-pads them. For example, 6000000000123450 ticks gives
            // 600000000012345, which gives 12345, which gives "000012345". The value therefore
            // repeats about every 1000 seconds.
            return String.Format("{0:d9}", (DateTime.Now.Ticks / 10) % 1000000000);
        }

        /// <summary>
        /// Retrieves raw result from Intuitim API
        /// </summary>
        /// <param name="computedToken"></param>
        /// <returns></returns>
        public static string GetDataStringFromIntuitim(string computedToken)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                try
                {
                    // Unlike the other calls, computedToken is used as given, without encryption.
                    httpClient.BaseAddress = new Uri(ConfigurationManager.AppSettings["IntuitimAPI"]);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // Process response.
                    HttpResponseMessage response = httpClient.GetAsync("api/case?token=" + computedToken).Result;
                    response.EnsureSuccessStatusCode();

                    // The body is read as dynamic and serialized back to a JSON string. Any
                    // failure returns "".
                    return JsonConvert.SerializeObject(response.Content.ReadAsAsync<dynamic>().Result);
                }
                catch (Exception e)
                {
                    object logSource = new IntuitimUtils();
                    AppGlobals.Instance.getLogger(logSource).ErrorFormat("{0} {1} : {2}, {3}", logSource.GetType(), "IntuitimUtils.Get", e.Message, e.StackTrace);
                    return "";
                }
            }
        }
    }
}
