/*
 * Contract for six score calculations that share one shape: each takes string answers keyed by
 * string, plus a version number, and returns named double results.
 */
using System.Collections.Generic;

namespace JalneLia.Repositories.Interfaces
{
    /// <summary>
    /// This is not a repository: unlike its neighbours, it has no IBaseRepository parent and no
    /// database type.
    /// </summary>
    public interface ISignValueParameterBusiness
    {
        Dictionary<string, double> GetSF12Score(Dictionary<string, string> dictionary, int version);
        Dictionary<string, double> GetFAOSPainScore(Dictionary<string, string> dictionary, int version);
        Dictionary<string, double> GetFAOSDailyScore(Dictionary<string, string> dictionary, int version);
        Dictionary<string, double> GetFAOSSportsScore(Dictionary<string, string> dictionary, int version);
        Dictionary<string, double> GetFAOSQualityScore(Dictionary<string, string> dictionary, int version);
        Dictionary<string, double> GetFAOSOtherScore(Dictionary<string, string> dictionary, int version);
    }
}
