/*
 * Exercises TCPIP directly against the PLC process run by the Plc fixture, with a new connection
 * for each test that Dispose closes. The tests pin the S5TIME and counter encodings, bit
 * addressing, round trips of read values, the splitting of large transfers and a failing connect.
 */
using System;
using System.Linq;
using Callaren.CF.Communication.S7Connector;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules of the library that reading and writing rest on, against the stand-in PLC.
    /// </summary>
    [Collection("PLC")]
    public class LibraryTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test opens its own connection.
        /// </summary>
        readonly Base plc = new TCPIP(Plc.IP, Plc.Port, 5000, TypeSeries.S300);

        public void Dispose()
        {
            plc.Close();
        }

        [Fact]
        public void S5TimeTakesTheFinestBaseAndCounterIsBcd()
        {
            plc.AG_Write(5, 0, MemmoryTypes.DATABLOCK, new[] {
                new S5Time(TimeSpan.FromMilliseconds(990)), new S5Time(TimeSpan.FromSeconds(10)),
                new S5Time(TimeSpan.FromSeconds(100)), new S5Time(TimeSpan.FromSeconds(9990)) });
            plc.AG_Write(5, 8, MemmoryTypes.DATABLOCK, new[] { new Counter(123) });

            // The top digit of each S5TIME word shows the chosen base: 990 ms as 99 × 10 ms, 10 s
            // as 100 × 100 ms, 100 s as 100 × 1 s and 9990 s as 999 × 10 s. 0x0123 is the BCD
            // counter.
            Assert.Equal(new ushort[] { 0x0099, 0x1100, 0x2100, 0x3999, 0x0123 }, plc.AG_Read(5, 0, 5, DataTypes.WORD, MemmoryTypes.DATABLOCK));
            Assert.Equal(new[] { "00:00:00.9900000", "00:00:10", "00:01:40", "02:46:30" },
                ((S5Time[])plc.AG_Read(5, 0, 4, DataTypes.S5TIME, MemmoryTypes.DATABLOCK)).Select(t => t.ToString()));
            Assert.Equal(123, ((Counter[])plc.AG_Read(5, 8, 1, DataTypes.COUNTER, MemmoryTypes.DATABLOCK))[0].Value);
            // 10000 s needs 1000 units of the largest base, which is more than three digits hold.
            Assert.Throws<ArgumentOutOfRangeException>(() => plc.AG_Write(5, 0, MemmoryTypes.DATABLOCK, new[] { new S5Time(TimeSpan.FromSeconds(10000)) }));
            Assert.Throws<ArgumentOutOfRangeException>(() => plc.AG_Write(5, 0, MemmoryTypes.DATABLOCK, new[] { new Counter(1000) }));
        }

        [Fact]
        public void BitsAreAddressedByBitAndBoolBlockGivesEightABytes()
        {
            plc.AG_Write(6, 0, MemmoryTypes.DATABLOCK, new byte[] { 0, 0 });
            // Bits 3 and 9 are set, and bit 10 is set and then cleared, so byte 0 is 0x08 and byte
            // 1 is 0x02.
            plc.AG_Write(6, 3, MemmoryTypes.DATABLOCK, true);
            plc.AG_Write(6, 9, MemmoryTypes.DATABLOCK, true);
            plc.AG_Write(6, 10, MemmoryTypes.DATABLOCK, true);
            plc.AG_Write(6, 10, MemmoryTypes.DATABLOCK, false);

            Assert.Equal(new byte[] { 0x08, 0x02 }, plc.AG_Read(6, 0, 2, DataTypes.BYTE, MemmoryTypes.DATABLOCK));
            // Eight bits from bit 3 run to bit 10, so only the first (bit 3) and the seventh (bit
            // 9) are true.
            Assert.Equal(new[] { true, false, false, false, false, false, true, false }, plc.AG_Read(6, 3, 8, DataTypes.BOOL, MemmoryTypes.DATABLOCK));
            bool[] block = (bool[])plc.AG_Read(6, 0, 2, DataTypes.BOOLBLOCK, MemmoryTypes.DATABLOCK);
            Assert.Equal(16, block.Length);
            Assert.Equal(new[] { 3, 9 }, Enumerable.Range(0, 16).Where(i => block[i]));
        }

        [Fact]
        public void WhatIsReadWritesBackTheSameBytes()
        {
            // The bytes are written as bytes and read back through CHAR, DATE, TIME_OF_DAY and six
            // BOOL bits from bit 58. Together these cover bytes 0 to 6 and bits 2 to 7 of byte 7.
            byte[] raw = { 0x41, 0x2A, 0x51, 0x05, 0x26, 0x5C, 0x00, 0xA4 };
            plc.AG_Write(8, 0, MemmoryTypes.DATABLOCK, raw);
            var reads = new (DataTypes Type, int Start, short Count)[] {
                (DataTypes.CHAR, 0, 1), (DataTypes.DATE, 1, 1), (DataTypes.TIME_OF_DAY, 3, 1), (DataTypes.BOOL, 58, 6) };
            Array[] values = reads.Select(r => (Array)plc.AG_Read(8, r.Start, r.Count, r.Type, MemmoryTypes.DATABLOCK)).ToArray();
            // Zeroing first means the final read can match only through what the typed writes put
            // back.
            plc.AG_Write(8, 0, MemmoryTypes.DATABLOCK, new byte[8]);
            for (int i = 0; i < reads.Length; i++)
                plc.AG_Write(8, reads[i].Start, MemmoryTypes.DATABLOCK, values[i]);
            Assert.Equal(raw, plc.AG_Read(8, 0, 8, DataTypes.BYTE, MemmoryTypes.DATABLOCK));
        }

        [Fact]
        public void CountLargerThanOnePduIsSplit()
        {
            // 2500 words make 5000 bytes, which Transfer splits into several jobs unless the PDU
            // exceeds 5018 bytes. Distinct values show that the pieces join without a gap or an
            // overlap.
            ushort[] values = Enumerable.Range(0, 2500).Select(i => (ushort)(i * 7)).ToArray();
            plc.AG_Write(7, 1, MemmoryTypes.DATABLOCK, values);
            Assert.Equal(values, plc.AG_Read(7, 1, 2500, DataTypes.WORD, MemmoryTypes.DATABLOCK));
        }

        [Fact]
        public void ConnectingWhereNothingListensThrows()
        {
            // Nothing listens on port 1, so the connect fails, either refused at EndConnect or by
            // timeout after 2000 ms.
            Assert.ThrowsAny<Exception>(() => new TCPIP(Plc.IP, 1, 2000, TypeSeries.S300));
        }
    }
}
