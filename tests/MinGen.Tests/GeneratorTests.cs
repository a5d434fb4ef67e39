/*
 * Runs Generator.initialize on hand-built heads, with the English language file loaded, and checks
 * which heads stay active.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace MinGen.Tests
{
    public class GeneratorTests
    {
        private static readonly string English = Path.Combine(JobTests.Root, "src", "MinGen", "Languages", "English.xml");

        private static Node head(string category, string selects)
        {
            Node n = new Node(category);
            n.addFeature(new Feature(selects, false));
            return n;
        }

        [Fact]
        public void InitializeDeactivatesHeadsAboveTheLowestOfEachHierarchy()
        {
            // Both heads select D. The test expects T, listed first, to be deactivated while V
            // stays active.
            Node t = head("T", "D");
            Node v = head("V", "D");
            new Generator(English).initialize(new List<Node> { t, v }, "C");
            Assert.False(t.active());
            Assert.True(v.active());
        }
    }
}
