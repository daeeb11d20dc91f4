using System;

namespace JalneLia
{
    /// <summary>
    /// Records one file attached to a consultation, keyed by CON_Id, with a short name, a long name
    /// and an optional date.
    /// </summary>
    public class COT_ConsultationAttachment
    {
        public int COT_Id { get; set; }
        public int CON_Id { get; set; }
        public string COT_Filename { get; set; }
        public string COT_Longname { get; set; }
        public Nullable<System.DateTime> COT_Date { get; set; }
    
        public virtual CON_Consultation CON_Consultation { get; set; }
    }
}
