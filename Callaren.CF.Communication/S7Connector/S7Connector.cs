using System;

namespace Callaren.CF.Communication.S7Connector
{
    /// <summary>
    /// Settings of the library.
    /// </summary>
    public static class S7Connector
    {
        /// <summary>
        /// Only stored here. Form1 and the COM class set it, and the connection code never reads
        /// it.
        /// </summary>
        public static string Licence { get; set; }
    }

    /// <summary>
    /// TCPIP looks up the TSAP tables by (int)TypeSeries, so the order here must match LocalTsaps
    /// and RemoteTsaps.
    /// </summary>
    public enum TypeSeries { S300, S7200, S7200_SMART, S400 }

    /// <summary>
    /// Form1 matches these names as text when writing, so renaming a value silently disables its
    /// write case.
    /// </summary>
    public enum DataTypes { BYTE, WORD, DATE, REAL, DWORD, S5TIME, INT, TIME_OF_DAY, TIMEIEC32, BOOL, COUNTER, BOOLBLOCK, CHAR }

    /// <summary>
    /// Memory areas of the PLC; each value is the area's S7 code.
    /// </summary>
    public enum MemmoryTypes
    {
        DATABLOCK = 0x84,
        INPUTS = 0x81,
        FLAGS = 0x83,
        OUTPUTS = 0x82,
        TIMER = 0x1D,
        COUNTER = 0x1C,
        DIAGNOSTICBYTES = 0x03,
        WORKMEMOMORY = 0x86,
        LOADMEMOMORY = 0x87,
        PERIPHERICALINPUTS = 0x80
    }

    /// <summary>
    /// This is a separate type so that Encode can tell an S5TIME from a plain TimeSpan, which is
    /// written as TIME_OF_DAY.
    /// </summary>
    public class S5Time
    {
        public TimeSpan Value { get; private set; }
        public S5Time(TimeSpan Value) { this.Value = Value; }
        public override string ToString() { return Value.ToString(); }
    }

    public class TimeIEC32
    {
        public TimeSpan Value { get; private set; }
        public TimeIEC32(TimeSpan Value) { this.Value = Value; }
        public override string ToString() { return Value.ToString(); }
    }

    public class Counter
    {
        public int Value { get; private set; }
        public Counter(int Value) { this.Value = Value; }
        public override string ToString() { return Value.ToString(); }
    }

    /// <summary>
    /// A connection to a PLC.
    /// </summary>
    public abstract class Base
    {
        /// <summary>
        /// Reads Count values of Type from Start (a bit address for BOOL); returns an array of the type's .NET type.
        /// </summary>
        public abstract object AG_Read(short DBNr, int Start, short Count, DataTypes Type, MemmoryTypes Area);

        /// <summary>
        /// Writes the values one after another from Start (a bit address for bools).
        /// </summary>
        public abstract void AG_Write(short DBNr, int Start, MemmoryTypes Area, Array Values);

        /// <summary>
        /// Writes one bit at the bit address Start.
        /// </summary>
        public abstract void AG_Write(short DBNr, int Start, MemmoryTypes Area, bool Value);

        public abstract void Close();
    }
}
