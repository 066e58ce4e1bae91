/*
 * Drives Form1 as a user would: the form is shown, its private controls are reached by reflection,
 * filled in and clicked, and results are read from its list box. Connect fills the TCP fields and
 * clicks the init button, so each test opens its own connection to the PLC process from the Plc
 * fixture. WriteThenRead writes one value of a given type and area, then reads it back.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Callaren.CF.Communication.S7Connector;
using SmartDeviceProject;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the program does, through Form1, shown under an X display, its fields filled and its buttons clicked.
    /// </summary>
    [Collection("PLC")]
    public class ProgramTests : IDisposable
    {
        readonly Form1 form = new Form1();

        public ProgramTests()
        {
            form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        T Field<T>(string name)
        {
            // Looks up a private instance field of Form1 by name; a wrong name makes GetField
            // return null and the call throw a NullReferenceException.
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        void Click(string button)
        {
            // Selects the second tab for the read and write buttons and the first tab for all
            // others before clicking.
            Field<TabControl>("tabControl1").SelectedIndex = button == "BTN_Read" || button == "BTN_Write" ? 1 : 0;
            // DoEvents lets the form handle pending messages both before and after each click.
            Application.DoEvents();
            Field<Button>(button).PerformClick();
            Application.DoEvents();
        }

        void Connect()
        {
            Field<TextBox>("TB_IP_Address_TCP").Text = Plc.IP;
            Field<ComboBox>("CB_SPS_Type_TCP").SelectedItem = TypeSeries.S300;
            Click("BTN_TCP_Init");
        }

        [Fact]
        public void StartFillsTheLists()
        {
            Assert.Equal("S7Connector", form.Text);
            Assert.Equal(new[] { "Init", "AG-Functions" }, Field<TabControl>("tabControl1").TabPages.Cast<TabPage>().Select(p => p.Text));
            // Form1 is expected to have set the library licence by the time it starts.
            Assert.Equal("nur Demo", S7Connector.Licence);
            ComboBox series = Field<ComboBox>("CB_SPS_Type_TCP"), types = Field<ComboBox>("CB_DataType_Read"), areas = Field<ComboBox>("CB_MemmoryType_Read");
            // The lists hold all 4 TypeSeries and all 10 MemmoryTypes values, but only 12 of the
            // 13 DataTypes.
            Assert.Equal(4, series.Items.Count);
            Assert.Equal(12, types.Items.Count);
            Assert.Equal(10, areas.Items.Count);
            Assert.Equal(TypeSeries.S7200, series.SelectedItem);
            Assert.Equal(DataTypes.WORD, types.SelectedItem);
            Assert.Equal(MemmoryTypes.INPUTS, areas.SelectedItem);
        }

        // one row a branch of Form1's Write switch; S5TIME writes two values, read back with Count 2
        [Theory]
        [InlineData("BYTE", "DATABLOCK", "200", "200")]
        [InlineData("WORD", "INPUTS", "60000", "60000")]
        [InlineData("INT", "FLAGS", "-1234", "-1234")]
        [InlineData("REAL", "OUTPUTS", "1.5", "1.5")]
        [InlineData("DWORD", "DATABLOCK", "4000000000", "4000000000")]
        [InlineData("S5TIME", "TIMER", "0", "00:00:10", "00:00:11")]
        [InlineData("TIMEIEC32", "DATABLOCK", "0", "00:02:01.1000000")]
        [InlineData("COUNTER", "COUNTER", "123", "123")]
        [InlineData("BOOL", "DATABLOCK", "true", "True")]
        public void WriteThenRead(string type, string area, string value, params string[] read)
        {
            Connect();
            Field<ComboBox>("CB_DataType_Read").SelectedItem = Enum.Parse(typeof(DataTypes), type);
            Field<ComboBox>("CB_MemmoryType_Read").SelectedItem = Enum.Parse(typeof(MemmoryTypes), area);
            // Every row uses DB 3 and start 20; only the type, area and value change.
            Field<TextBox>("TB_DBNr_Read").Text = "3";
            Field<TextBox>("TB_StartAddress_Read").Text = "20";
            Field<TextBox>("TB_Count_Read").Text = read.Length.ToString();
            Field<TextBox>("TB_Value").Text = value;
            Click("BTN_Write");
            Click("BTN_Read");

            // Each value is expected as "VAL", a four-digit index and " = ", e.g. "VAL0001 =
            // 00:00:11" for the second S5TIME value.
            Assert.Equal(read.Select((v, i) => "VAL" + i.ToString("0000") + " = " + v), Field<ListBox>("LB_Result").Items.Cast<string>());
        }

        [Fact]
        public void CloseEndsTheConnection()
        {
            Connect();
            Base connection = Field<Base>("SPS");
            Click("BTN_TCP_Close");
            // The old connection must fail after the close button is clicked; a second Connect
            // then yields a working one.
            Assert.ThrowsAny<Exception>(() => connection.AG_Read(1, 0, 1, DataTypes.BYTE, MemmoryTypes.DATABLOCK));

            Connect();
            Assert.IsType<byte[]>(Field<Base>("SPS").AG_Read(1, 0, 1, DataTypes.BYTE, MemmoryTypes.DATABLOCK));
        }
    }
}
