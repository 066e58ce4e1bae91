using System;
using Callaren.CF.Communication;

namespace ComInterop
{
    /// <summary>
    /// Uses S7Connector_ComInterop only through its interface, as a COM caller (VBA, VB6, a script) does.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            IS7Connector_ComInterop plc = new S7Connector_ComInterop();
            plc.Set_Licence("nur Demo");
            plc.TCPIP(5000, args.Length > 0 ? args[0] : "127.0.0.1", "01.00", "01.02");

            Console.WriteLine("ag_WriteW DB1.DBW0 = 1234: " + plc.ag_WriteW("1", "0", "1234", "D"));
            Console.WriteLine("ag_WriteF DB1.DBD2 = 3.25: " + plc.ag_WriteF("1", "2", "3.25", "D"));
            Console.WriteLine("ag_WriteX DB1.DBX6.1 = 1: " + plc.ag_WriteX("1", "6", "1", "D", "1"));

            // Each result is cast to the typed array of the read, short[] for "I" and float[] for
            // "F".
            Console.WriteLine("DB1.DBW0 = " + ((short[])plc.ag_Read("1", "1", "0", "I", "D"))[0]);
            Console.WriteLine("DB1.DBD2 = " + ((float[])plc.ag_Read("1", "1", "2", "F", "D"))[0]);
            // 49 is 6 × 8 + 1, the bit written above given as a single bit address.
            Console.WriteLine("DB1.DBX6.1 = " + ((bool[])plc.ag_Read("1", "1", "49", "X", "D"))[0]);
        }
    }
}
