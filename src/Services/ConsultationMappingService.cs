/*
 * Creates, reads and updates consultation mapping rows that link a consultation to a clinical sign
 * and an anamnesis entry, converting them to and from ConsultationMappingModel. Every method works
 * through one UnitOfWork created with the service, so added or changed entities are written only
 * when Commit is called on it. Lookups filter the mapping repository by consultation id or by
 * mapping id and build each model through its entity constructor. Each method returns a response
 * code when it completes, and any exception from the repository or from Commit passes to the
 * caller unchanged.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;
using JalneLia.Services.Interfaces;
using JalneLia.UnitOfWork;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalneLia.Services
{
    public class ConsultationMappingService : IConsultationMappingService
    {
        /// <summary>
        /// Created once per service instance and shared by every method, so entities loaded or
        /// added in one call belong to the same unit of work that a later Commit saves.
        /// </summary>
        private UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();

        /// <summary>
        /// Summary: Create consultation mapping
        /// </summary>
        /// <param name="consultationMapping"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode CreateConsultationMapping(ConsultationMappingModel consultationMapping, out long consultationMappingId)
        {
            try
            {
                // COM_ID is not set here; it is read back from this same entity after the commit
                // below.
                COM_ConsultationMapping cm = _unitOfWork.ConsultationMappingRepository.Add(new COM_ConsultationMapping
                {
                    CON_ID = consultationMapping.ConsultationId,
                    CLS_ID = consultationMapping.ClinicalSignId,
                    ANM_ID = consultationMapping.AnamnesisId,
                    COM_UpdatedOn = DateTime.Now,
                    COM_UpdatedBy = consultationMapping.UpdatedBy
                });

                _unitOfWork.Commit();
                // The new key is taken from the saved entity, so this line must stay after Commit.
                consultationMappingId = cm.COM_ID;

                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Summary: Get all consultation mapping by Consultation Id
        /// </summary>
        /// <param name="consultationId"></param>
        /// <param name="consultationMappingList"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetAllByConsultationId(int consultationId, out List<ConsultationMappingModel> consultationMappingList)
        {
            try
            {
                // Assigned first so the out parameter has a value on every path; it is replaced by
                // the materialized list below.
                consultationMappingList = null;

                // FindBy plus Select only describe the query; rows are read by ToList on the next
                // statement. An id with no rows gives an empty list and still returns Success.
                IEnumerable<ConsultationMappingModel> conmapList = _unitOfWork.ConsultationMappingRepository.FindBy(x => x.CON_ID == consultationId).Select(x =>
                 {
                     return new ConsultationMappingModel(x);
                 });

                consultationMappingList = conmapList.ToList();

                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Summary: Get all consultation mapping by list of Consultation Id
        /// </summary>
        /// <param name="consultationIds"></param>
        /// <param name="consultationMappingList"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode GetAllByConsultationIdList(List<int> consultationIds, out List<ConsultationMappingModel> consultationMappingList)
        {
            try
            {
                // Stays DataNotFound only when consultationIds is empty; any pass through the loop
                // sets Success, whether or not a mapping was found.
                EnumerationUtils.ResponseCode responseCode = EnumerationUtils.ResponseCode.DataNotFound;

                consultationMappingList = new List<ConsultationMappingModel>();

                foreach (int consultationId in consultationIds)
                {
                    IEnumerable<ConsultationMappingModel> conmapList = _unitOfWork.ConsultationMappingRepository.FindBy(x => x.CON_ID == consultationId).Select(x =>
                    {
                        return new ConsultationMappingModel(x);
                    });

                    // Only the first mapping of each consultation is kept. For ids [3, 7], where 3
                    // has two mappings and 7 has none, the result holds one model, for 3.
                    var firstMapping = conmapList.FirstOrDefault();
                    if (firstMapping != null)
                        consultationMappingList.Add(firstMapping);

                    responseCode = EnumerationUtils.ResponseCode.Success;
                }

                return responseCode;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Summary: Update consultation mapping
        /// </summary>
        /// <param name="consultationMapping"></param>
        /// <param name="comId"></param>
        /// <returns></returns>
        public EnumerationUtils.ResponseCode UpdateConsultationMapping(ConsultationMappingModel consultationMapping, long comId)
        {
            try
            {
                COM_ConsultationMapping cm = _unitOfWork.ConsultationMappingRepository.FindBy(x => x.COM_ID == comId).FirstOrDefault();

                // An unknown comId leaves everything unchanged and still returns Success.
                if (cm != null)
                {
                    // ConsultationId is always overwritten, even with zero, while a zero sign or
                    // anamnesis id below keeps the stored link.
                    cm.CON_ID = consultationMapping.ConsultationId;
                    if (consultationMapping.ClinicalSignId != 0)
                        cm.CLS_ID = consultationMapping.ClinicalSignId;
                    if (consultationMapping.AnamnesisId != 0)
                        cm.ANM_ID = consultationMapping.AnamnesisId;
                    // Audit fields are stamped with local time, not UTC.
                    cm.COM_UpdatedOn = System.DateTime.Now;
                    cm.COM_UpdatedBy = consultationMapping.UpdatedBy;
                    _unitOfWork.Commit();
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
