/*
 * Carries four organ fields copied out of an ORD_OrganDetails by the second constructor. The
 * parameterless constructor leaves them at their defaults.
 */
using System;

public class Orga
{
    #region Constructor
    public Orga()
    { }

    /// <summary>
    /// A null organ throws NullReferenceException on the first member read.
    /// </summary>
    public Orga(JalneLia.ORD_OrganDetails organ)
    {
        ThesaurusId = organ.THE_ID;
        ByWhom = organ.ORD_CreatorRole;
        CreatedBy = organ.ORD_CreatedBy;
        Type = organ.ORD_Type;
    }
    #endregion
    #region Properties

    public long ThesaurusId { get; set; }
    public string ByWhom { get; set; }
    public Guid? CreatedBy { get; set; }
    public string Type { get; set; }
    #endregion
}
