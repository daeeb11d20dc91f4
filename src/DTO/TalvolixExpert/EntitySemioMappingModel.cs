/*
 * Describes one link between a therapeutic entity and a semiotic item. It carries ids with their
 * display names, an operator with a value, and strength figures. Every id is nullable, so any of
 * them may be absent.
 */
using System;

namespace JalneLia.DTO.TalvolixExpert
{
    public class EntitySemioMappingModel
    {
        public int Id { get; set; }
        public Nullable<int> LinkForce { get; set; }
        public Nullable<int> Specificity { get; set; }
        public Nullable<int> Sensibility { get; set; }
        public Nullable<int> TherapeuticEntityId { get; set; }
        /// <summary>
        /// Decimal here, while the patient values in the other models are double, so comparing them
        /// needs a conversion.
        /// </summary>
        public Nullable<decimal> Value { get; set; }
        public Nullable<int> SemioId { get; set; }
        public string Operator { get; set; }
        public string TherapeuticEntityName { get; set; }
        public string SemioName { get; set; }
        public bool Inherited { get; set; }
        public Nullable<int> SignId { get; set; }
        public string SignName { get; set; }
        public Nullable<int> SignValueId { get; set; }
        public string SignValueLabel { get; set; }
        public Nullable<System.Guid> UpdatedBy { get; set; }
        public Nullable<System.DateTime> UpdatedDate { get; set; }
        public Nullable<int> DuplicateFromId { get; set; }

    }
}
