using System;
using System.Windows.Forms;
using System.Drawing;
using Callaren.CF.Communication.S7Connector;

namespace SmartDeviceProject
{
    /// <summary>
    /// Summary description for Form1.
    /// </summary>
    public class Form1 : Form
    {
        private MainMenu mainMenu1;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Button BTN_TCP_Close;
        private ComboBox CB_SPS_Type_TCP;
        private Label LBL_SPS_Type_TCP;
        private Label LBL_TimeOut_TCP;
        private TextBox TB_TimeOut_TCP;
        private Label LBL_Port_TCP;
        private TextBox TB_Port_TCP;
        private Label LBL_IP_Address_TCP;
        private TextBox TB_IP_Address_TCP;
        private Button BTN_TCP_Init;
        private Button BTN_Write;
        private Label LBL_Value_Read;
        private TextBox TB_Value;
        private Label LBL_Count_Read;
        private TextBox TB_Count_Read;
        private Label LBL_DBNr_Read;
        private TextBox TB_DBNr_Read;
        private ComboBox CB_MemmoryType_Read;
        private Label LBL_MemmoryType_Read;
        private ComboBox CB_DataType_Read;
        private Label LBL_DataType_Read;
        private Label LBL_StartAddress_Read;
        private TextBox TB_StartAddress_Read;
        private Button BTN_Read;
        private ListBox LB_Result;

