/*
 * Stores the therapeutic entities chosen for a case together with each entity's selected treatment
 * methods. It then copies the patient's current medical details onto the case and calls the
 * repository's case-closing update. Each entry is committed on its own so its generated id can key
 * its treatment rows, and the case-level steps use the case id of the first entry only.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;
using JalneLia.UnitOfWork;
using JalneLia.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalneLia.Services
{
    public class CaseTherapeuticEntityService
    {
        private readonly UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();

        /// <summary>
        /// Create therapeutic entity in case
        /// </summary>
        /// <param name="caseTherapeuticEntityList"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode CreateTherapeuticEntityFromList(List<CaseTherapeuticEntityModel> caseTherapeuticEntityList)
        {
            try
            {
                // The list must hold at least one entry; an empty list throws
                // ArgumentOutOfRangeException here, before anything is written.
                int caseId = caseTherapeuticEntityList[0].CaseId;

                foreach (var c in caseTherapeuticEntityList)
                {
                    var cet = new CET_CaseTherapeuticEntity
                    {
                        CAS_Id = c.CaseId,
                        THE_Id = c.TherapeuticEntityId,
                        CET_Accepted = c.Accepted,
                        CET_Date = c.Date,
                        UpdateDate = c.UpdatedDate,
                        UpdatedBy = c.UpdatedBy
                    };

                    this._unitOfWork.CaseTherapeuticEntityRepository.Add(cet);
                    // Committed per entity so cet.CET_Id holds the stored key before the chosen
                    // treatment rows reference it.
                    _unitOfWork.Commit();

                    var chosenTreatmentMethodModelRepository = _unitOfWork.ChosenTreatmentMethodRepository;
                    // Clears any chosen treatments already tied to this entity id, then adds one
                    // row per id in SelectedTreatments, stamped with the current UTC time.
                    chosenTreatmentMethodModelRepository.DeleteWhere(e => e.CET_Id == cet.CET_Id);

                    foreach (int treatmentId in c.SelectedTreatments)
                    {
                        var chosenTreatmentMethodModel = new CTM_ChosenTreatmentMethod
                        {
                            CET_Id = cet.CET_Id,
                            THT_Id = treatmentId,
                            CTM_UpdatedDate = DateTime.UtcNow,
                            CTM_UpdatedBy = c.UpdatedBy
                        };
                        chosenTreatmentMethodModelRepository.Add(chosenTreatmentMethodModel);
                    }
                    _unitOfWork.Commit();
                }

                _unitOfWork.Commit();

                CMD_CasePatientMedicalDetails casePatientMedicalDetails = new CMD_CasePatientMedicalDetails();

                var caseDetails = this._unitOfWork.CaseRepository.FindBy(e => e.CAS_Id == caseId).FirstOrDefault();
                // The snapshot is added only when both the case and the patient's medical details
                // exist; otherwise the method still goes on to close the case and returns Success.
                if (caseDetails != null)
                {
                    var patientMedicalDetails = this._unitOfWork.PatientMedicalDetailsRepository.FindBy(e => e.PAT_ID == caseDetails.PAT_Id).FirstOrDefault();
                    if (patientMedicalDetails != null)
                    {
                        casePatientMedicalDetails.CAS_ID = caseTherapeuticEntityList[0].CaseId;
                        // Height and weight are copied only when present and converted to double;
                        // allergy, smoking and drinking are copied as they are.
                        if (patientMedicalDetails.PMD_Height.HasValue)
                        {
                            casePatientMedicalDetails.CMD_Height = Convert.ToDouble(patientMedicalDetails.PMD_Height.Value);
                        }
                        if (patientMedicalDetails.PMD_Weight.HasValue)
                        {
                            casePatientMedicalDetails.CMD_Weight = Convert.ToDouble(patientMedicalDetails.PMD_Weight.Value);
                        }
                        casePatientMedicalDetails.CMD_Allergy = patientMedicalDetails.PMD_Allergy;
                        casePatientMedicalDetails.CMD_Smoking = patientMedicalDetails.PMD_Smoking;
                        casePatientMedicalDetails.CMD_Drinking = patientMedicalDetails.PMD_Drinking;

                        _unitOfWork.CaseMedicalDetailsRepository.Add(casePatientMedicalDetails);
                    }
                }

                _unitOfWork.Commit();

                // Runs after the snapshot commit and saves through the object the repository call
                // returns; FindCase in CaseServices loads this snapshot for cases whose status is
                // Closed.
                _unitOfWork.CaseRepository.UpdateCaseClosed(caseTherapeuticEntityList[0].CaseId).SaveChanges();


                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
