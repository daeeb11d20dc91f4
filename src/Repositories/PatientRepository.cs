using JalneLia.Common;
using JalneLia.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Patient Repository class
    /// </summary>
    public class PatientRepository : BaseRepository<PAT_Patient>, IPatientRepository
    {
        /// <summary>
        /// Separate context from the one handed to the base class, so queries through it do not see
        /// or share that context's tracked changes.
        /// </summary>
        protected TalvolixPatientDBEntities myContext;

        public PatientRepository(DbContext context)
            : base(context)
        {
            // Created here and never disposed by this class; it lives as long as the repository.
            myContext = new TalvolixPatientDBEntities();
        }
        /// <summary>
        /// GetById method retrieve patient base on id as parameter
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public PAT_Patient GetById (int id)
        {
            // Returns null when no patient has this id.
            return FindBy(x => x.PAT_Id == id).FirstOrDefault<PAT_Patient>();
        }

        /// <summary>
        /// GetShareId method to retrieve shareId of patient specified by the id
        /// </summary>
        /// <param name="id"></param>
        /// <returns>Share id associated with the particular patient</returns>
        public int GetShareId(int id)
        {
            // Returns 0 when no patient has this id, because FirstOrDefault yields the default
            // int.
            return FindBy(x => x.PAT_Id == id).Select(x => x.PAT_ShareId).FirstOrDefault();
        }

        /// <summary>
        /// Exists method checks if the patient exists or not
        /// </summary>
        /// <param name="obj"></param>
        /// <returns> Boolean value, true if patient exists else false</returns>
        public bool Exists(PAT_Patient obj)
        {
            // Throws if obj is null; only PAT_Id is compared, other fields are ignored.
            var patient = FindBy(x => x.PAT_Id == obj.PAT_Id).FirstOrDefault<PAT_Patient>();
            if (patient != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// GetByDoctorIdInstitutionId method returns the list of patient based on doctor and institution id
        /// </summary>
        /// <param name="docId"></param>
        /// <param name="insId"></param>
        /// <returns> List of patients</returns>
        public List<PAT_Patient> GetByDoctorIdInstitutionId(int docId, int insId, Guid doctorUserId)
        {
            //All patients which belongs to provided Doctor ID and Institution ID from CASE Table
            var patients = myContext.PAT_Patient
                .Where(patient => myContext.CAS_Case
                    .Where(cases => cases.DOC_Id == docId && cases.INS_Id == insId)
                    .Select(cases => cases.PAT_Id)
                    .Contains(patient.PAT_Id)
                    )
                    .Union(
                         // Patient List for Scheduled appointment by the current doctor
                         myContext.PAT_Patient.Where(patient =>
                         myContext.APT_Appointments
                         .Where(apts => apts.DOC_ID == docId && apts.INS_ID == insId)
                         .Select(apts => apts.PAT_ID)
                         .Contains(patient.PAT_Id)
                     )
                    )
                    .Union(
                        // Patient List for Consent by external doctor for the current doctor
                        myContext.PAT_Patient.Where(patient =>
                        myContext.COS_Consent
                        .Where(cons => (cons.SOURCE_DOC_ID == docId || cons.DES_DOC_ID == docId)
                                            && cons.INS_ID == insId)
                        .Select(cons => cons.PAT_ID)
                        .Contains(patient.PAT_Id)
                    )
                    )
               .ToList();
            // Union removes duplicates, so a patient found through a case, an appointment and a
            // consent appears once. All three sources run on myContext, not the base context.
            return patients;
        }

        /// <summary>
        /// Returns the first patient linked to the user id, or null when none is linked.
        /// </summary>
        public PAT_Patient GetByUserId(Guid id)
        {
            return FindBy(x => x.USR_ID == id).FirstOrDefault();
        }

    }

}
