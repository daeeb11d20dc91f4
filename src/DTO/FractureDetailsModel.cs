/*
 * Copies one FRD_Fracture_Details row, a single value line of a fracture record, into a flat
 * model. The row's sign unique id, value unique id and value text are kept as strings beside the
 * audit fields.
 */
using System;

namespace JalneLia.DTO
{
    public class FractureDetailsModel
    {
        public long Id { get; set; }
        public string SignUniqueId { get; set; }
        public string SignValueUniqueId { get; set; }
        /// <summary>
        /// Kept as a string exactly as stored; no type conversion is done.
        /// </summary>
        public string FractureValue { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Guid? UpdatedBy { get; set; }

        /// <summary>
        /// Leaves Id at 0 and every string and nullable audit field null.
        /// </summary>
        public FractureDetailsModel()
        {

        }

        /// <summary>
        /// FractureModel's entity constructor calls this once for each row in FRD_Fracture_Details.
        /// </summary>
        public FractureDetailsModel(FRD_Fracture_Details fractureDetails)
        {
            Id = fractureDetails.FRD_ID;
            SignUniqueId = fractureDetails.SIG_UniqueID;
            SignValueUniqueId = fractureDetails.SVA_UniqueID;
            FractureValue = fractureDetails.FRD_Value;
            CreatedOn = fractureDetails.FRD_CreatedOn;
            CreatedBy = fractureDetails.FRD_CreatedBy;
            UpdatedOn = fractureDetails.FRD_UpdatedOn;
            UpdatedBy = fractureDetails.FRD_UpdatedBy;
        }
    }
}
