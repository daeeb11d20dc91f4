/*
 * Property bag for one version whose read-only Name joins Number and Status.
 */
using System;

namespace JalneLia.DTO.TalvolixExpert
{
    public class VersionModel
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public string Status { get; set; }
        public int? StatusId { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public Guid? UpdatedBy { get; set; }
        public int? DuplicateFromId { get; set; }
        public string Name
        {
            get
            {
                // For example, Number "1.2" and Status "Active" give "1.2 (Active)". A null part
                // becomes empty, so a null Status gives "1.2 ()".
                return (this.Number + " (" + this.Status + ")");
            }
        }
    }
}
