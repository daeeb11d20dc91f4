/*
 * Reads and stores organ detail rows for one anamnesis id and clinical sign id, split by creator
 * role into patient rows and doctor rows. Reading runs two queries that differ only in
 * ORD_CreatorRole and wraps each row in Orga. Storing walks the doctor list, then the patient
 * list, and adds a row per entry with a commit after each.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;
using JalneLia.Services.Interfaces;
using System;
using System.Linq;
using JalneLia.UnitOfWork;

namespace JalneLia.Services
{
    public  class OrganDetailsService : IOrganDetailsService
    {
        private readonly UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();
        /// <summary>
        /// Returns Success if either role has at least one row, and DataNotFound otherwise. The out
        /// model is filled either way, with empty lists when nothing matches; rows whose role is
        /// neither "patient" nor "doctor" are not read.
        /// </summary>
        public EnumerationUtils.ResponseCode GetOrganDetails(long anmId, long cliId, out OrganDetailsModel organList)
        {
            var organ = new OrganDetailsModel();
            organ.AnamnesisId = anmId;
            organ.ClinicalSignId = cliId;
            organ.PatientOrganDetails =
                _unitOfWork.OrganDetailsRepository.FindBy(e => e.ANM_ID == anmId && e.CLS_ID == cliId && e.ORD_CreatorRole=="patient")
                    .Select(x => new Orga(x)).ToList();
            organList = organ;
            organ.DoctorOrganDetails = 
                _unitOfWork.OrganDetailsRepository.FindBy(e => e.ANM_ID == anmId && e.CLS_ID == cliId && e.ORD_CreatorRole == "doctor")
                    .Select(x => new Orga(x)).ToList();
            organList = organ;

            if (organ.PatientOrganDetails.Count>0 || organ.DoctorOrganDetails.Count > 0)
            {
                return EnumerationUtils.ResponseCode.Success;
            }
            return EnumerationUtils.ResponseCode.DataNotFound;
        }

        /// <summary>
        /// Returns Success in every case that finishes, so failures reach the caller only as
        /// exceptions.
        /// </summary>
        public EnumerationUtils.ResponseCode SaveOrganDetails(OrganDetailsModel organDetails)
        {
            SaveOrganDetail(organDetails);
            return EnumerationUtils.ResponseCode.Success;
        }

        private void SaveOrganDetail(OrganDetailsModel details)
        {
            try
            {
                var ord = new ORD_OrganDetails();
                ord.ANM_ID = details.AnamnesisId;
                ord.CLS_ID = details.ClinicalSignId;
                // Both lists are read through Count without a null check, so neither may be null.
                // ORD_CreatorRole comes from each entry's ByWhom, not from the list the entry sits
                // in.
                if (details.DoctorOrganDetails.Count > 0)
                {
                    foreach (var organDetail in details.DoctorOrganDetails)
                    {
                        ord.ORD_CreatorRole = organDetail.ByWhom;
                        ord.ORD_CreatedBy = organDetail.CreatedBy;
                        ord.ORD_Type = organDetail.Type;
                        ord.THE_ID = organDetail.ThesaurusId;
                        _unitOfWork.OrganDetailsRepository.Add(ord);
                        _unitOfWork.Commit();
                    }
                }
                // Patient entries are written after all doctor entries.
                if (details.PatientOrganDetails.Count > 0)
                {
                    foreach (var organDetail in details.PatientOrganDetails)
                    {
                        ord.ORD_CreatorRole = organDetail.ByWhom;
                        ord.ORD_CreatedBy = organDetail.CreatedBy;
                        ord.ORD_Type = organDetail.Type;
                        ord.THE_ID = organDetail.ThesaurusId;
                        _unitOfWork.OrganDetailsRepository.Add(ord);
                        _unitOfWork.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            
        }
    }
}
