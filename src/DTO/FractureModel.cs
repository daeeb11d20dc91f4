/*
 * Flat model of an FRA_Fracture row together with its detail lines, plus slots for surgeries and
 * conservative treatments. The entity constructor copies the audit columns and builds
 * FractureDetails from the entity's detail collection. Surgery and ConservativeTreatment are left
 * null for the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalneLia.DTO
{
    public class FractureModel
    {
        public long Id { get; set; }
        public string SignUniqueId { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Guid? UpdatedBy { get; set; }
        /// <summary>
        /// Unlike the sprain and prosthetic models, this list is filled by the entity constructor.
        /// </summary>
        public List<FractureDetailsModel> FractureDetails { get; set; }
        /// <summary>
        /// No constructor sets these two lists, so they are null until assigned.
        /// </summary>
        public List<SurgeryModel> Surgery { get; set; }
        public List<ConservativeTreatmentModel> ConservativeTreatment { get; set; }

        public FractureModel()
        {

        }

        public FractureModel(FRA_Fracture fracture)
        {
            Id = fracture.FRA_ID;
            SignUniqueId = fracture.SIG_UniqueID;
            CreatedOn = fracture.FRA_CreatedOn;
            CreatedBy = fracture.FRA_CreatedBy;
            UpdatedBy = fracture.FRA_UpdatedBy;
            UpdatedOn = fracture.FRA_UpdatedOn;
            // Builds one FractureDetailsModel per row with LINQ; Select requires
            // FRD_Fracture_Details to be non-null. An empty collection gives an empty list.
            FractureDetails = fracture.FRD_Fracture_Details.Select(e => new FractureDetailsModel(e)).ToList();
        }

    }
}
