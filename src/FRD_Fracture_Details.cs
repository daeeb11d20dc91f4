/*
 * Entity for one detail row under an FRA_Fracture, storing a string FRD_Value against a
 * SIG_UniqueID and SVA_UniqueID pair, with created and updated stamps.
 */
namespace JalneLia
{
    using System;
    
    public partial class FRD_Fracture_Details
    {
        public long FRD_ID { get; set; }
        /// <summary>
        /// Nullable, so the parent link is optional and FRA_Fracture stays null when no parent is
        /// set.
        /// </summary>
        public Nullable<long> FRA_ID { get; set; }
        public string SIG_UniqueID { get; set; }
        public string SVA_UniqueID { get; set; }
        public string FRD_Value { get; set; }
        public Nullable<System.DateTime> FRD_CreatedOn { get; set; }
        public Nullable<System.Guid> FRD_CreatedBy { get; set; }
        public Nullable<System.DateTime> FRD_UpdatedOn { get; set; }
        public Nullable<System.Guid> FRD_UpdatedBy { get; set; }
    
        public virtual FRA_Fracture FRA_Fracture { get; set; }
    }
}
