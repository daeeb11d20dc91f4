/*
 * Copies a CFM_ClinicalSignFootModel row into a flat model tied to a clinical sign record through
 * ClsId. The three Intuitim strings and the type are carried over unchanged with their audit
 * fields; nothing here parses or checks them.
 */
using System;

namespace JalneLia.DTO
{
    public class ClinicalSignsFootModel
    {
        public long Id { get; set; }
        /// <summary>
        /// Matches ClinicalSignsModel.Id, since both come from a CLS_ID column.
        /// </summary>
        public long ClsId { get; set; }
        public string Type { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public Guid? UpdatedBy { get; set; }
        /// <summary>
        /// Copied verbatim from the row; IntuitimOrganModel in this namespace is a separate shape
        /// and is not built from these strings here.
        /// </summary>
        public string IntuitimToken { get; set; }
        public string IntuitimComputed { get; set; }
        public string UniqueId { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string IntuitimOutput { get; set; }

        /// <summary>
        /// Leaves all members at their defaults, so the ids are 0 and every string and nullable
        /// field is null.
        /// </summary>
        public ClinicalSignsFootModel()
        {

        }

        public ClinicalSignsFootModel(CFM_ClinicalSignFootModel cfm)
        {
            Id = cfm.CFM_ID;
            ClsId = cfm.CLS_ID;
            Type = cfm.CFM_Type;
            IntuitimToken = cfm.CFM_IntuitimToken;
            IntuitimComputed = cfm.CFM_IntuitimComputed;
            UpdatedOn = cfm.CFM_UpdatedOn;
            UpdatedBy = cfm.CFM_UpdatedBy;
            UniqueId = cfm.CFM_UniqueId;
            CreatedBy = cfm.CFM_CreatedBy;
            CreatedOn = cfm.CFM_CreatedOn;
            IntuitimOutput = cfm.CFM_IntuitimOutput;
        }
    }
}
