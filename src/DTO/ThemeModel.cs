/*
 * Copies a stored theme row into a model of seven fields, each of which can hold null except Id.
 */
using System;

namespace JalneLia.DTO
{
    public class ThemeModel
    {

        public ThemeModel() { }

        /// <summary>
        /// Throws NullReferenceException when c is null, since it reads c's members directly.
        /// </summary>
        public ThemeModel(THE_Theme c)
        {
            this.Id = c.THE_Id;
            this.Name = c.THE_Name;
            this.DoctorId = c.DOC_Id;
            this.UpdatedDate = c.THE_UpdatedDate;
            this.UpdatedBy = c.THE_UpdatedBy;
            this.Order = c.THE_Order;
            this.VersionId = c.VER_Id;
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public Nullable<System.DateTime> UpdatedDate { get; set; }
        public Nullable<System.Guid> UpdatedBy { get; set; }
        public Nullable<int> Order { get; set; }
        public Nullable<int> DoctorId { get; set; }
        public Nullable<int> VersionId { get; set; }
    }
}
