/*
 * Checks the COM wrapper against the PLC process run by the Plc fixture. Each test gets a fresh
 * wrapper connected in the constructor, writes values of several types as strings and reads them
 * back. It also checks that a value that does not parse makes a write return false.
 */
using Callaren.CF.Communication;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the COM wrapper does, used through its interface as a COM caller does.
    /// </summary>
    [Collection("PLC")]
    public class ComInteropTests
    {
        readonly IS7Connector_ComInterop plc = new S7Connector_ComInterop();

        public ComInteropTests()
        {
            plc.Set_Licence("nur Demo");
            plc.TCPIP(5000, Plc.IP, "01.00", "01.02");
        }

        [Fact]
        public void WritesReadBack()
        {
            Assert.True(plc.ag_WriteB("4", "0", "171", "D"));
            Assert.True(plc.ag_WriteW("4", "2", "-2", "D"));
            Assert.True(plc.ag_WriteF("4", "4", "2.5", "D"));
            Assert.True(plc.ag_WriteS("4", "8", "PLC", "D"));
            Assert.True(plc.ag_WriteX("4", "12", "1", "M", "3"));

            Assert.Equal(new byte[] { 171 }, plc.ag_Read("4", "1", "0", "B", "D"));
            Assert.Equal(new short[] { -2 }, plc.ag_Read("4", "1", "2", "I", "D"));
            // The same word read as W shows the unsigned view of -2.
            Assert.Equal(new ushort[] { 65534 }, plc.ag_Read("4", "1", "2", "W", "D"));
            Assert.Equal(new float[] { 2.5f }, plc.ag_Read("4", "1", "4", "F", "D"));
            Assert.Equal("PLC".ToCharArray(), plc.ag_Read("4", "3", "8", "C", "D"));
            // Bit address 98 is byte 12, bit 2, so the two bits read end at bit 3, which was
            // written as 1.
            Assert.Equal(new[] { false, true }, plc.ag_Read("4", "2", "98", "X", "M"));
        }

        [Fact]
        public void WriteOfAValueThatDoesNotParseIsFalse()
        {
            Assert.False(plc.ag_WriteW("4", "2", "x", "D"));
            // 256 is one more than a byte holds.
            Assert.False(plc.ag_WriteB("4", "0", "256", "D"));
        }
    }
}
