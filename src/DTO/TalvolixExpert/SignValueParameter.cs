/*
 * Holds a parameter of a sign value, either numeric or text. The copy constructor duplicates all
 * seven fields from another instance.
 */
using System;

namespace JalneLia.DTO.TalvolixExpert
{
    public class SignValueParameter
    {
        public SignValueParameter() { }

        /// <summary>
        /// Every field is a value type or an immutable string, so later changes to the copy's
        /// properties leave the source alone. A null argument throws NullReferenceException.
        /// </summary>
        public SignValueParameter(SignValueParameter dbModel)
        {
            this.Id = dbModel.Id;
            this.SignValueId = dbModel.SignValueId;
            this.TechnicalId = dbModel.TechnicalId;
            this.Comment = dbModel.Comment;
            this.NumericalValue = dbModel.NumericalValue;
            this.TextValue = dbModel.TextValue;
            this.Version = dbModel.Version;
        }
        public int Id { get; set; }
        public Nullable<int> SignValueId { get; set; }
        public string TechnicalId { get; set; }
        public string Comment { get; set; }
        public Nullable<double> NumericalValue { get; set; }
        public string TextValue { get; set; }
        public Nullable<int> Version { get; set; }
    }
}
