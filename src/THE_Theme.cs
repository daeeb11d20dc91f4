/*
 * Entity for a THE_Theme row with a name, order and update stamps, an optional doctor, and its
 * THS_ThemeSign rows, started as an empty HashSet.
 */
namespace JalneLia
{
    using System;
    using System.Collections.Generic;
    
    public partial class THE_Theme
    {
        public THE_Theme()
        {
            this.THS_ThemeSign = new HashSet<THS_ThemeSign>();
        }
    
        public int THE_Id { get; set; }
        public string THE_Name { get; set; }
        public Nullable<System.DateTime> THE_UpdatedDate { get; set; }
        public Nullable<System.Guid> THE_UpdatedBy { get; set; }
        public Nullable<int> THE_Order { get; set; }
        /// <summary>
        /// Nullable, so a theme may have no doctor, in which case DOC_Doctor is null; VER_Id has no
        /// navigation property.
        /// </summary>
        public Nullable<int> DOC_Id { get; set; }
        public Nullable<int> VER_Id { get; set; }
    
        public virtual DOC_Doctor DOC_Doctor { get; set; }
        public virtual ICollection<THS_ThemeSign> THS_ThemeSign { get; set; }
    }
}
