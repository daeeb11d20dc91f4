/*
 * Entity for a THS_ThemeSign row with a nullable order and update stamps; the nullable THE_Id
 * links to THE_Theme, while SEM_Id has no navigation property.
 */
namespace JalneLia
{
    using System;
    
    public partial class THS_ThemeSign
    {
        public int THS_Id { get; set; }
        public Nullable<System.DateTime> THS_UpdatedDate { get; set; }
        public Nullable<System.Guid> THS_UpdatedBy { get; set; }
        public Nullable<int> THS_Order { get; set; }
        public Nullable<int> THE_Id { get; set; }
        public Nullable<int> SEM_Id { get; set; }
    
        public virtual THE_Theme THE_Theme { get; set; }
    }
}