        /// <summary>
        /// SPS is null until TCP_Init succeeds. Read, Write and Close before that throw, and the
        /// error is only shown in a message box.
        /// </summary>
        Base SPS = null;  

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.tabPage2 = new TabPage();
            this.BTN_TCP_Close = new Button();
            this.CB_SPS_Type_TCP = new ComboBox();
            this.LBL_SPS_Type_TCP = new Label();
            this.LBL_TimeOut_TCP = new Label();
            this.TB_TimeOut_TCP = new TextBox();
            this.LBL_Port_TCP = new Label();
            this.TB_Port_TCP = new TextBox();
            this.LBL_IP_Address_TCP = new Label();
            this.TB_IP_Address_TCP = new TextBox();
            this.BTN_TCP_Init = new Button();
            this.BTN_Write = new Button();
            this.LBL_Value_Read = new Label();
            this.TB_Value = new TextBox();
            this.LBL_Count_Read = new Label();
            this.TB_Count_Read = new TextBox();
            this.LBL_DBNr_Read = new Label();
            this.TB_DBNr_Read = new TextBox();
            this.CB_MemmoryType_Read = new ComboBox();
            this.LBL_MemmoryType_Read = new Label();
            this.CB_DataType_Read = new ComboBox();
            this.LBL_DataType_Read = new Label();
            this.LBL_StartAddress_Read = new Label();
            this.TB_StartAddress_Read = new TextBox();
            this.BTN_Read = new Button();
            this.LB_Result = new ListBox();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(240, 251);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.BTN_TCP_Close);
            this.tabPage1.Controls.Add(this.CB_SPS_Type_TCP);
            this.tabPage1.Controls.Add(this.LBL_SPS_Type_TCP);
            this.tabPage1.Controls.Add(this.LBL_TimeOut_TCP);
            this.tabPage1.Controls.Add(this.TB_TimeOut_TCP);
            this.tabPage1.Controls.Add(this.LBL_Port_TCP);
            this.tabPage1.Controls.Add(this.TB_Port_TCP);
            this.tabPage1.Controls.Add(this.LBL_IP_Address_TCP);
            this.tabPage1.Controls.Add(this.TB_IP_Address_TCP);
            this.tabPage1.Controls.Add(this.BTN_TCP_Init);
            this.tabPage1.Location = new Point(0, 0);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new Size(240, 228);
            this.tabPage1.Text = "Init";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.LB_Result);
            this.tabPage2.Controls.Add(this.BTN_Write);
            this.tabPage2.Controls.Add(this.LBL_Value_Read);
            this.tabPage2.Controls.Add(this.TB_Value);
            this.tabPage2.Controls.Add(this.LBL_Count_Read);
            this.tabPage2.Controls.Add(this.TB_Count_Read);
            this.tabPage2.Controls.Add(this.LBL_DBNr_Read);
            this.tabPage2.Controls.Add(this.TB_DBNr_Read);
            this.tabPage2.Controls.Add(this.CB_MemmoryType_Read);
            this.tabPage2.Controls.Add(this.LBL_MemmoryType_Read);
            this.tabPage2.Controls.Add(this.CB_DataType_Read);
            this.tabPage2.Controls.Add(this.LBL_DataType_Read);
            this.tabPage2.Controls.Add(this.LBL_StartAddress_Read);
            this.tabPage2.Controls.Add(this.TB_StartAddress_Read);
            this.tabPage2.Controls.Add(this.BTN_Read);
            this.tabPage2.Location = new Point(0, 0);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new Size(240, 228);
            this.tabPage2.Text = "AG-Functions";
            // 
            // BTN_TCP_Close
            // 
            this.BTN_TCP_Close.Location = new Point(131, 172);
            this.BTN_TCP_Close.Name = "BTN_TCP_Close";
            this.BTN_TCP_Close.Size = new Size(103, 40);
            this.BTN_TCP_Close.TabIndex = 20;
            this.BTN_TCP_Close.Text = "TCP_Close";
            this.BTN_TCP_Close.Click += new EventHandler(this.BTN_TCP_Close_Click);
            // 
            // CB_SPS_Type_TCP
            // 
            this.CB_SPS_Type_TCP.Location = new Point(9, 145);
            this.CB_SPS_Type_TCP.Name = "CB_SPS_Type_TCP";
            this.CB_SPS_Type_TCP.Size = new Size(225, 22);
            this.CB_SPS_Type_TCP.TabIndex = 19;
            this.CB_SPS_Type_TCP.SelectedIndexChanged += new EventHandler(this.CB_SPS_Type_TCP_SelectedIndexChanged_1);
            // 
            // LBL_SPS_Type_TCP
            // 
            this.LBL_SPS_Type_TCP.Location = new Point(6, 129);
            this.LBL_SPS_Type_TCP.Name = "LBL_SPS_Type_TCP";
            this.LBL_SPS_Type_TCP.Size = new Size(55, 13);
            this.LBL_SPS_Type_TCP.Text = "SPS Type";
            // 
            // LBL_TimeOut_TCP
            // 
            this.LBL_TimeOut_TCP.Location = new Point(6, 90);
            this.LBL_TimeOut_TCP.Name = "LBL_TimeOut_TCP";
            this.LBL_TimeOut_TCP.Size = new Size(106, 13);
            this.LBL_TimeOut_TCP.Text = "Timeout (ms)";
            // 
            // TB_TimeOut_TCP
            // 
            this.TB_TimeOut_TCP.Location = new Point(9, 106);
            this.TB_TimeOut_TCP.Name = "TB_TimeOut_TCP";
            this.TB_TimeOut_TCP.Size = new Size(225, 21);
            this.TB_TimeOut_TCP.TabIndex = 18;
            this.TB_TimeOut_TCP.Text = "5000";
            // 
            // LBL_Port_TCP
            // 
            this.LBL_Port_TCP.Location = new Point(6, 51);
            this.LBL_Port_TCP.Name = "LBL_Port_TCP";
            this.LBL_Port_TCP.Size = new Size(26, 13);
            this.LBL_Port_TCP.Text = "Port";
            // 
            // TB_Port_TCP
            // 
            this.TB_Port_TCP.Location = new Point(9, 67);
            this.TB_Port_TCP.Name = "TB_Port_TCP";
            this.TB_Port_TCP.Size = new Size(225, 21);
            this.TB_Port_TCP.TabIndex = 17;
            this.TB_Port_TCP.Text = "102";
            // 
            // LBL_IP_Address_TCP
            // 
            this.LBL_IP_Address_TCP.Location = new Point(6, 12);
            this.LBL_IP_Address_TCP.Name = "LBL_IP_Address_TCP";
            this.LBL_IP_Address_TCP.Size = new Size(58, 13);
            this.LBL_IP_Address_TCP.Text = "IP Address";
            // 
            // TB_IP_Address_TCP
            // 
            this.TB_IP_Address_TCP.Location = new Point(9, 28);
            this.TB_IP_Address_TCP.Name = "TB_IP_Address_TCP";
            this.TB_IP_Address_TCP.Size = new Size(225, 21);
            this.TB_IP_Address_TCP.TabIndex = 16;
            this.TB_IP_Address_TCP.Text = "192.168.2.99";
            // 
            // BTN_TCP_Init
            // 
            this.BTN_TCP_Init.Location = new Point(9, 172);
            this.BTN_TCP_Init.Name = "BTN_TCP_Init";
            this.BTN_TCP_Init.Size = new Size(103, 40);
            this.BTN_TCP_Init.TabIndex = 15;
            this.BTN_TCP_Init.Text = "TCP_Init";
            this.BTN_TCP_Init.Click += new EventHandler(this.BTN_TCP_Init_Click_1);
            // 
            // BTN_Write
            // 
            this.BTN_Write.Location = new Point(7, 114);
            this.BTN_Write.Name = "BTN_Write";
            this.BTN_Write.Size = new Size(103, 21);
            this.BTN_Write.TabIndex = 61;
            this.BTN_Write.Text = "Write";
            this.BTN_Write.Click += new EventHandler(this.BTN_Write_Click_1);
            // 
            // LBL_Value_Read
            // 
            this.LBL_Value_Read.Location = new Point(119, 95);
            this.LBL_Value_Read.Name = "LBL_Value_Read";
            this.LBL_Value_Read.Size = new Size(52, 13);
            this.LBL_Value_Read.Text = "Value";
            // 
            // TB_Value
            // 
            this.TB_Value.Location = new Point(119, 114);
            this.TB_Value.Name = "TB_Value";
            this.TB_Value.Size = new Size(114, 21);
            this.TB_Value.TabIndex = 60;
            this.TB_Value.Text = "0";
            // 
            // LBL_Count_Read
            // 
            this.LBL_Count_Read.Location = new Point(157, 44);
            this.LBL_Count_Read.Name = "LBL_Count_Read";
            this.LBL_Count_Read.Size = new Size(51, 13);
            this.LBL_Count_Read.Text = "Count";
            // 
            // TB_Count_Read
            // 
            this.TB_Count_Read.Location = new Point(160, 60);
            this.TB_Count_Read.Name = "TB_Count_Read";
            this.TB_Count_Read.Size = new Size(74, 21);
            this.TB_Count_Read.TabIndex = 59;
            this.TB_Count_Read.Text = "10";
            // 
            // LBL_DBNr_Read
            // 
            this.LBL_DBNr_Read.Location = new Point(82, 4);
            this.LBL_DBNr_Read.Name = "LBL_DBNr_Read";
            this.LBL_DBNr_Read.Size = new Size(39, 13);
            this.LBL_DBNr_Read.Text = "DB Nr.";
            // 
            // TB_DBNr_Read
            // 
            this.TB_DBNr_Read.Location = new Point(82, 20);
            this.TB_DBNr_Read.Name = "TB_DBNr_Read";
            this.TB_DBNr_Read.Size = new Size(73, 21);
            this.TB_DBNr_Read.TabIndex = 58;
            this.TB_DBNr_Read.Text = "1";
            // 
            // CB_MemmoryType_Read
            // 
            this.CB_MemmoryType_Read.Location = new Point(3, 19);
            this.CB_MemmoryType_Read.Name = "CB_MemmoryType_Read";
            this.CB_MemmoryType_Read.Size = new Size(73, 22);
            this.CB_MemmoryType_Read.TabIndex = 57;
            this.CB_MemmoryType_Read.SelectedIndexChanged += new EventHandler(this.CB_MemmoryType_Read_SelectedIndexChanged_1);
            // 
            // LBL_MemmoryType_Read
            // 
            this.LBL_MemmoryType_Read.Location = new Point(0, 3);
            this.LBL_MemmoryType_Read.Name = "LBL_MemmoryType_Read";
            this.LBL_MemmoryType_Read.Size = new Size(76, 13);
            this.LBL_MemmoryType_Read.Text = "MemmoryType";
            // 
            // CB_DataType_Read
            // 
            this.CB_DataType_Read.Location = new Point(6, 60);
            this.CB_DataType_Read.Name = "CB_DataType_Read";
            this.CB_DataType_Read.Size = new Size(149, 22);
            this.CB_DataType_Read.TabIndex = 56;
            this.CB_DataType_Read.SelectedIndexChanged += new EventHandler(this.CB_DataType_Read_SelectedIndexChanged_1);
            // 
            // LBL_DataType_Read
            // 
            this.LBL_DataType_Read.Location = new Point(3, 44);
            this.LBL_DataType_Read.Name = "LBL_DataType_Read";
            this.LBL_DataType_Read.Size = new Size(54, 13);
            this.LBL_DataType_Read.Text = "DataType";
            // 
            // LBL_StartAddress_Read
            // 
            this.LBL_StartAddress_Read.Location = new Point(161, 4);
            this.LBL_StartAddress_Read.Name = "LBL_StartAddress_Read";
            this.LBL_StartAddress_Read.Size = new Size(47, 13);
            this.LBL_StartAddress_Read.Text = "StartPos";
            // 
            // TB_StartAddress_Read
            // 
            this.TB_StartAddress_Read.Location = new Point(161, 20);
            this.TB_StartAddress_Read.Name = "TB_StartAddress_Read";
            this.TB_StartAddress_Read.Size = new Size(73, 21);
            this.TB_StartAddress_Read.TabIndex = 55;
            this.TB_StartAddress_Read.Text = "0";
            // 
            // BTN_Read
            // 
            this.BTN_Read.Location = new Point(7, 88);
            this.BTN_Read.Name = "BTN_Read";
            this.BTN_Read.Size = new Size(103, 20);
            this.BTN_Read.TabIndex = 54;
            this.BTN_Read.Text = "Read";
            this.BTN_Read.Click += new EventHandler(this.BTN_Read_Click_1);
            // 
            // LB_Result
            // 
            this.LB_Result.Location = new Point(7, 144);
            this.LB_Result.Name = "LB_Result";
            this.LB_Result.Size = new Size(226, 86);
            this.LB_Result.TabIndex = 68;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.tabControl1);
            this.Menu = this.mainMenu1;
            this.Name = "Form1";
            this.Text = "S7Connector";
            this.Load += new EventHandler(this.Form1_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        
        public Form1()
        {
            InitializeComponent();

        }
        

        private void BTN_TCP_Close_Click(object sender, EventArgs e)
        {
            try
            {
                SPS.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void CB_SPS_Type_TCP_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void TB_IP_Address_TCP_TextChanged(object sender, EventArgs e)
        {

        }

        private void BTN_TCP_Init_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// These are set only by the SelectedIndexChanged handlers. Setting SelectedIndex in
        /// Form1_Load fires them, which gives the initial values.
        /// </summary>
        TypeSeries TCP_Selected_SPSType;
        DataTypes Read_Selected_DataType;
        MemmoryTypes Read_Selected_MemmoryType;
       
        private void Form1_Load(object sender, EventArgs e)
        {
             // This is only stored.
             S7Connector.Licence = "nur Demo";

             // Items are enum values, so SelectedItem casts back to the enum and Text is the enum
             // name that the write switch compares.
             CB_SPS_Type_TCP.Items.Add(TypeSeries.S300);
             CB_SPS_Type_TCP.Items.Add(TypeSeries.S7200);
             CB_SPS_Type_TCP.Items.Add(TypeSeries.S7200_SMART);
             CB_SPS_Type_TCP.Items.Add(TypeSeries.S400);

             CB_SPS_Type_TCP.DropDownStyle = ComboBoxStyle.DropDownList;
             // Index 1 selects S7200.
             CB_SPS_Type_TCP.SelectedIndex = 1;

             CB_DataType_Read.Items.Add(DataTypes.BYTE);
             CB_DataType_Read.Items.Add(DataTypes.WORD);
             CB_DataType_Read.Items.Add(DataTypes.DATE);
             CB_DataType_Read.Items.Add(DataTypes.REAL);
             CB_DataType_Read.Items.Add(DataTypes.DWORD);
             CB_DataType_Read.Items.Add(DataTypes.S5TIME);
             CB_DataType_Read.Items.Add(DataTypes.INT);
             CB_DataType_Read.Items.Add(DataTypes.TIME_OF_DAY);
             CB_DataType_Read.Items.Add(DataTypes.TIMEIEC32);
             CB_DataType_Read.Items.Add(DataTypes.BOOL);
             CB_DataType_Read.Items.Add(DataTypes.COUNTER);
             // CHAR is not offered in the list.
             CB_DataType_Read.Items.Add(DataTypes.BOOLBLOCK);

             CB_DataType_Read.DropDownStyle = ComboBoxStyle.DropDownList;
             // Index 1 selects WORD.
             CB_DataType_Read.SelectedIndex = 1;

             CB_MemmoryType_Read.Items.Add(MemmoryTypes.DATABLOCK);
             CB_MemmoryType_Read.Items.Add(MemmoryTypes.INPUTS);
             CB_MemmoryType_Read.Items.Add(MemmoryTypes.FLAGS);
             CB_MemmoryType_Read.Items.Add(MemmoryTypes.OUTPUTS);
             CB_MemmoryType_Read.Items.Add(MemmoryTypes.TIMER);
             CB_MemmoryType_Read.Items.Add(MemmoryTypes.COUNTER);
             CB_MemmoryType_Read.Items.Add(MemmoryTypes.DIAGNOSTICBYTES);
             CB_MemmoryType_Read.Items.Add(MemmoryTypes.WORKMEMOMORY);
             CB_MemmoryType_Read.Items.Add(MemmoryTypes.LOADMEMOMORY);
             CB_MemmoryType_Read.Items.Add(MemmoryTypes.PERIPHERICALINPUTS);

             CB_MemmoryType_Read.DropDownStyle = ComboBoxStyle.DropDownList;
             // Index 1 selects INPUTS, not DATABLOCK.
             CB_MemmoryType_Read.SelectedIndex = 1;


    
        }
        
        private void BTN_TCP_Init_Click_1(object sender, EventArgs e)
        {
            try
            {
                // The port and timeout come from the text boxes. A non-numeric entry throws
                // FormatException, which is shown below.
                SPS = new TCPIP(TB_IP_Address_TCP.Text,Convert.ToInt32(TB_Port_TCP.Text),Convert.ToInt32(TB_TimeOut_TCP.Text),TCP_Selected_SPSType);
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void BTN_Write_Click(object sender, EventArgs e)
        {

        }

        private void CB_MemmoryType_Read_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void CB_DataType_Read_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void BTN_Read_Click(object sender, EventArgs e)
        {

        }

        private void BTN_Read_Click_1(object sender, EventArgs e)
        {
            try
            {
                short DBNr = Convert.ToInt16(TB_DBNr_Read.Text);
                short Count = Convert.ToInt16(TB_Count_Read.Text);
                int startAddress = Convert.ToInt32(TB_StartAddress_Read.Text);
                object result=SPS.AG_Read(DBNr,startAddress, Count,  Read_Selected_DataType,Read_Selected_MemmoryType);

                LB_Result.Items.Clear();
                // AG_Read always returns an Array.
                for(int i = 0; i<((Array)result).Length; i++)
                   LB_Result.Items.Add("VAL" + i.ToString("0000")+" = " +((Array)result).GetValue(i).ToString());

            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void BTN_Write_Click_1(object sender, EventArgs e)
        {
            try
            {
                short DBNr = Convert.ToInt16(TB_DBNr_Read.Text);
                short Count = Convert.ToInt16(TB_Count_Read.Text);
                int startAddress = Convert.ToInt32(TB_StartAddress_Read.Text);
                // This matches the enum name shown in the combo box. BOOLBLOCK has no case, so
                // choosing it writes nothing and shows no error.
                switch(CB_DataType_Read.Text)
                {
                    case "BYTE":
                        SPS.AG_Write(DBNr, startAddress, Read_Selected_MemmoryType,new byte[1]{Convert.ToByte(TB_Value.Text)});
                        break;
                    case "WORD":
                    // DATE and TIME_OF_DAY are written as raw numbers: a day count in 2 bytes, and
                    // milliseconds in 4 bytes.
                    case "DATE":
                        SPS.AG_Write(DBNr, startAddress, Read_Selected_MemmoryType, new ushort[1] { Convert.ToUInt16(TB_Value.Text) });
                        break;
                    case "INT":
                        SPS.AG_Write(DBNr, startAddress, Read_Selected_MemmoryType, new short[1] { Convert.ToInt16(TB_Value.Text) });
                        break;
                    case "REAL":
                        SPS.AG_Write(DBNr, startAddress, Read_Selected_MemmoryType, new float[1] { float.Parse(TB_Value.Text) });
                        break;
                    case "DWORD":
                    case "TIME_OF_DAY":
                        SPS.AG_Write(DBNr, startAddress, Read_Selected_MemmoryType, new uint[1] { Convert.ToUInt32(TB_Value.Text) });
                        break;
                    case "S5TIME":
                        // TB_Value is ignored here. 10 s and 11 s go to two consecutive words as
                        // 0x1100 and 0x1110 (base 100 ms).
                        S5Time[] t1 = new S5Time[2];
                        t1[0] = new S5Time(new System.TimeSpan(0,0,0,10,0));
                        t1[1] = new S5Time(new System.TimeSpan(0, 0, 0, 11, 0));
                        SPS.AG_Write(DBNr, startAddress, Read_Selected_MemmoryType, t1);
                        break;
                    case "TIMEIEC32":
                        TimeIEC32[] t2 = new TimeIEC32[1];
                        // This is a fixed 2 min 1.1 s, which is 121100 ms.
                        t2[0] = new TimeIEC32(new TimeSpan(0,0,2,1,100));
                        SPS.AG_Write(DBNr, startAddress, Read_Selected_MemmoryType, t2);
                        break;
                    case "COUNTER":
                        Counter[] t3 = new Counter[1];
                        // The counter must be 0 to 999, otherwise ToBcd throws.
                        t3[0] = new Counter(Convert.ToInt16(TB_Value.Text));
                        SPS.AG_Write(DBNr, startAddress, Read_Selected_MemmoryType, t3);
                        break;
                    case "BOOL":
                        bool t4 = false;
                        // Only "true" in any case counts as true, and "1" gives false.
                        // startAddress is used as a bit address.
                        if (TB_Value.Text.ToLower() == "true") t4 = true;
                        SPS.AG_Write(DBNr, startAddress, Read_Selected_MemmoryType, t4);
                        break;
                }
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void CB_SPS_Type_TCP_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            // The null check skips events where no item is selected.
            if (CB_SPS_Type_TCP.SelectedItem != null)
                TCP_Selected_SPSType = (TypeSeries)CB_SPS_Type_TCP.SelectedItem;
        }
        
    
        private void CB_MemmoryType_Read_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            if (CB_MemmoryType_Read.SelectedItem != null)
                Read_Selected_MemmoryType = (MemmoryTypes)CB_MemmoryType_Read.SelectedItem;
        }

        private void CB_DataType_Read_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            if (CB_DataType_Read.SelectedItem != null)
                Read_Selected_DataType = (DataTypes)CB_DataType_Read.SelectedItem;
        }
    }
}
