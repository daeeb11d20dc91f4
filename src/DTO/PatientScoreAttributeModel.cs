/*
 * Copies a stored patient score row into a model. Name, CalculationRule, CalculationRuleLabel and
 * ClassCSS, which ScoreModel also carries, are not set by the constructor. They stay null until a
 * caller fills them.
 */
using System;
using JalneLia.Repositories.Interfaces.TalvolixExpert;
using JalneLia.DTO.TalvolixExpert;

namespace JalneLia.DTO
{
    public class PatientScoreAttributeModel
    {
        public PatientScoreAttributeModel() { }

        /// <summary>
        /// Reads entity's members directly, so a null entity throws NullReferenceException. The
        /// score's identity comes across only as ScoreId.
        /// </summary>
        public PatientScoreAttributeModel(PSA_PatientScoreAttribute entity)
        {
            this.Id = entity.PSA_Id;
            this.Value = entity.PSA_Value;
            this.PatientId = entity.PAT_Id;
            this.UpdatedDate = entity.PSA_UpdatedDate;
            this.UpdatedBy = entity.PSA_UpdatedBy;
            this.Order= entity.PSA_Order;
            this.Version = entity.VER_Id;
            this.DuplicateFromId = entity.PSA_DuplicateFromId;
            this.ScoreId = entity.SCO_Id;
        }

        public int Id { get; set; }
        public Nullable<double> Value { get; set; }
        public int PatientId { get; set; }
        public int ScoreId { get; set; }
        public Nullable<System.DateTime> UpdatedDate { get; set; }
        public Nullable<System.Guid> UpdatedBy { get; set; }
        public Nullable<int> Order { get; set; }
        public int Version { get; set; }
        public Nullable<int> DuplicateFromId { get; set; }
        public string Name { get; set; }
        public string CalculationRule { get; set; }
        public string CalculationRuleLabel { get; set; }
        public string ClassCSS { get; set; }
    }
}
