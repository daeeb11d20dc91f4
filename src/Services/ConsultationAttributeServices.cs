/*
 * Reads, adds and deletes consultation attribute rows, filling them in with sign and semiotic data
 * fetched from the Talvolix expert service. Every service client is built from the endpoint read
 * lazily from configuration plus the caller's token. Lookups are localised by the culture
 * GetUserLanguage resolves from the user's stored profile or the service's default. Reads keep
 * only the rows the expert service can still describe; creation first remaps a row's ids to the
 * released expert version when the caller's version is outdated, and saves nothing if no
 * counterpart exists. Database access goes through the instance's own unit of work.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using JalneLia.DTO;
using JalneLia.DTO.TalvolixExpert;
using JalneLia.Enumerations;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using JalneLia.UnitOfWork;
using Newtonsoft.Json;

namespace JalneLia.Services
{
    public class ConsultationAttributeServices
    {
        /// <summary>
        /// Reads the ExpertAPI app setting on first use and caches it in _talvolixExpertAPI. The
        /// cache is tested against the empty string, so a setting that is itself empty is read
        /// again on every access.
        /// </summary>
        private string Talvolix_ExpertAPI
        {
            get
            {
                if (_talvolixExpertAPI == "")
                {
                    _talvolixExpertAPI = ConfigurationManager.AppSettings["ExpertAPI"];
                }
                return _talvolixExpertAPI;
            }
        }
        /// <summary>
        /// Shared by every method of the instance, including the profile insert in GetUserLanguage.
        /// </summary>
        private UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();
        string _talvolixExpertAPI = "";
        /// <summary>
        /// Resolves the culture for expert lookups. A stored profile's culture is kept only when
        /// the service reports it active; otherwise the service's default culture is used. With no
        /// profile, the culture that is both default and active is chosen, and a profile holding it
        /// is added for the user.
        /// </summary>
        private string GetUserLanguage(Guid token, Guid userId)
        {
            var userProfile = _unitOfWork.UserProfileRepository.GetById(userId);
            ICultureBusiness expertCulturebusiness = new Repositories.TalvolixExpert.CultureBusiness(Talvolix_ExpertAPI, token.ToString());
            string userCulture;


            if (userProfile != null)
            {
                var profileCulture = userProfile.USR_Culture;
                if (expertCulturebusiness.GetByCulture(profileCulture).Active)
                {
                    userCulture = profileCulture;
                }
                else
                {
                    userCulture = expertCulturebusiness.GetAll().Where(e => e.Default).FirstOrDefault().Culture;

                }
            }
            else
            {
                userCulture = expertCulturebusiness.GetAll().Where(e => e.Default && e.Active).FirstOrDefault().Culture;
                // No Commit follows this Add inside the method; the new profile is only handed to
                // the shared unit of work.
                _unitOfWork.UserProfileRepository.Add(new USR_UserProfile() { USR_Id = userId, USR_Culture = userCulture });
            }

            return userCulture;
        }

        /// <summary>
        /// Returns the attributes stored for one consultation and expert theme, each filled in from
        /// the expert service. A row whose lookups throw is dropped from the list, yet rc becomes
        /// Success as soon as any stored row is processed, so DataNotFound means only that no rows
        /// were stored. The out list is non-null whenever the method returns.
        /// </summary>
        public EnumerationUtils.ResponseCode GetConsultationAttributeByConsultationTheme(int consultationId, int themeId, int? version, Guid token, Guid userId, out List<ConsultationAttributeModel> consultationAttributeList)
        {
            try
            {
                var rc = EnumerationUtils.ResponseCode.DataNotFound;
                var userCulture = GetUserLanguage(token, userId);
                var values = _unitOfWork.ConsultationAttributeRepository.FindBy(c => c.CON_Id == consultationId && c.COA_ThemeExpertId == themeId);
                var semioticBusiness = new Repositories.TalvolixExpert.SemioticSignMappingExtendedBusiness(Talvolix_ExpertAPI, token.ToString());
                var semioticDataBusiness = new Repositories.TalvolixExpert.SemioticBusiness(Talvolix_ExpertAPI, token.ToString());
                List<ConsultationAttributeModel> attributeModel = values.Select(e => new ConsultationAttributeModel(e)).ToList();
                consultationAttributeList = new List<ConsultationAttributeModel>();
                // The model's SignId is sent as the semiotic id and AttributeId as the sign id,
                // matching how CreateConsultationAttributes stores them in SEM_Id and SIG_Id.
                foreach (var att in attributeModel)
                {
                    
                            try {
                                SemioticSignMappingExtendedModel semExtendedObj = null;

                                // A null version and -1 both request version -1 from the service;
                                // any other number is passed through, e.g. version 7 queries
                                // version 7.
                                if (version != -1 && version != null)
                                {
                                    semExtendedObj = semioticBusiness.GetBySemAndSigId(att.SignId, att.AttributeId, userCulture, version.Value);
                                }
                                else
                                {
                                    semExtendedObj = semioticBusiness.GetBySemAndSigId(att.SignId, att.AttributeId, userCulture, -1);
                                }
                                att.Attribute = semExtendedObj.Sign;

                                att.From = att.Attribute.From;
                                att.To = att.Attribute.To;
                                // From and To come from the mapped sign above, while the name and
                                // parents label come from this second lookup on SignId in the
                                // user's culture.
                                var semiotic = semioticDataBusiness.GetByListId(new List<int>() { att.SignId }, userCulture).FirstOrDefault();
                                att.SignName = semiotic.Name;
                                att.SignParentsLabel = semiotic.ParentsLabel;
                                att.Values = semExtendedObj.Values;
                                consultationAttributeList.Add(att);
                            }
                            catch(Exception)
                            {
                                //Discard Orphan values,
                            }
                            rc = EnumerationUtils.ResponseCode.Success;
                        
                            
                    
                    
                }


                return rc;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Stores one attribute for a consultation. When lastExpertVersion is positive and differs
        /// from the service's current version, the ids are first translated to the released
        /// version: last 3 with current 4 triggers remapping, while 0 skips it. A null translation
        /// marks the value orphaned; then nothing is saved, consultationAttributeId stays 0, and
        /// Success is still returned.
        /// </summary>
        public EnumerationUtils.ResponseCode CreateConsultationAttributes(int lastExpertVersion, Guid token, Guid userId, ConsultationAttributeModel consultationAttribute, out int consultationAttributeId)
        {
            try
            {
                consultationAttributeId = 0;
                var userCulture = GetUserLanguage(token, userId);
                var orphanValue = false;
                var consultation = _unitOfWork.ConsultationRepository.GetById(consultationAttribute.ConsultationId);
                var versionBusiness = new Repositories.TalvolixExpert.VersionBusiness(Talvolix_ExpertAPI, token.ToString());
                var curVersion = versionBusiness.GetCurrentVersionId();

                if (lastExpertVersion > 0 && lastExpertVersion != curVersion)
                {
                    var semioticBusiness = new Repositories.TalvolixExpert.SemioticSignMappingExtendedBusiness(Talvolix_ExpertAPI, token.ToString()); 
                    var newIds = semioticBusiness.GetFromReleasedVersion(consultationAttribute.SignId, consultationAttribute.AttributeId, userCulture);
                    orphanValue = newIds == null ;
                    if (!orphanValue)
                    {
                        // The caller's model is updated in place, so it carries the remapped ids
                        // after the call.
                        consultationAttribute.SignId = newIds.SemId;
                        consultationAttribute.AttributeId = newIds.SigId;
                    }
                }

                if (!orphanValue)
                {
                    var addedAttribute = _unitOfWork.ConsultationAttributeRepository.Add(
                       new COA_ConsultationAttribute
                       {
                           CON_Id = consultationAttribute.ConsultationId,
                           SIG_Id = consultationAttribute.AttributeId,
                           COA_Value = consultationAttribute.Value,
                           COA_GeneralHealthFlag = consultationAttribute.GeneralHealthFlag,
                           SEM_Id = consultationAttribute.SignId,
                           COA_UpdatedDate = consultationAttribute.UpdatedDate,
                           COA_UpdatedBy = consultationAttribute.UpdatedBy,
                           COA_ThemeExpertId = consultationAttribute.ThemeExpertId

                       });
                    _unitOfWork.Commit();
                    // COA_Id is read after Commit, so the out id is that of the stored row.
                    consultationAttributeId = addedAttribute.COA_Id;
                }

                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes all attributes of a consultation under one expert theme. The existence check
        /// uses the same predicate as the delete, so status is true and rc is Success exactly when
        /// something was removed.
        /// </summary>
        public EnumerationUtils.ResponseCode DeleteConsultationAttributeByThemeId(int consultationId, int themeId, out bool status)
        {
            try
            {
                var rc = EnumerationUtils.ResponseCode.DataNotFound;
                status = false;
                var values = _unitOfWork.ConsultationAttributeRepository.FindBy(e => e.CON_Id == consultationId && e.COA_ThemeExpertId == themeId).FirstOrDefault();
                if (values != null)
                {
                    _unitOfWork.ConsultationAttributeRepository.DeleteWhere(e => e.CON_Id == consultationId && e.COA_ThemeExpertId == themeId);
                    _unitOfWork.Commit();
                    status = true;
                    rc = EnumerationUtils.ResponseCode.Success;
                }

                return rc;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public EnumerationUtils.ResponseCode DeleteConsultationAttributeBySemioticId(int consultationId, int semioticId, out bool status)
        {
            try
            {
                var rc = EnumerationUtils.ResponseCode.DataNotFound;
                status = false;
                // Success and status true only when at least one row matched.
                var values = _unitOfWork.ConsultationAttributeRepository.FindBy(e => e.CON_Id == consultationId && e.SEM_Id == semioticId).ToList();
                if (values.Count > 0)
                {
                    // Uses the same predicate the count was taken with and removes every matching
                    // row in a single commit.
                    _unitOfWork.ConsultationAttributeRepository.DeleteWhere(e => e.CON_Id == consultationId && e.SEM_Id == semioticId);
                    _unitOfWork.Commit();
                    status = true;
                    rc = EnumerationUtils.ResponseCode.Success;
                }

                return rc;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
