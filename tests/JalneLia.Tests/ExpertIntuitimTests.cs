/*
 * Checks the jobs that read the expert base and the Intuitim service: the current release version,
 * themes in the user's language, the Intuitim viewer address of a new case, and the organs stored
 * near a case's drawing. Tests that touch the database call TestHost.Init first, and the Intuitim
 * tests create a fresh case each time, so they do not depend on one another.
 */
using System;
using System.Configuration;
using System.Linq;
using JalneLia.DTO;
using JalneLia.Services;
using JalneLia.Utils;
using Xunit;
using static JalneLia.Enumerations.EnumerationUtils;

namespace JalneLia.Tests
{
    /// <summary>
    /// Jobs that read the expert knowledge base and the Intuitim 3D service, answered by
    /// stubs/expert.py (data in stubs/expert.json) and stubs/intuitim.py (stubs/intuitim.json).
    /// </summary>
    public class ExpertIntuitimTests
    {
        [Fact]
        public void CurrentReleaseVersionComesFromTheExpertBase()
        {
            // The id written through out here is the one GetVersion looks up next, so the two
            // calls must run in this order.
            Assert.Equal(ResponseCode.Success, new VersionServices().GetCurrentReleaseVersionId(Guid.NewGuid(), out int id));
            Assert.Equal(ResponseCode.Success, new VersionServices().GetVersion(Guid.NewGuid(), id, out var version));
            Assert.Equal((1, "1.0 (Released)"), (id, version.Name));
        }

        [Fact]
        public void ThemesComeInTheUsersLanguageOrTheDefaultOne()
        {
            TestHost.Init();
            Guid token = Guid.NewGuid(), user = Guid.NewGuid();
            new UserProfileServices().CreateUserProfile(new UserProfileModel { UserId = user, Culture = "fr_FR" }, token, out _);
            Assert.Equal(ResponseCode.Success, new ThemeExpertServices().GetThemeExpertByVersion("1", token, user, out var themes));
            // Assert.Equal on sequences compares element by element, so the theme order is checked
            // as well as the names.
            Assert.Equal(new[] { "Cheville", "Avant-pied", "État général" }, themes.Select(t => t.Name));
            new ThemeExpertServices().GetThemeExpertByVersion("1", token, Guid.NewGuid(), out themes);
            Assert.Equal("Ankle", themes[0].Name);
        }

        [Fact]
        public void IntuitimCaseKeepsTheRegisteredTokenForTheViewerAddress()
        {
            TestHost.Init();
            Assert.Equal(ResponseCode.Success, new CaseServices().CreateCaseIntuitim(new CaseModel { Title = "Ankle", PatientId = 1, StatusId = 1 }, out int caseId));
            Assert.Equal(ResponseCode.Success, new CaseServices().CreateIntuitimURL(caseId, out string url));
            // The address is IntuitimClientUrl + "doctor?case=" + token + "&timestamp=12345".
            string prefix = ConfigurationManager.AppSettings["IntuitimClientUrl"] + "doctor?case=";
            Assert.StartsWith(prefix, url);
            Assert.EndsWith("&timestamp=12345", url);
            // The token lies between the prefix and the 16-character suffix. With a 40-character
            // prefix and a 90-character URL, it starts at 40 and is 90 − 40 − 16 = 34 characters
            // long.
            string computed = url.Substring(prefix.Length, url.Length - prefix.Length - "&timestamp=12345".Length);
            // The stored token is the one the Intuitim service registered the case under.
            Assert.Contains("\"token\":\"" + computed + "\"", IntuitimUtils.GetDataStringFromIntuitim(computed));
        }

        [Fact]
        public void OrgansNearTheDrawingAreStoredForTheCase()
        {
            TestHost.Init();
            Assert.Equal(ResponseCode.Success, new CaseServices().CreateCaseIntuitim(new CaseModel { Title = "Ankle", PatientId = 1, StatusId = 1 }, out int caseId));
            var db = new UnitOfWork.UnitOfWork();
            // The case model is built from the stored row, so the organs are computed from what
            // CreateCaseIntuitim saved.
            var organs = IntuitimUtils.UpdateCaseOrgans(new CaseModel(db.CaseRepository.GetById(caseId)), null);
            // stubs/intuitim.json: the drawing lies 8 from ATFL and 14 from CFL, the other organs beyond the radius of 40.
            Assert.Equal(new[] { ("ATFL", 8), ("CFL", 14) }, organs.Select(o => (o.Code, o.Distance)));
            // The rows come back in no set order, so they are sorted by distance, and a null
            // distance counts as 0.
            Assert.Equal(new[] { ("ATFL", 8), ("CFL", 14) }, db.CaseOrganMappingRepository.FindBy(o => o.CAS_Id == caseId).ToList().Select(o => (o.CAO_Code, o.CAO_Distance ?? 0)).OrderBy(o => o.Item2));
            // A new UnitOfWork reads the row, so the check sees the stored flag rather than the
            // entity already loaded through db.
            Assert.Equal("done", new UnitOfWork.UnitOfWork().CaseRepository.GetById(caseId).CAS_IntuitimComputed);
        }
    }
}
