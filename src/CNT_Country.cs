/*
 * Describes one country with a data name, a display name and two ISO codes, and lists the patients
 * tied to it. The constructor starts that list empty.
 */
using System;
using System.Collections.Generic;

namespace JalneLia
{
    public class CNT_Country
    {
        public CNT_Country()
        {
            this.PAT_Patient = new HashSet<PAT_Patient>();
        }

        public int CNT_Id { get; set; }
        public string CNT_DataName { get; set; }
        public string CNT_Name { get; set; }
        /// <summary>
        /// These are plain strings, and no length or format is checked here.
        /// </summary>
        public string CNT_Iso { get; set; }
        public string CNT_Iso3 { get; set; }
        public Nullable<System.DateTime> CNT_UpdatedDate { get; set; }
        public Nullable<System.Guid> CNT_UpdatedBy { get; set; }
    
        public virtual ICollection<PAT_Patient> PAT_Patient { get; set; }
    }
}
