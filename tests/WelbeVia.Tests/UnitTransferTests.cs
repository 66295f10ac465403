/*
 * Checks UnitTransfer against fixed values. Temperatures are given in Celsius and converted for
 * unit type 0 (°C), 1 (°F) or 2 (K). Distances are given in tenths of a metre and converted for
 * type 0 (m) or 1 (in). The last test checks what comes back for unit types outside those.
 */
using System.Globalization;
using System.Threading;
using WelbeVia;
using Xunit;

namespace WelbeVia.Tests
{
    public class UnitTransferTests
    {
        public UnitTransferTests()
        {
            // The constructor runs before each test, and the invariant culture makes formatted
            // numbers use a dot, so strings like "37.0°C" match on any machine.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void TemperatureConvertsEachWayWithItsUnit()
        {
            Assert.Equal("37.0°C", UnitTransfer.TempTransferS(37, 0));
            Assert.Equal("98.6°F", UnitTransfer.TempTransferS(37, 1));
            // Kelvin adds 273.15, so 37 gives 310.15, which is expected here as 310.1.
            Assert.Equal("310.1K", UnitTransfer.TempTransferS(37, 2));
            Assert.Equal(98.6f, UnitTransfer.TempTransferF(37, 1), 3);
            Assert.Equal(37f, UnitTransfer.TempTransferToC(98.6f, 1), 3);
            Assert.Equal(37f, UnitTransfer.TempTransferToC(UnitTransfer.TempTransferF(37, 2), 2), 3);
            Assert.Equal("98.6°F", UnitTransfer.TempTransferTempS(98.6, 1));
            Assert.Equal("K", UnitTransfer.GetTempUnit(2));
        }

        [Fact]
        public void DistanceConvertsFromTenthsOfAMetre()
        {
            Assert.Equal("2.5m", UnitTransfer.DistanceTransfer(25, 0));
            // 25 tenths is 2.5 m, and 2.5 / 0.0254 is about 98.43 inches, which is expected with
            // one decimal as 98.4.
            Assert.Equal("98.4in", UnitTransfer.DistanceTransfer(25, 1));
            Assert.Equal("98.4", UnitTransfer.DistanceTransferWithoutUnit(25, 1));
            Assert.Equal(2.5f, UnitTransfer.DistanceTransferF(25, 0), 3);
            Assert.Equal(2.5, UnitTransfer.DistanceReverseTransferF(98.4251967, 1), 3);
            Assert.Equal("in", UnitTransfer.GetDistanceUnit(1));
        }

        [Fact]
        public void UnknownUnitTypesGiveNoValue()
        {
            // Temperature type 3 and distance type 2 are unknown, and each return kind has its own
            // fallback: float.MinValue for the conversion to Celsius, 0 for other floats and an
            // empty string for text.
            Assert.Equal(float.MinValue, UnitTransfer.TempTransferToC(20, 3));
            Assert.Equal(0f, UnitTransfer.TempTransferF(20, 3));
            Assert.Equal("", UnitTransfer.TempTransferS(20, 3));
            Assert.Equal("", UnitTransfer.GetTempUnit(-1));
            Assert.Equal("", UnitTransfer.DistanceTransfer(25, 2));
            Assert.Equal(0f, UnitTransfer.DistanceTransferF(25, 2));
            Assert.Equal("", UnitTransfer.GetDistanceUnit(2));
        }
    }
}
