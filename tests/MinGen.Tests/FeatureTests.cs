/*
 * Tests the Feature type on its own. Each test builds features from notation text wrapped in a
 * Feature element, then asserts what the parsed notation yields and how two features change each
 * other through agreement.
 */
using System;
using System.Xml;
using Xunit;

namespace MinGen.Tests
{
    public class FeatureTests
    {
        private static Feature parse(string text)
        {
            XmlDocument doc = new XmlDocument();
            // The text becomes the element's inner content. An empty string therefore gives an
            // empty Feature element, which the constructor rejects with the message checked below.
            doc.LoadXml("<Feature>" + text + "</Feature>");
            return new Feature(doc.DocumentElement);
        }

        [Fact]
        public void NotationSetsInterpretabilityStrengthAndValue()
        {
            Feature raise = parse("uD*");
            Assert.Equal("D", raise.getName());
            Assert.True(raise.needsChecking());
            Assert.Equal(STRENGTH.REMERGE_MAXIMAL, raise.strength());

            Assert.Equal(STRENGTH.ADJOIN_MINIMAL, parse("uV**").strength());

            Feature unvalued = parse("ucase:");
            Assert.True(unvalued.needsValuing());
            Assert.False(unvalued.selectional());
            Assert.True(new Feature("V", false, false).selectional());

            Feature valued = parse("case:Nom");
            Assert.False(valued.needsChecking());
            Assert.False(valued.needsValuing());
            Assert.Equal("Nom", valued.getValue());
            Assert.Equal(STRENGTH.WEAK, valued.strength());

            Exception e = Assert.Throws<Exception>(() => parse(""));
            Assert.Equal("Invalid feature: ", e.Message);
        }

        [Fact]
        public void ProbeValuesAndChecksOneGoalOnly()
        {
            // Only the probe carries a value. After agreement in both directions, the goal takes
            // Nom and neither side still needs checking.
            Feature probe = parse("ucase:Nom");
            Feature goal = parse("ucase:");
            Assert.True(probe.agreeable(goal));
            probe.agree(goal);
            goal.agree(probe);
            Assert.Equal("Nom", goal.getValue());
            Assert.False(goal.needsChecking());
            Assert.False(probe.needsChecking());

            // Once the probe is checked, it is no longer agreeable, so it cannot agree with a
            // second unvalued goal.
            Feature second = parse("ucase:");
            Assert.False(probe.agreeable(second));
        }
    }
}
