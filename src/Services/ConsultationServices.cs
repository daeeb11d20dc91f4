/*
 * Manages consultations attached to patient cases: it creates them against the current expert
 * knowledge version, clones the latest one together with its attributes, and reads the last or a
 * given consultation. Each instance owns its own UnitOfWork and a ConsultationMappingService that
 * holds a separate UnitOfWork, so each commits only its own changes. The expert API address is
 * read lazily from the ExpertAPI app setting and passed with the caller's token to VersionBusiness
 * to get the current version id. Every method returns a ResponseCode and rethrows any exception
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalneLia.UnitOfWork;
using JalneLia.DTO;
using JalneLia.Enumerations;
using System.Configuration;
using JalneLia.DTO.TalvolixExpert;
using JalneLia.Repositories.TalvolixExpert;

namespace JalneLia.Services
{
    public class ConsultationServices
    {
        private UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();
        private CaseServices _caseServices = new CaseServices();
        private ConsultationMappingService _consultationMappingService = new ConsultationMappingService();
        /// <summary>
        /// An empty string means "not loaded yet". The first read of Talvolix_ExpertAPI fills it
        /// from the ExpertAPI setting. If the setting is missing, the field becomes null, which
        /// does not equal the empty string, so the lookup is not repeated and null is returned.
        /// </summary>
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
        /// Summary: Get last consulation date by patient id
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="lastConsultationDate"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetLastConsultationDate(int patientId, out DateTime? lastConsultationDate)
        {
            try
            {
                EnumerationUtils.ResponseCode result = EnumerationUtils.ResponseCode.DataNotFound;
                List<CAS_Case> lstCases = new List<CAS_Case>();
                // The date keeps default(DateTime) when the case lookup does not return Success;
                // in that case the result stays DataNotFound.
                lastConsultationDate = new DateTime();

                if (_caseServices.GetCaseByPatientId(patientId, out lstCases) == EnumerationUtils.ResponseCode.Success)
                {

                    List<CON_Consultation> lstConsultation = new List<CON_Consultation>();
                    foreach (var eachCase in lstCases)
                    {
                        // One repository query per case; the consultations of all the patient's
                        // cases are pooled before the latest is chosen.
                        List<CON_Consultation> lstEachCaseConsultation = _unitOfWork.ConsultationRepository.FindBy(e => e.CAS_Id == eachCase.CAS_Id).ToList();
                        lstConsultation.AddRange(lstEachCaseConsultation);
                    }
                    if (lstConsultation != null && lstConsultation.Any())
                    {
                        // Latest means highest CON_UpdatedDate, not CON_Date: updated dates 2 and
                        // 5 days ago give the one from 2 days ago. LINQ sorts nulls lowest, so the
                        // top entry has a null date only when every consultation does, and then
                        // .Value throws.
                        lastConsultationDate = lstConsultation.OrderByDescending(e => e.CON_UpdatedDate).FirstOrDefault().CON_UpdatedDate.Value;
                    }
                    else
                    {
                        // Cases exist but none has a consultation: Success with a null date, which
                        // differs from the DataNotFound path, where the date is default(DateTime).
                        lastConsultationDate = null;
                    }

                    result = EnumerationUtils.ResponseCode.Success;
                }

                return result;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Summary: Create new consultation for a specific case
        /// </summary>
        /// <param name="consultation"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode CreateConsultation(ConsultationModel consultation, Guid token, out int consultationId)
        {
            try
            {
                // The expert version is fetched before anything is added, so if the expert API
                // call throws, no consultation row is created.
                VersionBusiness versionBusiness = new VersionBusiness(Talvolix_ExpertAPI, token.ToString());
                int currentVersion = versionBusiness.GetCurrentVersionId();

                CON_Consultation con = _unitOfWork.ConsultationRepository.Add(new CON_Consultation
                {
                    CON_Description = consultation.Description,
                    CON_Date = consultation.Date,
                    CON_ExpertVersion = currentVersion,
                    CAS_Id = consultation.CaseId,
                    CON_UpdatedDate = consultation.UpdatedDate,
                    CON_UpdatedBy = consultation.UpdatedBy
                });

                _unitOfWork.Commit();
                // The key is read after Commit because the mapping below needs it.
                consultationId = con.CON_Id;

                //add consultation mapping
                ConsultationMappingModel consultationMapping = new ConsultationMappingModel
                {
                    ConsultationId = consultationId,
                    UpdatedBy = consultation.UpdatedBy
                };
                // The mapping carries only the consultation id and UpdatedBy; the sign and
                // anamnesis ids keep the model's defaults. It is committed on the mapping
                // service's own unit of work, so if that call fails, the consultation is already
                // saved.
                long consultationMappingId = 0;
                // The response code and the returned mapping id are not used.
                _consultationMappingService.CreateConsultationMapping(consultationMapping, out consultationMappingId);

                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Summary: Get last consultation by case Id
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="consultation"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetLastConsultationByCaseId(int caseId, out ConsultationModel consultation)
        {
            try
            {
                // The repository result goes straight to the model constructor; there is no
                // DataNotFound path, so Success is returned whenever no exception occurs.
                consultation = new ConsultationModel(_unitOfWork.ConsultationRepository.GetLastConsultationByCaseId(caseId));
                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Summary: Add consultation for a given case and talvolix expert version
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode AddConsultation(int caseId, int version, Guid userId)
        {
            try
            {
                // Read before the new consultation is added, so "last" is the previous
                // consultation and not the one created below.
                CON_Consultation lastConsultation = _unitOfWork.ConsultationRepository.GetLastConsultationByCaseId(caseId);

                CON_Consultation consultationObj = new CON_Consultation();
                consultationObj.CAS_Id = caseId;
                consultationObj.CON_Description = "";
                consultationObj.CON_UpdatedBy = userId;
                // Both dates use UTC here, unlike CreateConsultation, which takes them from the
                // model.
                consultationObj.CON_UpdatedDate = DateTime.UtcNow;
                consultationObj.CON_Date = DateTime.UtcNow;
                consultationObj.CON_ExpertVersion = version;

                CON_Consultation newConsultation = _unitOfWork.ConsultationRepository.Add(consultationObj);
                // Committed before the copy loop so that newConsultation.CON_Id is available for
                // the attribute copies.
                _unitOfWork.Commit();

                // A case with no prior consultation has no attributes to copy.
                List<COA_ConsultationAttribute> consultationAttr = lastConsultation == null ? null : _unitOfWork.ConsultationAttributeRepository.FindBy(c => c.CON_Id == lastConsultation.CON_Id).ToList();

                if (consultationAttr != null)
                {
                    foreach (COA_ConsultationAttribute item in consultationAttr)
                    {
                        COA_ConsultationAttribute attributeCopy = new COA_ConsultationAttribute();
                        // Only the owning consultation and the audit fields are new; value, order,
                        // flags and sign links are copied from the source attribute.
                        attributeCopy.CON_Id = newConsultation.CON_Id;
                        attributeCopy.COA_GeneralHealthFlag = item.COA_GeneralHealthFlag;
                        attributeCopy.COA_Id = item.COA_Id;
                        attributeCopy.COA_Order = item.COA_Order;
                        attributeCopy.COA_ThemeExpertId = item.COA_ThemeExpertId;
                        attributeCopy.COA_UpdatedBy = userId;
                        attributeCopy.COA_UpdatedDate = DateTime.UtcNow;
                        attributeCopy.COA_Value = item.COA_Value;
                        attributeCopy.SEM_Id = item.SEM_Id;
                        attributeCopy.SIG_Id = item.SIG_Id;

                        _unitOfWork.ConsultationAttributeRepository.Add(attributeCopy);
                        // Commit runs once per attribute, so a failure part-way leaves the new
                        // consultation with the attributes copied up to that point.
                        _unitOfWork.Commit();
                    }
                }

                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Summary: Get consultation details for a given consultation id
        /// </summary>
        /// <param name="consultationId"></param>
        /// <param name="consultation"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetConsultationDetails(int consultationId, out ConsultationModel consultation)
        {
            try
            {
                EnumerationUtils.ResponseCode result = EnumerationUtils.ResponseCode.DataNotFound;
                // An unknown id returns DataNotFound with an empty ConsultationModel, never null.
                consultation = new ConsultationModel();
                CON_Consultation consultationEntity = _unitOfWork.ConsultationRepository.GetById(consultationId);

                if (consultationEntity != null)
                {
                    consultation = new ConsultationModel(consultationEntity);
                    result = EnumerationUtils.ResponseCode.Success;
                }

                return result;
            }
            catch (Exception)
            {

                throw;
            }
        }
    }
}
