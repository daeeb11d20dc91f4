/*
 * Flat model of a PRO_Prosthetic row with a slot for its detail lines.
 */
using System;
using System.Collections.Generic;

namespace JalneLia.DTO
{
    public class ProstheticModel
    {
        public long Id { get; set; }
        public string SignUniqueId { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Guid? UpdatedBy { get; set; }
        /// <summary>
        /// The entity constructor does not load details, so this list is null until the caller
        /// assigns it.
        /// </summary>
        public List<ProstheticDetailsModel> ProstheticDetails { get; set; }

        public ProstheticModel()
        {

        }

        public ProstheticModel(PRO_Prosthetic prosthetic)
        {
            Id = prosthetic.PRO_ID;
            SignUniqueId = prosthetic.SIG_UniqueID;
            CreatedOn = prosthetic.PRO_CreatedOn;
            CreatedBy = prosthetic.PRO_CreatedBy;
            UpdatedBy = prosthetic.PRO_UpdatedBy;
            UpdatedOn = prosthetic.PRO_UpdatedOn;
        }
    }
}
