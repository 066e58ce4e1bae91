/*
 * Exposes PLC reads and writes to COM clients through string parameters, delegating the real work
 * to a connection object from the S7Connector namespace. TCPIP must be called before any read or
 * write, because it creates the shared SPS connection that every other method uses. Each read or
 * write maps single-letter codes to a memory area (and, for reads, a data type), converts the
 * remaining strings to numbers, and calls AG_Read or AG_Write. The write methods turn any
 * exception into a false result, while ag_Read lets exceptions reach the caller.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using System.Runtime.CompilerServices;

using Callaren.CF.Communication.S7Connector;

namespace Callaren.CF.Communication
{
     /// <summary>
     /// Dual interface, so COM callers can bind early through the vtable or late through IDispatch.
     /// Because the class below uses ClassInterfaceType.None, these are the only members COM
     /// clients can reach.
     /// </summary>
     [ComVisible(true)]
    [Guid("6E540092-F87D-465d-9885-6EF1B27BE27D")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    public interface IS7Connector_ComInterop
    {
       
           /// <summary>
           /// Tzeit is passed to the connection as its third constructor argument. TsapE and TsapF
           /// are passed through unchanged as strings.
           /// </summary>
           void TCPIP(Int32 Tzeit, String CP_IP, String TsapE, String TsapF);
           void Set_Licence(String Licence);
         System.Object ag_Read(String DBNr, String anzby, String startad, String Datenart, String Spsart);
         Boolean ag_WriteS(String db, String startad, String wert, String Spsart);
         Boolean ag_WriteB(String db, String startad, String wert, String Spsart);
         Boolean ag_WriteW(String db, String startad, String wert, String Spsart);
         Boolean ag_WriteF(String db, String startad, String wert, String Spsart);
         Boolean ag_WriteX(String db, String startad, String wert, String Spsart, String Bitadd);

         
    }

    /// <summary>
    /// With ComDefaultInterface and no class interface, the public fields inuse and err are visible
    /// to .NET callers but not through COM.
    /// </summary>
    [ComVisible(true)]
    [Guid("07CCD5E4-132F-42C7-BACF-08DA81CDBA14")]
      [ClassInterfaceAttribute(ClassInterfaceType.None)]
      [ComDefaultInterfaceAttribute(typeof(IS7Connector_ComInterop))]
    public class S7Connector_ComInterop :IS7Connector_ComInterop
    {
         /// <summary>
         /// Stays null until TCPIP runs. A read or write before that throws NullReferenceException,
         /// which the write methods turn into false and ag_Read passes on to the caller.
         /// </summary>
         Base SPS;
         /// <summary>
         /// Set to true at the start of each read or write and back to false when it finishes. It
         /// is a plain field with no locking.
         /// </summary>
         public  Boolean inuse = false;
         public int err = 0;

         public void TCPIP(Int32 Tzeit, String CP_IP, String TsapE, String TsapF) {
             // Port 102 is fixed here. Each call replaces the previous connection object.
             SPS = new S7Connector.TCPIP(CP_IP, 102, Tzeit, TsapE, TsapF);
         }
         public void Set_Licence(String Licence) {
             // Assigns a static member, so the licence applies to every instance in the process,
             // not just this one.
             S7Connector.S7Connector.Licence = Licence;
         }

         /// <summary>
         /// There is no try/catch here. Non-numeric DBNr, anzby or startad throws FormatException,
         /// and out-of-range values throw OverflowException, straight to the COM caller.
         /// </summary>
         public Object ag_Read(String DBNr, String anzby, String startad, String Datenart, String Spsart)
         {
                inuse = true;
                // These defaults apply when a code matches no case. For example, Datenart "Q"
                // reads as BYTE, and an unknown Spsart reads from a data block.
                S7Connector.DataTypes Typ = S7Connector.DataTypes.BYTE;
                S7Connector.MemmoryTypes MType = S7Connector.MemmoryTypes.DATABLOCK;

                // Matching is exact and case-sensitive, so "b" does not select BYTE; it falls back
                // to the default.
                switch (Datenart)
                {
                    case "B":
                        Typ = S7Connector.DataTypes.BYTE;
                        break;
                    case "C":
                        Typ = S7Connector.DataTypes.CHAR;
                        break;
                    case "D":
                        Typ = S7Connector.DataTypes.DWORD;
                        break;
                    case "F":
                        Typ = S7Connector.DataTypes.REAL;
                        break;
                    case "I":
                        Typ = S7Connector.DataTypes.INT;
                        break;
                    case "W":
                        Typ = S7Connector.DataTypes.WORD;
                        break;
                    case "X":
                        Typ = S7Connector.DataTypes.BOOL;
                        break;
                    case "T":
                        Typ = S7Connector.DataTypes.TIMEIEC32;
                        break;
                }
                //Paramterbeginn
                switch (Spsart)
                {
                    case "A":
                        MType = S7Connector.MemmoryTypes.OUTPUTS;
                        break;
                    case "D":
                        MType = S7Connector.MemmoryTypes.DATABLOCK;
                        break;
                    case "E":
                        MType = S7Connector.MemmoryTypes.INPUTS;
                        break;
                    case "M":
                        MType = S7Connector.MemmoryTypes.FLAGS;
                        break;
                }
                // The arguments are passed in the order DB number, start address, count, type,
                // area. For example, ("10","20","5","W","D") becomes AG_Read(10, 5, 20, WORD,
                // DATABLOCK). The result is returned as whatever object AG_Read produces.
                Object Resultw = SPS.AG_Read(Convert.ToInt16(DBNr),Convert.ToInt32(startad), Convert.ToInt16(anzby), Typ, MType);
                inuse = false;
                return Resultw;
            }

         public Boolean ag_WriteS(String db, String startad, String wert, String Spsart)
         {
             // Any exception, whether from parsing or from the write itself, becomes false, so the
             // caller gets no detail about the cause.
             try
             {
                 inuse = true;
                 S7Connector.MemmoryTypes MType = S7Connector.MemmoryTypes.DATABLOCK;
                 //Paramterbeginn
                 switch (Spsart)
                 {
                     case "A":
                         MType = S7Connector.MemmoryTypes.OUTPUTS;
                         break;
                     case "D":
                         MType = S7Connector.MemmoryTypes.DATABLOCK;
                         break;
                     case "E":
                         MType = S7Connector.MemmoryTypes.INPUTS;
                         break;
                     case "M":
                         MType = S7Connector.MemmoryTypes.FLAGS;
                         break;
                 }
                 // The byte count and values depend on the platform's default encoding, so the
                 // same text may produce different bytes on different systems.
                 SPS.AG_Write(Convert.ToInt16(db), Convert.ToInt32(startad), MType, System.Text.Encoding.Default.GetBytes(wert));
                 inuse = false;
                return true;
             }
             catch (Exception errinf)
             {
                 inuse = false;
                 return false;
             }
         }
         public Boolean ag_WriteB(String db, String startad, String wert, String Spsart)
         {
             try
             {
                 inuse = true;
                 S7Connector.MemmoryTypes MType = S7Connector.MemmoryTypes.DATABLOCK;
                 //Paramterbeginn
                 switch (Spsart)
                 {
                     case "A":
                         MType = S7Connector.MemmoryTypes.OUTPUTS;
                         break;
                     case "D":
                         MType = S7Connector.MemmoryTypes.DATABLOCK;
                         break;
                     case "E":
                         MType = S7Connector.MemmoryTypes.INPUTS;
                         break;
                     case "M":
                         MType = S7Connector.MemmoryTypes.FLAGS;
                         break;
                 }
                 // Convert.ToByte accepts only 0 to 255. A value such as "300" throws
                 // OverflowException, which is caught and returns false.
                 SPS.AG_Write(Convert.ToInt16(db), Convert.ToInt32(startad), MType, new Byte[] { Convert.ToByte(wert) });
                 inuse = false;
                return true;
             }
             catch (Exception errinf)
             {
                 inuse = false;
                 return false;
             }
         }
         public Boolean ag_WriteW(String db, String startad, String wert, String Spsart)
         {
             try
             {
                 inuse = true;
                 S7Connector.MemmoryTypes MType = S7Connector.MemmoryTypes.DATABLOCK;
                 //Paramterbeginn
                 switch (Spsart)
                 {
                     case "A":
                         MType = S7Connector.MemmoryTypes.OUTPUTS;
                         break;
                     case "D":
                         MType = S7Connector.MemmoryTypes.DATABLOCK;
                         break;
                     case "E":
                         MType = S7Connector.MemmoryTypes.INPUTS;
                         break;
                     case "M":
                         MType = S7Connector.MemmoryTypes.FLAGS;
                         break;
                 }
                 // The value must fit Int16, from -32768 to 32767. For example, "40000" throws
                 // OverflowException and the method returns false.
                 SPS.AG_Write(Convert.ToInt16(db), Convert.ToInt32(startad), MType, new Int16[] { Convert.ToInt16(wert) });
                 inuse = false;
                return true;
             }
             catch (Exception errinf)
             {
                 inuse = false;
                 return false;
             }
         }
         public Boolean ag_WriteF(String db, String startad, String wert, String Spsart)
         {
             try
             {
                 inuse = true;
                 S7Connector.MemmoryTypes MType = S7Connector.MemmoryTypes.DATABLOCK;
                 //Paramterbeginn
                 switch (Spsart)
                 {
                     case "A":
                         MType = S7Connector.MemmoryTypes.OUTPUTS;
                         break;
                     case "D":
                         MType = S7Connector.MemmoryTypes.DATABLOCK;
                         break;
                     case "E":
                         MType = S7Connector.MemmoryTypes.INPUTS;
                         break;
                     case "M":
                         MType = S7Connector.MemmoryTypes.FLAGS;
                         break;
                 }
                 // Single.Parse uses the current culture, so whether "1.5" or "1,5" is accepted
                 // depends on the locale.
                 SPS.AG_Write(Convert.ToInt16(db), Convert.ToInt32(startad), MType, new Single[] { Single.Parse(wert) });
                 inuse = false;
                return true;
             }
             catch (Exception errinf)
             {
                 inuse = false;
                 return false;
             }
         }
         public Boolean ag_WriteX(String db, String startad, String wert, String Spsart, String Bitadd)
         {

             try
             {
                 inuse = true;
                 S7Connector.MemmoryTypes MType = S7Connector.MemmoryTypes.DATABLOCK;
                 //Paramterbeginn
                 switch (Spsart)
                 {
                     case "A":
                         MType = S7Connector.MemmoryTypes.OUTPUTS;
                         break;
                     case "D":
                         MType = S7Connector.MemmoryTypes.DATABLOCK;
                         break;
                     case "E":
                         MType = S7Connector.MemmoryTypes.INPUTS;
                         break;
                     case "M":
                         MType = S7Connector.MemmoryTypes.FLAGS;
                         break;
                 }
                 // Only "1" or "true" in any letter case counts as true; "0", "yes", "on" and
                 // anything else write false. A null wert throws at ToLower, which is caught and
                 // returns false.
                 Boolean wert2 = wert == "1" || wert.ToLower()=="true";
                 
                 // Byte and bit are combined into a bit offset of byte × 8 + bit. For example,
                 // startad "4" with Bitadd "3" gives 35. Bitadd is not range-checked, so "9"
                 // simply lands in the next byte.
                 SPS.AG_Write(Convert.ToInt16(db), Convert.ToInt32(startad) * 8 + Convert.ToInt32(Bitadd), MType, wert2);
                 inuse = false;
                 return true;
             }
             catch (Exception errinf)
             {
                 inuse = false;
                 return false;
             }
         }
    }
}
