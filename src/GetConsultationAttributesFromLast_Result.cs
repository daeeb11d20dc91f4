/*
 * Row shape returned by the context's GetConsultationAttributesFromLast function import, with
 * COA_-prefixed columns plus CON_Id, SIG_Id and SEM_Id keys; it has no navigation properties, so
 * no related rows load with it.
 */
namespace JalneLia
{
    using System;
    
    public partial class GetConsultationAttributesFromLast_Result
    {
        public int COA_Id { get; set; }
        public Nullable<double> COA_Value { get; set; }
        public Nullable<System.DateTime> COA_UpdatedDate { get; set; }
        public Nullable<System.Guid> COA_UpdatedBy { get; set; }
        public Nullable<int> COA_Order { get; set; }
        public int CON_Id { get; set; }
        public int SIG_Id { get; set; }
        public int SEM_Id { get; set; }
        public bool COA_GeneralHealthFlag { get; set; }
        public Nullable<int> COA_ThemeExpertId { get; set; }
    }
}
