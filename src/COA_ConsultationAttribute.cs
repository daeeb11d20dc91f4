/*
 * Stores one numeric attribute of a consultation, keyed by CON_Id together with SIG_Id and SEM_Id.
 * It is ordered by the optional COA_Order and carries a general health flag.
 */
using System;

namespace JalneLia
{
    public class COA_ConsultationAttribute
    {
        public int COA_Id { get; set; }
        /// <summary>
        /// Nullable, so a missing value reads as null rather than 0.
        /// </summary>
        public Nullable<double> COA_Value { get; set; }
        public Nullable<System.DateTime> COA_UpdatedDate { get; set; }
        public Nullable<System.Guid> COA_UpdatedBy { get; set; }
        public Nullable<int> COA_Order { get; set; }
        public int CON_Id { get; set; }
        public int SIG_Id { get; set; }
        public int SEM_Id { get; set; }
        public bool COA_GeneralHealthFlag { get; set; }
        public Nullable<int> COA_ThemeExpertId { get; set; }
    
        public virtual CON_Consultation CON_Consultation { get; set; }
    }
}
