/*
 * Each test builds model objects directly, with no store or server, and checks their computed
 * results.
 */
using System.Collections.Generic;
using System.Linq;
using FenroRen.Template.Extend;
using FenroRen.Template.Model;
using Xunit;

namespace Client.Tests.Core
{
    /// <summary>
    /// Measurement-point model: id normalising, range, display texts and the id comparer.
    /// </summary>
    public class TemplateModelTests
    {
        [Fact]
        public void IdWithLeadingZerosIsStoredAsNumber()
        {
            // A numeric id loses its leading zero, so "076010" becomes "76010". An id with a
            // letter, "A01", is kept as written.
            Assert.Equal("76010", new Mete("offline", "076010").Id);
            Assert.Equal("A01", new Mete("x", "A01").Id);
        }

        [Fact]
        public void RangeIncludesBothBounds()
        {
            Range range = new Range { Min = 0, Max = 10 };
            Assert.True(range.IsIn(0) && range.IsIn(10));
            Assert.False(range.IsIn(10.5));
            // A range whose Min is above its Max contains nothing, not even 3, which lies between
            // the two values.
            Assert.False(new Range { Min = 5, Max = 1 }.IsIn(3));
        }

        [Fact]
        public void MeteRefTextsFollowIdAndRange()
        {
            MeteRef mete = new MeteRef("Fan", "12") { ValueRange = new Range { Min = 0, Max = 100 } };
            Assert.Equal("(12) Fan", mete.DisplayName);
            Assert.Equal("(0～100)", mete.RangeText);
            // Id "0" gives an empty display name instead of "(0) Off".
            Assert.Equal("", new MeteRef("Off", "0").DisplayName);
        }

        [Fact]
        public void ComparerMatchesById()
        {
            MeteEqualityComparer comparer = new MeteEqualityComparer();
            Assert.True(comparer.Equals(new MeteRef("a", "5"), new MeteRef("b", "5")));
            // Unlike object.Equals, this comparer treats two nulls as unequal. Among the
            // candidates, only the one with id 6 is missing from used.
            Assert.False(comparer.Equals(null, null));
            List<MeteRef> used = new List<MeteRef> { new MeteRef("a", "5") };
            Assert.Single(new[] { new MeteRef("c", "5"), new MeteRef("d", "6") }, m => !used.Contains(m, comparer));
        }
    }
}
