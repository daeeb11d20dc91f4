/*
 * Entity for one detail row under an SPR_Sprain, storing a string SPD_Value against a SIG_UniqueID
 * and SVA_UniqueID pair, with created and updated stamps.
 */
namespace JalneLia
{
    using System;
    
    public partial class SPD_Sprain_Details
    {
        public long SPD_ID { get; set; }
        /// <summary>
        /// Nullable parent key, so SPR_Sprain is null for a detail row with no parent.
        /// </summary>
        public Nullable<long> SPR_ID { get; set; }
        public string SIG_UniqueID { get; set; }
        public string SVA_UniqueID { get; set; }
        public string SPD_Value { get; set; }
        public Nullable<System.DateTime> SPD_CreatedOn { get; set; }
        public Nullable<System.Guid> SPD_CreatedBy { get; set; }
        public Nullable<System.DateTime> SPD_UpdatedOn { get; set; }
        public Nullable<System.Guid> SPD_UpdatedBy { get; set; }
    
        public virtual SPR_Sprain SPR_Sprain { get; set; }
    }
}
