using System;

namespace JalneLia
{
    /// <summary>
    /// Records one treatment method, by THT_Id, chosen under a case therapeutic entity keyed by
    /// CET_Id, with nullable update stamps.
    /// </summary>
    public class CTM_ChosenTreatmentMethod
    {
        public int CTM_Id { get; set; }
        public int CET_Id { get; set; }
        public int THT_Id { get; set; }
        public Nullable<System.DateTime> CTM_UpdatedDate { get; set; }
        public Nullable<System.Guid> CTM_UpdatedBy { get; set; }
    
        public virtual CET_CaseTherapeuticEntity CET_CaseTherapeuticEntity { get; set; }
    }
}
