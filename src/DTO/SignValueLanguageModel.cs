/*
 * Empty model with only a parameterless constructor and no members.
 */
using JalneLia.DTO.TalvolixExpert;

namespace JalneLia.DTO
{
    public class SignValueLanguageModel
    {
        public SignValueLanguageModel()
        {

        }
    }
}
