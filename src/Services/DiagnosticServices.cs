/*
 * Runs a diagnosis for a case's consultation. It gathers the clinical signs and anamnesis entries
 * recorded for that consultation, adds the patient's general-health attributes for the current
 * expert version, and sends the combined list to the expert API's diagnostic service. The user's
 * language is resolved first from the stored profile and the expert culture list, and is passed to
 * each expert call. When the patient has no general-health attributes for the current version yet,
 * they are created from the expert's attribute definitions, each taking its value from an existing
 * attribute whose origin matches. All expert access goes through Business classes built from the
 * ExpertAPI setting and the caller's token.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using JalneLia.DTO;
using JalneLia.DTO.TalvolixExpert;
using JalneLia.Enumerations;
using JalneLia.Repositories.TalvolixExpert;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using JalneLia.UnitOfWork;

namespace JalneLia.Services
{
    public class DiagnosticServices
    {
        private UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();
        private string _talvolixExpertAPI = "";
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
        /// For a known user, keeps their culture if the expert marks it active and otherwise falls
        /// back to the default culture, active or not. For an unknown user, takes the culture that
        /// is both default and active and adds a profile with it. That Add is not committed here,
        /// so the profile is written only by a later Commit on this unit of work.
        /// </summary>
        private string GetUserLanguage(Guid token, Guid userId)
        {
            USR_UserProfile user = _unitOfWork.UserProfileRepository.GetById(userId);
            ICultureBusiness cultureBusiness = new CultureBusiness(Talvolix_ExpertAPI, token.ToString());
            string userCulture;
            if (user != null)
            {
                string culture = user.USR_Culture;
                if (cultureBusiness.GetByCulture(culture).Active)
                {
                    userCulture = culture;
                }
                else
                {
                    // FirstOrDefault returns null when no culture matches, and reading .Culture
                    // then throws NullReferenceException; the same holds at the unknown-user
                    // branch below.
                    userCulture = cultureBusiness.GetAll().Where(e => e.Default).FirstOrDefault().Culture;
                }
            }
            else
            {
                userCulture = cultureBusiness.GetAll().Where(e => e.Default && e.Active).FirstOrDefault().Culture;
                _unitOfWork.UserProfileRepository.Add(new USR_UserProfile() { USR_Id = userId, USR_Culture = userCulture });
            }
            return userCulture;

        }

        /// <summary>
        /// Summary: Diagnostic for a give case, belongs to a specific patient
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="token"></param>
        /// <param name="userId"></param>
        /// <param name="conId"></param>
        /// <param name="diagonticEntity"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode DiagnoseCase(int caseId, Guid token, Guid userId, int conId, out List<DiagnosticEntityModel> diagonticEntity)
        {
            try
            {
                string userLanguage = GetUserLanguage(token, userId);

                // A missing case skips all the work and still returns Success with an empty list.
                CAS_Case caseEntity = _unitOfWork.CaseRepository.FindBy(e => e.CAS_Id == caseId).FirstOrDefault();
                diagonticEntity = new List<DiagnosticEntityModel>();

                if (caseEntity != null)
                {
                    int patientId = caseEntity.PAT_Id;

                    // Sign values are stored as strings and parsed as doubles. A null value
                    // becomes 0.0, and text that is not a number makes double.Parse throw, which
                    // aborts the diagnosis. double.Parse follows the current culture, so the
                    // decimal separator it accepts depends on the thread culture.
                    List<SemioticSignMappingExtendedModel> pathologicalSigns = _unitOfWork.ClinicalSignDetailsRepository.GetByLastConsultation(caseId, conId)
                        .Select(e => new ClinicalSignDetailsModel(e)).ToList()
                        .ConvertAll(e => new SemioticSignMappingExtendedModel { SignUniqueId = e.SignUniqueId, Value = e.Value != null ? double.Parse(e.Value) : 0.0, SignValueUniqueId = e.SignValueUniqueId });

                    List<SemioticSignMappingExtendedModel> pathologicalSignsAnamnesis = _unitOfWork.AnamnesisDetailsRepository.GetByLastConsultation(caseId, conId).Select(e => new AnamnesisDetailsModel(e)).ToList()
                        .ConvertAll(e => new SemioticSignMappingExtendedModel { SignUniqueId = e.SignUniqueId, SignValueUniqueId = e.SignValueUniqueId, Value = e.Value != null ? double.Parse(e.Value) : 0.0 });

                    // Clinical signs come first, then anamnesis entries, then the general-health
                    // attributes appended further down; Diagnose receives them as one list.
                    pathologicalSigns.AddRange(pathologicalSignsAnamnesis);

                    VersionBusiness versionWs = new VersionBusiness(Talvolix_ExpertAPI, token.ToString());
                    // Health attributes are keyed to this current version, while Diagnose below
                    // uses the version stored on the consultation.
                    int releaseVersion = versionWs.GetCurrentVersionId();

                    // save into db semiotic attributes
                    var healthAttributes = _unitOfWork.PatientGlobalHealthAttributeRepository.FindBy(e => e.PAT_Id == patientId && e.VER_Id == releaseVersion);

                    ISemioticSignMappingExtendedBusiness semioticMappingExtendedWs = new SemioticSignMappingExtendedBusiness(Talvolix_ExpertAPI, token.ToString());

                    // add attributes if doesn't exist
                    if (healthAttributes.Count() == 0)
                    {
                        foreach (SemioticSignMappingExtendedModel semioticMap in semioticMappingExtendedWs.GetGeneralHealthAttributes(releaseVersion, userLanguage))
                        {
                            // orderby list by id order descending, then by dateUpdated order descending
                            var origin = semioticMappingExtendedWs.GetOrigins(semioticMap.Id, releaseVersion, userLanguage).OrderByDescending(e => e.UpdatedDate).OrderByDescending(e => e.Id).ToList();

                            //initialize null value
                            PGA_PatientGlobalHealthAttribute phAttribute = null;
                            // we get origin to see if we should apply dependant value for this attribute
                            // This code is set to get first existing origin select by the user. To get last updated Origin we need to pass orderby descending
                            for (int i = 0; origin != null && phAttribute == null && i < origin.Count; i++)
                            {
                                // The loop walks the origins in list order and stops at the first
                                // one for which this patient already has an attribute row, of any
                                // version, since VER_Id is not filtered; that row's value is
                                // copied.
                                int originId = origin[i].Id;
                                phAttribute = _unitOfWork.PatientGlobalHealthAttributeRepository.FindBy(e => e.SES_Id == originId && e.PAT_Id == patientId).FirstOrDefault();
                            }

                            // create a dummy attribute in case if none of the condition allows to get value from origins
                            PGA_PatientGlobalHealthAttribute healthAttribute = new PGA_PatientGlobalHealthAttribute
                            {
                                PGA_Value = phAttribute?.PGA_Value,
                                PAT_Id = patientId,
                                SIG_Id = semioticMap.SigId,
                                SEM_Id = semioticMap.SemId,
                                VER_Id = releaseVersion,
                                PGA_UpdatedDate = DateTime.UtcNow,
                                PGA_UpdatedBy = userId,
                                PGA_DuplicateFromId = semioticMap.DuplicateFromId,
                                SES_Id = semioticMap.Id,
                            };

                            _unitOfWork.PatientGlobalHealthAttributeRepository.Add(healthAttribute);
                        }

                        // One Commit covers all the new rows, after the loop.
                        _unitOfWork.Commit();
                    }

                    // get general health attribues
                    ISemioticBusiness semioticWs = new SemioticBusiness(Talvolix_ExpertAPI, token.ToString());
                    List<PatientGlobalHealthAttributeModel> healthAttributeList = new List<PatientGlobalHealthAttributeModel>();

                    foreach (PGA_PatientGlobalHealthAttribute healthAttribute in healthAttributes)
                    {
                        //Hide general health attribute if not exists 
                        try
                        {
                            // If building the model throws for an attribute, that attribute is
                            // left out of the diagnosis input instead of failing the whole call.
                            healthAttributeList.Add(new PatientGlobalHealthAttributeModel(healthAttribute, semioticMappingExtendedWs, semioticWs, userLanguage));
                        }
                        catch (Exception)
                        {

                        }
                    }

                    // The model's SignId goes into SemId and its AttributeId into SigId; no unique
                    // ids are set for these entries, unlike the clinical and anamnesis entries.
                    List<SemioticSignMappingExtendedModel> generalHealthSignMappingEx = healthAttributeList.ConvertAll(e => new SemioticSignMappingExtendedModel { SemId = e.SignId, SigId = e.AttributeId, Value = e.Value });
                    pathologicalSigns.AddRange(generalHealthSignMappingEx);

                    // Get consultation by expert version 
                    CON_Consultation consultation = _unitOfWork.ConsultationRepository.FindBy(e => e.CON_Id == conId).FirstOrDefault();
                    // If conId matches no consultation, Diagnose is not called and the list stays
                    // empty, with Success.
                    if (consultation != null)
                    {
                        ConsultationModel consultationModel = new ConsultationModel(consultation);
                        // The diagnosis runs with the expert version recorded on the consultation,
                        // not with releaseVersion used for the health attributes.
                        int expertVersion = consultationModel.ExpertVersion;

                        IDiagnosticBusiness diagnosticWs = new DiagnosticBusiness(Talvolix_ExpertAPI, token.ToString());
                        diagonticEntity = diagnosticWs.Diagnose(pathologicalSigns, expertVersion, userLanguage);
                    }
                }

                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
