/*
 * Contract for ScoreModel lookups, plus Eval, which turns named double inputs into a single double
 * for one score id.
 */
using JalneLia.DTO.TalvolixExpert;
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces.TalvolixExpert
{
    public interface IScoreBusiness
    {
        ScoreModel GetById(int Id, string language);

        List<ScoreModel> GetScoreAttributes(int version, string language);

        List<ScoreModel> GetOrigins(int scoreId, int version, string language);
        double Eval(int scoreId, IDictionary<string, double> values);
    }
}
