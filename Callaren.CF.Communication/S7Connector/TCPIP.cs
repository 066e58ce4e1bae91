/*
 * Talks to an S7 PLC over one TCP socket. The constructor connects, sends the connection request
 * with the two TSAPs and reads the PDU size, which Transfer then uses to split every multi-byte
 * read or write into pieces. AG_Read and AG_Write turn typed values into big-endian bytes with
 * Decode and Encode and pass them to Transfer, or send single bits straight to Job. Job wraps one
 * item into a parameter block, Exchange frames and sends it and checks the answer header, and
 * Receive and Fill read one whole reply packet. Every job shares the socket and the PduReference
 * counter, and each one sends and then waits for its reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace Callaren.CF.Communication.S7Connector
{
    /// <summary>
    /// A connection to an S7 PLC over ISO-on-TCP (RFC 1006).
    /// </summary>
    public class TCPIP : Base
    {
        /// <summary>
        /// Function codes placed first in a job's parameter block; Transfer also uses ReadVar to
        /// choose which header overhead to subtract from the PDU size.
        /// </summary>
        const byte ReadVar = 0x04, WriteVar = 0x05;

        // TSAPs by TypeSeries: S300, S7200, S7200_SMART, S400
        static readonly string[] LocalTsaps = { "01.00", "10.00", "01.00", "01.00" };
        /// <summary>
        /// Both arrays are indexed by (int)TypeSeries, so their order must follow the enum's member
        /// order.
        /// </summary>
        static readonly string[] RemoteTsaps = { "01.02", "10.01", "03.01", "01.03" };

        // S5TIME time bases in ms
        static readonly long[] S5TimeBases = { 10, 100, 1000, 10000 };

        // day 0 of an S7 DATE
        static readonly DateTime DateBase = new DateTime(1990, 1, 1);

        /// <summary>
        /// Opened in the constructor and used by every job until Close.
        /// </summary>
        Socket socket;
        /// <summary>
        /// PDU size taken from the setup answer; Transfer sizes its pieces from it.
        /// </summary>
        int PduSize;
        /// <summary>
        /// Incremented before each job and sent in its header; as a ushort it wraps from 65535 to
        /// 0.
        /// </summary>
        ushort PduReference;

        /// <summary>
        /// Picks the TSAP pair for the series, e.g. S7200 gives local 10.00 and remote 10.01.
        /// </summary>
        public TCPIP(string IP, int Port, int TimeOut, TypeSeries Series)
            : this(IP, Port, TimeOut, LocalTsaps[(int)Series], RemoteTsaps[(int)Series])
        {
        }

        public TCPIP(string IP, int Port, int TimeOut, string TsapLocal, string TsapRemote)
        {
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // The same TimeOut, in milliseconds, bounds the connect wait and each blocking send
            // and receive.
            socket.SendTimeout = socket.ReceiveTimeout = TimeOut;
            IAsyncResult connecting = socket.BeginConnect(IP, Port, null, null);
            // If the connect has not finished within TimeOut, the socket is closed before the
            // exception leaves the constructor.
            if (!connecting.AsyncWaitHandle.WaitOne(TimeOut))
            {
                socket.Close();
                throw new TimeoutException("No connection to " + IP + ":" + Port + " within " + TimeOut + " ms");
            }
            // EndConnect rethrows a failed connect, such as a refused port, as a SocketException.
            socket.EndConnect(connecting);

            // Dots are dropped and the rest is read as hex: "01.02" becomes 0x0102, sent below as
            // the bytes 0x01 and 0x02.
            ushort local = Convert.ToUInt16(TsapLocal.Replace(".", ""), 16);
            ushort remote = Convert.ToUInt16(TsapRemote.Replace(".", ""), 16);
            socket.Send(new byte[] { 3, 0, 0, 22, 17, 0xE0, 0, 0, 0, 1, 0, 0xC0, 1, 0x0A,
                0xC1, 2, (byte)(local >> 8), (byte)local, 0xC2, 2, (byte)(remote >> 8), (byte)remote });
            // The reply's byte at offset 5 must be 0xD0 for the connection to count as accepted;
            // anything else is reported with both TSAPs.
            if (Receive()[5] != 0xD0)
                throw new IOException("The PLC refused the connection (TSAP " + TsapLocal + "/" + TsapRemote + ")");

            // setup communication, asking for a PDU of 960 bytes
            byte[] answer = Exchange(new byte[] { 0xF0, 0, 0, 1, 0, 1, 0x03, 0xC0 }, new byte[0]);
            // The PDU size is read big-endian from offsets 25 and 26 of the answer and is used as
            // reported, whatever was asked for.
            PduSize = answer[25] << 8 | answer[26];
        }

        public override void Close()
        {
            socket.Close();
        }

        public override object AG_Read(short DBNr, int Start, short Count, DataTypes Type, MemmoryTypes Area)
        {
            // A block of Count bytes is read as Count*8 bits from bit Start*8, e.g. Start 0 and
            // Count 2 give 16 bools.
            if (Type == DataTypes.BOOLBLOCK)
                return AG_Read(DBNr, Start * 8, (short)(Count * 8), DataTypes.BOOL, Area);
            if (Type == DataTypes.BOOL)
            {
                // Whole bytes enough for the bit offset inside the first byte plus Count bits:
                // Start 58 and Count 6 give (2+6+7)/8 = 1 byte, read from byte 7.
                byte[] bytes = new byte[(Start % 8 + Count + 7) / 8];
                Transfer(ReadVar, DBNr, Start / 8, Area, bytes);
                bool[] bits = new bool[Count];
                // Bit i lies at offset Start%8+i from the first byte read; Start 3 and Count 8
                // take bits 3 to 7 of byte 0 and bits 0 to 2 of byte 1.
                for (int i = 0; i < Count; i++)
                    bits[i] = (bytes[(Start % 8 + i) / 8] >> ((Start + i) % 8) & 1) == 1;
                return bits;
            }

            // Bytes per value: 1 for BYTE and CHAR, 4 for REAL, DWORD, TIME_OF_DAY and TIMEIEC32,
            // and 2 for WORD, INT, DATE, S5TIME and COUNTER.
            int size = Type == DataTypes.BYTE || Type == DataTypes.CHAR ? 1
                : Type == DataTypes.REAL || Type == DataTypes.DWORD || Type == DataTypes.TIME_OF_DAY || Type == DataTypes.TIMEIEC32 ? 4 : 2;
            byte[] data = new byte[Count * size];
            // For a timer or counter area Start is an element number; otherwise it is a byte
            // address.
            Transfer(ReadVar, DBNr, Start, Area, data);
            // Decoding a zero yields the element type, so the result is a typed array such as
            // ushort[] or S5Time[] rather than object[].
            Array values = Array.CreateInstance(Decode(Type, 0).GetType(), Count);
            for (int i = 0; i < Count; i++)
                values.SetValue(Decode(Type, Number(data, i * size, size)), i);
            return values;
        }

        public override void AG_Write(short DBNr, int Start, MemmoryTypes Area, Array Values)
        {
            // Bools are sent as one bit job each, to consecutive bit addresses from Start, so
            // writing n bits takes n round trips.
            if (Values is bool[] bits)
            {
                for (int i = 0; i < bits.Length; i++)
                    AG_Write(DBNr, Start + i, Area, bits[i]);
                return;
            }
            // All values are encoded before anything is sent, so a value that Encode rejects stops
            // the call with nothing written.
            List<byte> data = new List<byte>();
            foreach (object value in Values)
                data.AddRange(Encode(value));
            Transfer(WriteVar, DBNr, Start, Area, data.ToArray());
        }

        public override void AG_Write(short DBNr, int Start, MemmoryTypes Area, bool Value)
        {
            // Transport size 0x01 with length 1 addresses a single bit at bit address Start; the
            // data carries transport size 0x03, a length of 1 and the bit as 0 or 1.
            Job(WriteVar, Item(0x01, 1, DBNr, Area, Start), new byte[] { 0, 0x03, 0, 1, (byte)(Value ? 1 : 0) });
        }

        // reads into Data, or writes it, from Start of the area, in pieces that fit the PDU;
        // timers and counters are addressed by element number, 2 bytes an element, everything else by byte
        void Transfer(byte Function, short DBNr, int Start, MemmoryTypes Area, byte[] Data)
        {
            bool counting = Area == MemmoryTypes.TIMER || Area == MemmoryTypes.COUNTER;
            // Room left in one PDU after the overhead of a read (18) or a write (28), rounded down
            // to even so timer and counter pieces hold whole 2-byte elements; with a PDU of 960 a
            // read piece is 942 bytes and a write piece 932.
            int piece = (PduSize - (Function == ReadVar ? 18 : 28)) & ~1;
            // Example: 5000 bytes with a read piece of 942 take five full jobs and a last one of
            // 290 bytes.
            for (int done = 0; done < Data.Length; done += piece)
            {
                int n = Math.Min(piece, Data.Length - done);
                // Element areas use the area code as transport size and count elements, so byte
                // offsets are halved; byte areas use transport size 0x02 with a bit address, e.g.
                // byte 10 becomes 80.
                byte[] item = counting ? Item((byte)Area, n / 2, DBNr, Area, Start + done / 2)
                    : Item(0x02, n, DBNr, Area, (Start + done) * 8);
                // The read data begins at offset 25 of the answer.
                if (Function == ReadVar)
                    Array.Copy(Job(ReadVar, item, new byte[0]), 25, Data, done, n);
                else
                {
                    // The length counts bytes for element areas and bits for the rest, e.g. 4
                    // bytes give 32.
                    int length = counting ? n : n * 8;
                    // Four bytes precede the data: a zero, the transport size and the length
                    // big-endian.
                    byte[] payload = new byte[4 + n];
                    payload[1] = (byte)(counting ? 0x09 : 0x04);
                    payload[2] = (byte)(length >> 8);
                    payload[3] = (byte)length;
                    Array.Copy(Data, done, payload, 4, n);
                    Job(WriteVar, item, payload);
                }
            }
        }

        /// <summary>
        /// A 12-byte item holds the transport size, the length and DB number as two big-endian
        /// bytes each, the area code and a three-byte address, so addresses stop at 0xFFFFFF.
        /// </summary>
        static byte[] Item(byte TransportSize, int Length, short DBNr, MemmoryTypes Area, int Address)
        {
            return new byte[] { 0x12, 0x0A, 0x10, TransportSize, (byte)(Length >> 8), (byte)Length,
                (byte)(DBNr >> 8), (byte)DBNr, (byte)Area, (byte)(Address >> 16), (byte)(Address >> 8), (byte)Address };
        }

        // a read or write var job of one item; the answer, once its item's return code is checked
        byte[] Job(byte Function, byte[] Item, byte[] Data)
        {
            // The parameters are the function code, an item count of 1, then the item.
            byte[] parameters = new byte[2 + Item.Length];
            parameters[0] = Function;
            parameters[1] = 1;
            Item.CopyTo(parameters, 2);
            byte[] answer = Exchange(parameters, Data);
            // Offset 21 holds the item's return code; only 0xFF is accepted.
            if (answer[21] != 0xFF)
                throw new IOException(string.Format("S7 item error: return code 0x{0:X2}", answer[21]));
            return answer;
        }

        // sends an S7 job, returns the PLC's answer once its header is checked
        byte[] Exchange(byte[] Parameters, byte[] Data)
        {
            // The total length is the 17-byte header array plus the parameters plus the data; the
            // header's first length field carries it.
            int length = 17 + Parameters.Length + Data.Length;
            byte[] packet = new byte[length];
            PduReference++;
            new byte[] { 3, 0, (byte)(length >> 8), (byte)length, 2, 0xF0, 0x80, 0x32, 1, 0, 0,
                (byte)(PduReference >> 8), (byte)PduReference, (byte)(Parameters.Length >> 8), (byte)Parameters.Length,
                (byte)(Data.Length >> 8), (byte)Data.Length }.CopyTo(packet, 0);
            Parameters.CopyTo(packet, 17);
            Data.CopyTo(packet, 17 + Parameters.Length);
            socket.Send(packet);

            byte[] answer = Receive();
            // Offsets 17 and 18 of the answer hold the error class and code; any non-zero value
            // throws with both.
            if (answer[17] != 0 || answer[18] != 0)
                throw new IOException(string.Format("S7 error: class 0x{0:X2}, code 0x{1:X2}", answer[17], answer[18]));
            return answer;
        }

        // one TPKT packet
        byte[] Receive()
        {
            // The first 4 bytes carry the packet's total length big-endian at offsets 2 and 3. The
            // array grows to that length, keeping those 4 bytes, and the rest is read in after
            // them, e.g. a length of 22 reads 18 more bytes.
            byte[] packet = new byte[4];
            Fill(packet, 0);
            Array.Resize(ref packet, packet[2] << 8 | packet[3]);
            Fill(packet, 4);
            return packet;
        }

        void Fill(byte[] Buffer, int Offset)
        {
            // Socket.Receive may return fewer bytes than asked for, so this loops until the buffer
            // is full; a return of 0 means the peer closed the socket.
            while (Offset < Buffer.Length)
            {
                int n = socket.Receive(Buffer, Offset, Buffer.Length - Offset, SocketFlags.None);
                if (n == 0)
                    throw new IOException("The PLC closed the connection");
                Offset += n;
            }
        }

        /// <summary>
        /// Big-endian: {0x12, 0x34} with Size 2 gives 0x1234.
        /// </summary>
        static long Number(byte[] Data, int Offset, int Size)
        {
            long value = 0;
            for (int i = 0; i < Size; i++)
                value = value << 8 | Data[Offset + i];
            return value;
        }

        /// <summary>
        /// Inverse of Number: the low Size bytes of Value, most significant first; higher bytes are
        /// dropped, so -2 with Size 2 gives 0xFF 0xFE.
        /// </summary>
        static byte[] BigEndian(long Value, int Size)
        {
            byte[] bytes = new byte[Size];
            for (int i = 0; i < Size; i++)
                bytes[i] = (byte)(Value >> 8 * (Size - 1 - i));
            return bytes;
        }

        /// <summary>
        /// Three BCD digits from the low 12 bits; bits above them, such as the S5TIME time base,
        /// are ignored, so 0x2100 gives 100.
        /// </summary>
        static int FromBcd(long Value)
        {
            return (int)((Value >> 8 & 0xF) * 100 + (Value >> 4 & 0xF) * 10 + (Value & 0xF));
        }

        /// <summary>
        /// Example: 123 gives 0x123.
        /// </summary>
        static long ToBcd(long Value)
        {
            if (Value < 0 || Value > 999)
                throw new ArgumentOutOfRangeException("Value", Value, "three BCD digits hold 0 to 999");
            return Value / 100 << 8 | Value / 10 % 10 << 4 | Value % 10;
        }

        static object Decode(DataTypes Type, long Value)
        {
            switch (Type)
            {
                case DataTypes.BYTE: return (byte)Value;
                case DataTypes.CHAR: return (char)Value;
                case DataTypes.WORD: return (ushort)Value;
                // Narrowing casts set the sign: 0xFFFE read as INT is -2, and read as WORD it is
                // 65534.
                case DataTypes.INT: return (short)Value;
                case DataTypes.DWORD: return (uint)Value;
                // The four bytes are taken as the IEEE bits of a float, not converted as a number.
                case DataTypes.REAL: return BitConverter.ToSingle(BitConverter.GetBytes((uint)Value), 0);
                // DATE counts days from DateBase, and TIME_OF_DAY counts milliseconds.
                case DataTypes.DATE: return DateBase.AddDays(Value);
                case DataTypes.TIME_OF_DAY: return TimeSpan.FromMilliseconds(Value);
                // Bits 12 and 13 select the time base and the low 12 bits hold three BCD digits:
                // 0x2100 is 100 × 1000 ms, which is 100 seconds.
                case DataTypes.S5TIME: return new S5Time(TimeSpan.FromMilliseconds(FromBcd(Value) * S5TimeBases[Value >> 12 & 3]));
                // The cast to int makes the 32 bits signed milliseconds.
                case DataTypes.TIMEIEC32: return new TimeIEC32(TimeSpan.FromMilliseconds((int)Value));
                // Only COUNTER reaches here, because BOOL and BOOLBLOCK return earlier in AG_Read.
                default: return new Counter(FromBcd(Value));
            }
        }

        static byte[] Encode(object Value)
        {
            switch (Value)
            {
                case byte b: return new byte[] { b };
                case char ch: return new byte[] { (byte)ch };
                // Whole days from DateBase go into two bytes; the time of day is dropped.
                case DateTime date: return BigEndian((date - DateBase).Days, 2);
                // A TimeSpan is written as TIME_OF_DAY, 4 bytes of whole milliseconds.
                case TimeSpan time: return BigEndian((long)time.TotalMilliseconds, 4);
                case ushort w: return BigEndian(w, 2);
                case short i: return BigEndian(i, 2);
                case uint d: return BigEndian(d, 4);
                case float r: return BigEndian(BitConverter.ToInt32(BitConverter.GetBytes(r), 0), 4);
                case TimeIEC32 t: return BigEndian((long)t.Value.TotalMilliseconds, 4);
                // ToBcd throws for counts outside 0 to 999.
                case Counter c: return BigEndian(ToBcd(c.Value), 2);
                case S5Time s:
                    // the finest time base that holds the value
                    long ms = (long)s.Value.TotalMilliseconds;
                    int timeBase = 0;
                    // Traces: 990 ms stays at the 10 ms base (99), 10 s moves to 100 ms (100,
                    // written 0x1100), 9990 s reaches the 10 s base (999, 0x3999), and 10000 s
                    // still gives 1000 at the last base, so ToBcd throws. Milliseconds below the
                    // chosen base are dropped.
                    while (timeBase < 3 && ms / S5TimeBases[timeBase] > 999)
                        timeBase++;
                    return BigEndian((timeBase << 12) + ToBcd(ms / S5TimeBases[timeBase]), 2);
                default:
                    // A value of any other type, such as an int or a double, throws.
                    throw new ArgumentException("No S7 type for " + Value.GetType());
            }
        }
    }
}
