/*
 * Checks Emission's lists: each standard entry is found again after a round trip through
 * hundredths, a value outside the table gives -1, and the custom list runs from 0.00 to 1.00 in
 * steps of 0.01.
 */
using System;
using Xunit;

namespace WelbeVia.Tests
{
    public class EmissionTests
    {
        [Fact]
        public void StandardEntryIsFoundAgainFromItsStoredHundredths()
        {
            string[] names = Emission.GetStandradEmissions();
            Assert.NotEmpty(names);
            for (int i = 0; i < names.Length; i++)
            {
                // Stored as the panels store it (hundredths), read back as they read it.
                int stored = (int)Math.Round(Emission.getStandradEmission(i) * 100);
                Assert.Equal(i, Emission.getStandradEmissionIndex(stored / 100.0f));
            }
        }

        [Fact]
        public void ValueNotInTheTableGivesMinusOne()
        {
            Assert.Equal(-1, Emission.getStandradEmissionIndex(0.5f));
        }

        [Fact]
        public void CustomListIndexIsTheValueInHundredths()
        {
            string[] custom = Emission.GetCustomEmissions();
            Assert.Equal(101, custom.Length);
            for (int i = 0; i < custom.Length; i++)
            {
                Assert.Equal(i, (int)Math.Round(double.Parse(custom[i]) * 100));
            }
        }
    }
}
