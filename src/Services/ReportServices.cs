/*
 * Builds a report for one case from local case, consultation, doctor and therapy data, patient
 * details from the Cyberen SOAP service and diagnostics, signs and themes from the expert API.
 * GetUserLanguage first picks the culture code, and every later expert lookup uses it. The
 * report's status and diagnostics depend on whether the case is closed. Each consultation is then
 * resolved into attributes that carry sign names and values, and the themes of every expert
 * version used are gathered. The result is Success only when the case exists and the Cyberen
 * patient lookup succeeds; otherwise the report stays mostly empty and the code is DataNotFound.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using JalneLia.DTO;
using JalneLia.DTO.Cyberen;
using JalneLia.DTO.TalvolixExpert;
using JalneLia.Enumerations;
using JalneLia.Repositories;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using JalneLia.Repositories.TalvolixExpert;
using JalneLia.Services.TalvolixBackOffice;
using JalneLia.UnitOfWork;
using static JalneLia.Utils.Cyberen;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ThemeExpertBusiness = JalneLia.Repositories.TalvolixExpert.ThemeExpertBusiness;
using VersionBusiness = JalneLia.Repositories.TalvolixExpert.VersionBusiness;

namespace JalneLia.Services
{
    public class ReportServices
    {
        private string _talvolixExpertAPI = "";

        /// <summary>
        /// The expert API base address is read from the ExpertAPI app setting on first use and then
        /// reused for every business client this service creates.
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

        private UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();
        private UserServices _userServices = new UserServices();
        private InstitutionServices _institutionServices = new InstitutionServices();

        public ReportServices()
        {

        }

        /// <summary>
        /// Picks the culture for the user. When a stored profile exists, its USR_Culture is used if
        /// the expert API marks it active. Otherwise the first culture flagged Default is used,
        /// without checking whether it is active. When no profile exists, the first culture that is
        /// both Default and Active is chosen, and a new profile row with that culture is added for
        /// the user.
        /// </summary>
        private string GetUserLanguage(Guid token, Guid userId)
        {
            var profile = _unitOfWork.UserProfileRepository.GetById(userId);
            ICultureBusiness cultureBusiness = new CultureBusiness(Talvolix_ExpertAPI, token.ToString());

            string userCulture;

            if (profile != null)
            {
                var profileCulture = profile.USR_Culture;

                if (cultureBusiness.GetByCulture(profileCulture).Active)
                    userCulture = profileCulture;
                else
                    userCulture = cultureBusiness.GetAll().Where(e => e.Default).FirstOrDefault().Culture;
            }
            else
            {
                userCulture = cultureBusiness.GetAll().Where(e => e.Default && e.Active).FirstOrDefault().Culture;
                _unitOfWork.UserProfileRepository.Add(new USR_UserProfile { USR_Id = userId, USR_Culture = userCulture });
            }

            return userCulture;
        }

        public EnumerationUtils.ResponseCode GetReportByCaseId(int caseId, Guid token, Guid userId, out ReportModel report)
        {
            try
            {
                var responseCode = EnumerationUtils.ResponseCode.DataNotFound;

                report = new ReportModel();
                // The value stays -1 when the case has no consultations. Otherwise it takes the
                // expert version of the last consultation.
                int expertVersion = -1;
                string cultureCode = GetUserLanguage(token, userId);

                var oCase = _unitOfWork.CaseRepository.FindBy(e => e.CAS_Id == caseId).FirstOrDefault();
                if (oCase != null)
                {
                    var caseDetailsModel = new CaseModel(oCase);

                    // Sorting by CON_Id descending sets the order of ListConsultation in the
                    // report. The count is copied to both the case model and the report.
                    var caseConsultations = _unitOfWork.ConsultationRepository.GetByCaseId(caseId).OrderByDescending(e => e.CON_Id).ToList();
                    caseDetailsModel.NumConsultations = caseConsultations.Count();
                    report.NumberofConsultation = caseConsultations.Count();


                    if (caseDetailsModel.NumConsultations > 0)
                    {
                        // The last consultation is the latest updated one, the highest CON_Id on a
                        // tie. Its expert version then drives the diagnostic and attribute lookups.
                        var lastConsultation = caseConsultations.OrderByDescending(d => d.CON_UpdatedDate).ThenByDescending(e => e.CON_Id).FirstOrDefault();
                        caseDetailsModel.LastConsultationDate = lastConsultation.CON_UpdatedDate;
                        expertVersion = lastConsultation.CON_ExpertVersion;
                        report.LastConsultationDate = (DateTime)lastConsultation.CON_UpdatedDate;
                    }

                    int defaultInstitutionId = int.Parse(ConfigurationManager.AppSettings["DefaultInstitutionId"]);

                    string cyberenLogin = ConfigurationManager.AppSettings["CyberenLogin"];
                    string cyberenPassword = ConfigurationManager.AppSettings["CyberenPwd"];

                    var cyberenClient = new ServiceCyberen.FendeLixWsSoapClient();
                    // The patient's PAT_ShareId is looked up locally and sent to Cyberen. The
                    // reply is a wrapper whose Message holds the patient JSON only when success is
                    // true.
                    var cyberenResponse = JsonConvert.DeserializeObject<CyberenReturn>(cyberenClient.GetPatientById(cyberenLogin, cyberenPassword, _unitOfWork.PatientRepository.FindBy(e => e.PAT_Id == oCase.PAT_Id).First().PAT_ShareId));
                    if (cyberenResponse.success)
                    {
          
                        // Dates in the Cyberen patient JSON are parsed as day/month/year.
                        var cyberenPatient = JsonConvert.DeserializeObject<CyberenPatient>(cyberenResponse.Message,
                        new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy" });


                        report.CaseId = caseId;
                        report.PatientName = cyberenPatient.Firstname + " " + cyberenPatient.Name;

                        // A case without an institution or doctor gets no name for it.
                        List<int> institutionIds = new List<int>();
                        if (oCase.INS_Id != null)
                            institutionIds.Add((int)oCase.INS_Id);
                        var institutionNames = new Dictionary<int, string>();
                        // Institution names come back keyed by institution id, so the case's
                        // INS_Id picks its own name.
                        _institutionServices.GetInstitutionNameByIds(institutionIds, token, out institutionNames);
                        if (institutionNames != null && oCase.INS_Id != null)
                        {
                            report.InstitutionName = institutionNames[(int)oCase.INS_Id];
                        }

                        var doctorUserIds = new List<Guid>();
                        if (oCase.DOC_Id != null)
                            doctorUserIds.Add(_unitOfWork.DoctorRepository.FindBy(e => e.DOC_Id == oCase.DOC_Id).First().USR_Id);
                        // The doctor is looked up by DOC_Id to get the user id, and that user id
                        // is then the key into the returned name map.
                        var doctorNames = _userServices.GetDoctorNames(doctorUserIds, token);

                        if (oCase.DOC_Id != null)
                            report.DoctorName = doctorNames[doctorUserIds[0]];
                        // Only closed cases get diagnostics. Any other status is reported as New.
                        if (oCase.STS_Id == (int)EnumerationUtils.CaseStatus.Closed)
                        {
                            report.Status = EnumerationUtils.CaseStatus.Closed.ToString();
                            IDiagnosticBusiness diagnosticBusiness = new DiagnosticBusiness(Talvolix_ExpertAPI, token.ToString());
                            // The therapy entities of the case are loaded, and their ids are sent
                            // with the last consultation's expert version to fetch the matching
                            // diagnostics.
                            var lsTherapyEntities = _unitOfWork.CaseTherapeuticEntityRepository.FindBy(e => e.CAS_Id == caseId).ToList().ConvertAll(e => new CaseTherapeuticEntityModel(e));
                            List<DiagnosticEntityModel> lsResultDiagnostic = diagnosticBusiness.GetDiagnosticsFromEntitiesIds(lsTherapyEntities.Select(e => e.TherapeuticEntityId).ToList(), expertVersion);
                            var chosenTMRepo = _unitOfWork.ChosenTreatmentMethodRepository;

                            foreach (var therapyEntity in lsTherapyEntities)
                            {
                                // Each entity gets the THT_Id values of its chosen treatment
                                // methods. These are matched against method ids below.
                                therapyEntity.SelectedTreatments = chosenTMRepo.GetByEntityId(therapyEntity.Id).Select(e => e.THT_Id).ToList();
                            }

                            // Entities and diagnostics are paired by position. The diagnostic list
                            // must therefore hold at least as many entries as there are entities,
                            // in the same order.
                            for (int i = 0; i < lsTherapyEntities.Count(); i++)
                            {
                                // since the de response will contain all the diag is necesserly that the de first entry is the selected diagnostic
                                lsResultDiagnostic[i].Selected = lsTherapyEntities[i].Accepted;

                                foreach (var method in lsResultDiagnostic[i].Methods)
                                {
                                    // For example, if an entity's SelectedTreatments is [3, 7],
                                    // only the methods with Id 3 or 7 in its paired diagnostic are
                                    // flagged Selected.
                                    if (lsTherapyEntities[i].SelectedTreatments != null && lsTherapyEntities[i].SelectedTreatments.Contains(method.Id))
                                        method.Selected = true;
                                }
                            }

                            report.DiagnosticModel = lsResultDiagnostic;
                        }
                        else
                        {
                            report.Status = EnumerationUtils.CaseStatus.New.ToString();
                        }



                        if (caseConsultations != null)
                        {
                            List<ThemeExpertModel> lsThemes = new List<ThemeExpertModel>();
                            List<ThemeExpertModel> versionThemes = new List<ThemeExpertModel>();
                            List<VersionModel> versions = new List<VersionModel>();
                            VersionBusiness versionBusiness = new VersionBusiness(Talvolix_ExpertAPI, token.ToString());
                            ThemeExpertBusiness themeBusiness = new ThemeExpertBusiness(Talvolix_ExpertAPI, token.ToString());

                            List<ConsultationModel> consultationModels = new List<ConsultationModel>();

                            foreach (var consult in caseConsultations)
                            {
                                consultationModels.Add(new ConsultationModel(consult));
                            }

                            // Grouping by ExpertVersion gives each distinct version once. Its
                            // version record and its themes in the user's culture are each fetched
                            // one time, and the themes of all versions are put together in
                            // versionThemes.
                            foreach (var versionId in consultationModels.GroupBy(a => a.ExpertVersion).ToList().Select(a => a.Key))
                            {
                                var version = versionBusiness.GetVersion(versionId);
                                versions.Add(version);
                                var themesOfVersion = new ThemeExpertBusiness(Talvolix_ExpertAPI, token.ToString()).GetAllThemeExpert(cultureCode, versionId.ToString());
                                versionThemes.AddRange(themesOfVersion);
                            }

                            List<int> signIds = new List<int>();

                            foreach (var cons in consultationModels)
                            {
                                // The version name is taken from the records fetched above. Every
                                // consultation's version appears there because the list was built
                                // from these same consultations.
                                VersionModel consultationVersion = versions.Where(a => a.Id == cons.ExpertVersion).FirstOrDefault();
                                cons.ExpertVersionStr = consultationVersion.Name;

                                var addOnce = false;

                                var consultationAttributes = _unitOfWork.ConsultationAttributeRepository.FindBy(c => c.CON_Id == cons.Id);
                                var semioticSignMappingExtendedDataBusiness = new SemioticSignMappingExtendedBusiness(Talvolix_ExpertAPI, token.ToString());
                                var semioticDataBusiness = new SemioticBusiness(Talvolix_ExpertAPI, token.ToString());


                                var attributeModels = consultationAttributes.Select(e => new ConsultationAttributeModel(e)).ToList();
                                List<ConsultationAttributeModel> resolvedAttributes = new List<ConsultationAttributeModel>();
                                // Every attribute is resolved with the last consultation's version
                                // held in expertVersion, not with the consultation's own version.
                                // An attribute whose lookup throws is left out of
                                // resolvedAttributes, so the consultation only lists attributes
                                // that resolved fully.
                                foreach (var att in attributeModels)
                                {
                                    try
                                    {
                                        SemioticSignMappingExtendedModel semSignMappingExtendedModel = null;
                                        if (expertVersion != -1)
                                        {
                                            semSignMappingExtendedModel = semioticSignMappingExtendedDataBusiness.GetBySemAndSigId(att.SignId, att.AttributeId, cultureCode, expertVersion);
                                        }
                                        else
                                        {
                                            semSignMappingExtendedModel = semioticSignMappingExtendedDataBusiness.GetBySemAndSigId(att.SignId, att.AttributeId, cultureCode, -1);
                                        }

                                        // The sign mapping supplies the attribute's From and To
                                        // range and its Values. The sign name and parent label
                                        // come from a separate semiotic lookup by the sign id.
                                        att.Attribute = semSignMappingExtendedModel.Sign;
                                        att.From = att.Attribute.From;
                                        att.To = att.Attribute.To;

                                        var semiotics = semioticDataBusiness.GetByListId(new List<int> { att.SignId }, cultureCode).FirstOrDefault();
                                        att.SignName = semiotics.Name;
                                        att.SignParentsLabel = semiotics.ParentsLabel;

                                        att.Values = semSignMappingExtendedModel.Values;

                                        resolvedAttributes.Add(att);
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }

                                cons.attributes = resolvedAttributes;

                                // addOnce is reset for every consultation, so this step runs for
                                // each consultation that has resolved attributes. It adds each
                                // non-null theme id at most once, and only when that theme exists
                                // among the versions' themes.
                                if (!addOnce && resolvedAttributes.Count > 0)
                                {
                                    foreach (var themeId in cons.attributes.GroupBy(a => a.ThemeExpertId)
                                        .ToList()
                                        .Select(a => a.Key))
                                    {
                                        if (lsThemes.Where(a => a.Id == themeId).FirstOrDefault() == null && themeId != null)
                                        {
                                            var theme = versionThemes.Where(a => a.Id == themeId).FirstOrDefault();
                                            if (theme != null)
                                                lsThemes.Add(theme);
                                        }
                                    }

                                    addOnce = true;
                                }


                                // Distinct sign ids are gathered across all consultations, without
                                // duplicates, for the single picture request that follows.
                                var consultationSignIds = cons.attributes.GroupBy(e => e.SignId).Select(e => e.Key).ToList();
                                foreach (var signId in consultationSignIds)
                                {
                                    if (!signIds.Contains(signId))
                                        signIds.Add(signId);
                                }
                            }

                            var semioticBusiness = new SemioticBusiness(Talvolix_ExpertAPI, token.ToString());
                            var lsPictures = semioticBusiness.GetPicturesByIdList(signIds);


                            caseDetailsModel.ListConsultation = consultationModels;



                            // Theme pictures are requested for every theme of every version used,
                            // not only for the themes referenced by attributes.
                            var themeIds = versionThemes.Select(e => e.Id).ToList();
                            var themeExpertBusiness = new ThemeExpertBusiness(Talvolix_ExpertAPI, token.ToString());
                            report.ThemePictures = themeExpertBusiness.GetPicturesByIdList(themeIds);


                            report.CaseDetails = caseDetailsModel;
                            // Success is set only at this point, after the case was found, Cyberen
                            // returned success and the consultations were processed.
                            responseCode = EnumerationUtils.ResponseCode.Success;
                        }
                    }
                }

                return responseCode;
            }
            catch (Exception e)
            {
                throw;
            }

        }
    }
}
