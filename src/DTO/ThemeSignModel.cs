/*
 * Copies a stored theme-sign link into a model that ties a semiotic item to a theme, with an
 * order.
 */
using System;

namespace JalneLia.DTO
{
    public class ThemeSignModel
    {

        public ThemeSignModel() { }

        public ThemeSignModel(THS_ThemeSign c)
        {
            this.Id = c.THS_Id;
            this.SemioticId = c.SEM_Id;
            // Read through the THE_Theme object, which must be non-null or the constructor throws
            // NullReferenceException.
            this.ThemeId = c.THE_Theme.THE_Id;
            this.UpdatedDate = c.THS_UpdatedDate;
            this.UpdatedBy = c.THS_UpdatedBy;
            this.Order = c.THS_Order;
        }
        public int Id { get; set; }
        public Nullable<int> SemioticId { get; set; }
        public Nullable<int> ThemeId { get; set; }
        public Nullable<System.DateTime> UpdatedDate { get; set; }
        public Nullable<System.Guid> UpdatedBy { get; set; }
        public Nullable<int> Order { get; set; }
    }
}
