/*
 * Lists the treatment methods chosen for a case therapeutic entity and checks for duplicates,
 * using the base repository's FindBy.
 */
using JalneLia.Repositories.Interfaces;
using System.Collections.Generic;
using System.Linq;
using JalneLia.Common;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    /// <summary>
    /// Chosen Treatment Method Repository
    /// </summary>
    public class ChosenTreatmentMethodRepository : BaseRepository<CTM_ChosenTreatmentMethod>,IChosenTreatmentMethodRepository
    {
        #region Properties

        protected TalvolixPatientDBEntities myContext;

        #endregion
        
        #region Constructors

        /// <summary>
        /// Deafult Constructor
        /// </summary>
        /// <param name="context">Unit of work</param>
        public ChosenTreatmentMethodRepository(DbContext context) : base(context)
        {
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion        
                
        #region Public Methods

        /// <summary>
        /// The id is a CET_Id, not a method id; every method chosen for that entity is returned, or
        /// an empty list if there are none.
        /// </summary>
        public List<CTM_ChosenTreatmentMethod> GetByEntityId(int id)
        {
            return FindBy(x=>x.CET_Id==id).ToList();
        }

        /// <summary>
        /// The pair, not a row id, decides duplicates: entity 4 with treatment 9 exists only if one
        /// row holds 4 and 9 together.
        /// </summary>
        public bool Exists(CTM_ChosenTreatmentMethod obj)
        {
            if (FindBy(x => x.CET_Id == obj.CET_Id && x.THT_Id==obj.THT_Id).FirstOrDefault()!=null)
                return true;

               return false;
        }

        #endregion
    }
}
