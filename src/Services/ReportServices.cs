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
        /// Reads the ExpertAPI setting lazily and keeps it. If the setting is missing, the null
        /// result never equals "", so it is kept and no later read happens.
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
        /// Uses the stored culture while it is still active in the expert API, and otherwise the
        /// API's default culture. A user without a profile gets the default active culture, and a
        /// profile with it is added. That profile is saved only when this unit of work is later
        /// committed. The calls throw if no default culture exists.
        /// </summary>
        private string GetUserLanguage(Guid token, Guid userId)
        {
            var profile = _unitOfWork.UserProfileRepository.GetById(userId);
            ICultureBusiness culture = new CultureBusiness(Talvolix_ExpertAPI, token.ToString());

            string CultureUser;

            if (profile != null)
            {
                var cult = profile.USR_Culture;

                if (culture.GetByCulture(cult).Active)
                    CultureUser = cult;
                else
                    CultureUser = culture.GetAll().Where(e => e.Default).FirstOrDefault().Culture;
            }
            else
            {
                CultureUser = culture.GetAll().Where(e => e.Default && e.Active).FirstOrDefault().Culture;
                _unitOfWork.UserProfileRepository.Add(new USR_UserProfile { USR_Id = userId, USR_Culture = CultureUser });
            }

            return CultureUser;
        }

        /// <summary>
        /// Builds a case report. The result is DataNotFound if the case does not exist or the
        /// patient service reports failure, and Success only after consultations and themes are
        /// filled in. Exceptions are rethrown unchanged.
        /// </summary>
        public EnumerationUtils.ResponseCode GetReportByCaseId(int caseId, Guid token, Guid userId, out ReportModel report)
        {
            try
            {
                var responseCode = EnumerationUtils.ResponseCode.DataNotFound;

                report = new ReportModel();
                // The value -1 means the case has no consultation, so no expert version applies.
                int Eversion = -1;
                string CultureCode = GetUserLanguage(token, userId);

                var oCase = _unitOfWork.CaseRepository.FindBy(e => e.CAS_Id == caseId).FirstOrDefault();
                if (oCase != null)
                {
                    var caseDetailsModel = new CaseModel(oCase);

                    var caseConsultations = _unitOfWork.ConsultationRepository.GetByCaseId(caseId).OrderByDescending(e => e.CON_Id).ToList();
                    caseDetailsModel.NumConsultations = caseConsultations.Count();
                    report.NumberofConsultation = caseConsultations.Count();


                    if (caseDetailsModel.NumConsultations > 0)
                    {
                        // The last consultation is the latest updated one, the highest CON_Id on a
                        // tie. Its expert version then drives the diagnostic and attribute lookups.
                        var LastConsultation = caseConsultations.OrderByDescending(d => d.CON_UpdatedDate).ThenByDescending(e => e.CON_Id).FirstOrDefault();
                        caseDetailsModel.LastConsultationDate = LastConsultation.CON_UpdatedDate;
                        Eversion = LastConsultation.CON_ExpertVersion;
                        // This cast throws if the chosen consultation has no update date.
                        report.LastConsultationDate = (DateTime)LastConsultation.CON_UpdatedDate;
                    }

                    int DefaultInstId = int.Parse(ConfigurationManager.AppSettings["DefaultInstitutionId"]);

                    string Cyberen_Login = ConfigurationManager.AppSettings["CyberenLogin"];
                    string Cyberen_Pwd = ConfigurationManager.AppSettings["CyberenPwd"];

                    var cyberen_client = new ServiceCyberen.FendeLixWsSoapClient();
                    // The patient service returns a JSON envelope whose Message field holds the
                    // patient JSON. First() throws if the case's patient row is missing.
                    var CyberenReturn = JsonConvert.DeserializeObject<CyberenReturn>(cyberen_client.GetPatientById(Cyberen_Login, Cyberen_Pwd, _unitOfWork.PatientRepository.FindBy(e => e.PAT_Id == oCase.PAT_Id).First().PAT_ShareId));
                    if (CyberenReturn.success)
                    {
          
                        // Dates in the patient payload arrive as day/month/year, for example
                        // 05/03/2020 for 5 March.
                        var eonPat = JsonConvert.DeserializeObject<CyberenPatient>(CyberenReturn.Message,
                        new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy" });


                        report.CaseId = caseId;
                        report.PatientName = eonPat.Firstname + " " + eonPat.Name;

                        // A case without an institution or doctor gets no name for it.
                        List<int> LisIds = new List<int>();
                        if (oCase.INS_Id != null)
                            LisIds.Add((int)oCase.INS_Id);
                        var DTO_list = new Dictionary<int, string>();
                        _institutionServices.GetInstitutionNameByIds(LisIds, token, out DTO_list);
                        if (DTO_list != null && oCase.INS_Id != null)
                        {
                            // Throws a KeyNotFoundException if the service returned a dictionary
                            // without this institution.
                            report.InstitutionName = DTO_list[(int)oCase.INS_Id];
                        }

                        var userId_doctor = new List<Guid>();
                        if (oCase.DOC_Id != null)
                            userId_doctor.Add(_unitOfWork.DoctorRepository.FindBy(e => e.DOC_Id == oCase.DOC_Id).First().USR_Id);
                        var usrDic = _userServices.GetDoctorNames(userId_doctor, token);

                        if (oCase.DOC_Id != null)
                            report.DoctorName = usrDic[(Guid)userId_doctor[0]];
                        // Status 3 is reported as Closed, and every other status as New.
                        // Diagnostics are added only for closed cases.
                        if (oCase.STS_Id == (int)EnumerationUtils.CaseStatus.Closed)
                        {
                            report.Status = EnumerationUtils.CaseStatus.Closed.ToString();
                            IDiagnosticBusiness DiagBusiness = new DiagnosticBusiness(Talvolix_ExpertAPI, token.ToString());
                            var lsTherapyEntities = _unitOfWork.CaseTherapeuticEntityRepository.FindBy(e => e.CAS_Id == caseId).ToList().ConvertAll(e => new CaseTherapeuticEntityModel(e));
                            List<DiagnosticEntityModel> lsResultDiagnostic = DiagBusiness.GetDiagnosticsFromEntitiesIds(lsTherapyEntities.Select(e => e.TherapeuticEntityId).ToList(), Eversion);
                            var chosenTMRepo = _unitOfWork.ChosenTreatmentMethodRepository;

                            foreach (var therapyEntity in lsTherapyEntities)
                            {
                                therapyEntity.SelectedTreatments = chosenTMRepo.GetByEntityId(therapyEntity.Id).Select(e => e.THT_Id).ToList();
                            }

                            // Pairs entities and diagnostics by position. This assumes the expert
                            // API returns at least one diagnostic per entity, in the same order as
                            // the ids were sent.
                            for (int i = 0; i < lsTherapyEntities.Count(); i++)
                            {
                                // since the de response will contain all the diag is necesserly that the de first entry is the selected diagnostic
                                lsResultDiagnostic[i].Selected = lsTherapyEntities[i].Accepted;

                                foreach (var mthod in lsResultDiagnostic[i].Methods)
                                {
                                    // Marks each method the user chose for this entity. An entity
                                    // with no chosen treatments leaves all its methods unselected.
                                    if (lsTherapyEntities[i].SelectedTreatments != null && lsTherapyEntities[i].SelectedTreatments.Contains(mthod.Id))
                                        mthod.Selected = true;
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
                            List<ThemeExpertModel> lsThemes_v = new List<ThemeExpertModel>();
                            List<VersionModel> VersionModel_list = new List<VersionModel>();
                            VersionBusiness VersionBusi = new VersionBusiness(Talvolix_ExpertAPI, token.ToString());
                            ThemeExpertBusiness ThemeBusi = new ThemeExpertBusiness(Talvolix_ExpertAPI, token.ToString());

                            List<ConsultationModel> consultationsModels_list = new List<ConsultationModel>();

                            foreach (var consult in caseConsultations)
                            {
                                consultationsModels_list.Add(new ConsultationModel(consult));
                            }

                            // Looks up each distinct expert version once and collects the themes
                            // of all these versions in the user's culture.
                            foreach (var id_version in consultationsModels_list.GroupBy(a => a.ExpertVersion).ToList().Select(a => a.Key))
                            {
                                var version = VersionBusi.GetVersion(id_version);
                                VersionModel_list.Add(version);
                                var tmplthms = new ThemeExpertBusiness(Talvolix_ExpertAPI, token.ToString()).GetAllThemeExpert(CultureCode, id_version.ToString());
                                lsThemes_v.AddRange(tmplthms);
                            }

                            List<int> LIST_SignId = new List<int>();

                            foreach (var cons in consultationsModels_list)
                            {
                                VersionModel v = VersionModel_list.Where(a => a.Id == cons.ExpertVersion).FirstOrDefault();
                                // Throws if a consultation's version was not returned by the
                                // version lookup.
                                cons.ExpertVersionStr = v.Name;

                                var addOnce = false;

                                var consultationAttributes = _unitOfWork.ConsultationAttributeRepository.FindBy(c => c.CON_Id == cons.Id);
                                var semioticSignMappingExtendedDataBusiness = new SemioticSignMappingExtendedBusiness(Talvolix_ExpertAPI, token.ToString());
                                var semioticDataBusiness = new SemioticBusiness(Talvolix_ExpertAPI, token.ToString());


                                var enumer = consultationAttributes.Select(e => new ConsultationAttributeModel(e)).ToList();
                                List<ConsultationAttributeModel> lsc = new List<ConsultationAttributeModel>();
                                foreach (var att in enumer)
                                {
                                    // An attribute whose sign mapping or semiotic lookup fails is
                                    // dropped from the report instead of failing the whole report.
                                    try
                                    {
                                        SemioticSignMappingExtendedModel semSignMappingExtendedModel = null;
                                        if (Eversion != -1)
                                        {
                                            semSignMappingExtendedModel = semioticSignMappingExtendedDataBusiness.GetBySemAndSigId(att.SignId, att.AttributeId, CultureCode, Eversion);
                                        }
                                        else
                                        {
                                            semSignMappingExtendedModel = semioticSignMappingExtendedDataBusiness.GetBySemAndSigId(att.SignId, att.AttributeId, CultureCode, -1);
                                        }

                                        att.Attribute = semSignMappingExtendedModel.Sign;
                                        att.From = att.Attribute.From;
                                        att.To = att.Attribute.To;

                                        var semiotics = semioticDataBusiness.GetByListId(new List<int> { att.SignId }, CultureCode).FirstOrDefault();
                                        att.SignName = semiotics.Name;
                                        att.SignParentsLabel = semiotics.ParentsLabel;

                                        att.Values = semSignMappingExtendedModel.Values;

                                        lsc.Add(att);
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }

                                cons.attributes = lsc;

                                // Adds each theme used by this consultation's attributes once, by
                                // Id, taking it from the version themes collected above. Null
                                // theme ids are skipped.
                                if (!addOnce && lsc.Count > 0)
                                {
                                    foreach (var themeId in cons.attributes.GroupBy(a => a.ThemeExpertId)
                                        .ToList()
                                        .Select(a => a.Key))
                                    {
                                        if (lsThemes.Where(a => a.Id == themeId).FirstOrDefault() == null && themeId != null)
                                        {
                                            var temp = lsThemes_v.Where(a => a.Id == themeId).FirstOrDefault();
                                            if (temp != null)
                                                lsThemes.Add(temp);
                                        }
                                    }

                                    addOnce = true;
                                }


                                // Gathers the distinct sign ids across all consultations for the
                                // single picture request below.
                                var lIds = cons.attributes.GroupBy(e => e.SignId).Select(e => e.Key).ToList();
                                foreach (var Id_sign in lIds)
                                {
                                    if (!LIST_SignId.Contains(Id_sign))
                                        LIST_SignId.Add(Id_sign);
                                }
                            }

                            var semioticBusiness = new SemioticBusiness(Talvolix_ExpertAPI, token.ToString());
                            // This picture result is not placed on the report. The report pictures
                            // come from the theme ids of every version theme.
                            var lsPictures = semioticBusiness.GetPicturesByIdList(LIST_SignId);


                            caseDetailsModel.ListConsultation = consultationsModels_list;



                            var lSignIds = lsThemes_v.Select(e => e.Id).ToList();
                            var themeExpertBusiness = new ThemeExpertBusiness(Talvolix_ExpertAPI, token.ToString());
                            report.ThemePictures = themeExpertBusiness.GetPicturesByIdList(lSignIds);


                            report.CaseDetails = caseDetailsModel;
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
