/*
 * Windows Forms window for editing the settings of a USB HID device: its string descriptors,
 * VID/PID, baud rate, IO pin directions and defaults, and LED and pin options. The
 * HIDClass.MCHPHIDClass layer is set up at load time for a fixed VID/PID and is set up again
 * whenever the user switches to the IDs in the text boxes. A timer polls the connection and pushes
 * the state through a hidden label into the status strip. Configure sends the settings to the
 * device in a fixed order. The File menu saves and loads the same fields as a line-oriented text
 * file, and the reader depends on the exact line order and wording the writer uses. Some checkbox
 * handlers also rewrite bits of the IO configuration string as a side effect.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace Configurator
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// IDs and serial number passed to HIDClassInit at load, before the user has chosen other
		/// IDs.
		/// </summary>
		private const uint VID = 0x04D8;
		private const uint PID = 0x00DF;
		private const uint SerialNumber = 16;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox ProductString;
		private System.Windows.Forms.TextBox ManufacturerString;
		private System.Windows.Forms.CheckBox TxRxLEDs;
		private System.Windows.Forms.CheckBox HWFlowCtrl;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox VendorID;
		private System.Windows.Forms.TextBox ProductID;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label lblConnected;
		private System.Windows.Forms.Timer timer1;
        private ListBox lbProgress;
		
        private Label label5;
        private Button btnResetDevice;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private OpenFileDialog openFileDialog1;
        private ToolStripMenuItem fileOpenToolStripMenuItem;
        private ToolStripMenuItem fileSaveToolStripMenuItem;
        private ToolStripMenuItem fileSaveAsToolStripMenuItem;
        private SaveFileDialog saveFileDialog1;
        private ComboBox cbBaudRate;
        /// <summary>
        /// One instance is created when the type initializes and is shown modally each time About
        /// is chosen.
        /// </summary>
        public static AboutForm AboutDlg = new AboutForm();
        private GroupBox groupBox2;
        private RadioButton rbLEDToggle;
        private RadioButton rbLEDBlink;
        private GroupBox gbBlinkLength;
        private RadioButton rb200mS;
        private RadioButton rb100mS;
        private CheckBox cbULoad;
        private CheckBox cbSSPND;
        private CheckBox cbInvert;
        private Label label6;
        private TextBox tbIOConfig;
        private TextBox tbIODefault;
        private Label label7;
        private Label label8;
        private Label label9;
        private Label lbUsingVID;
        private Label lbUsingPID;
        private Button btnSetUsing;
        private ToolStripMenuItem helpToolStripMenuItem;
        private HelpProvider helpProvider1;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel connStsStripLbl;
        private Label label10;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Path of the current settings file; it stays null until Open or Save As supplies one, and
        /// Save reuses it without asking again.
        /// </summary>
        private static string SettingsFileName = null;
		

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not when called from a
			// finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.ProductString = new System.Windows.Forms.TextBox();
			this.ManufacturerString = new System.Windows.Forms.TextBox();
			this.TxRxLEDs = new System.Windows.Forms.CheckBox();
			this.HWFlowCtrl = new System.Windows.Forms.CheckBox();
			this.VendorID = new System.Windows.Forms.TextBox();
			this.ProductID = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.lblConnected = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.lbProgress = new System.Windows.Forms.ListBox();
			this.label5 = new System.Windows.Forms.Label();
			this.btnResetDevice = new System.Windows.Forms.Button();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fileOpenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fileSaveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fileSaveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.cbBaudRate = new System.Windows.Forms.ComboBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.gbBlinkLength = new System.Windows.Forms.GroupBox();
			this.rb200mS = new System.Windows.Forms.RadioButton();
			this.rb100mS = new System.Windows.Forms.RadioButton();
			this.rbLEDToggle = new System.Windows.Forms.RadioButton();
			this.rbLEDBlink = new System.Windows.Forms.RadioButton();
			this.cbULoad = new System.Windows.Forms.CheckBox();
			this.cbSSPND = new System.Windows.Forms.CheckBox();
			this.cbInvert = new System.Windows.Forms.CheckBox();
			this.label6 = new System.Windows.Forms.Label();
			this.tbIOConfig = new System.Windows.Forms.TextBox();
			this.tbIODefault = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.lbUsingVID = new System.Windows.Forms.Label();
			this.lbUsingPID = new System.Windows.Forms.Label();
			this.btnSetUsing = new System.Windows.Forms.Button();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.connStsStripLbl = new System.Windows.Forms.ToolStripStatusLabel();
			this.label10 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.gbBlinkLength.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(22, 343);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(55, 13);
			this.label1.TabIndex = 10;
			this.label1.Text = "Vendor ID";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(22, 363);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(58, 13);
			this.label2.TabIndex = 11;
			this.label2.Text = "Product ID";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.ProductString);
			this.groupBox1.Controls.Add(this.ManufacturerString);
			this.groupBox1.Location = new System.Drawing.Point(12, 235);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(433, 82);
			this.groupBox1.TabIndex = 13;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "String Descriptors";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(4, 53);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(44, 13);
			this.label4.TabIndex = 14;
			this.label4.Text = "Product";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(4, 21);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(70, 13);
			this.label3.TabIndex = 13;
			this.label3.Text = "Manufacturer";
			// 
			// ProductString
			// 
			this.ProductString.Location = new System.Drawing.Point(79, 50);
			this.ProductString.Name = "ProductString";
			this.ProductString.Size = new System.Drawing.Size(347, 20);
			this.ProductString.TabIndex = 12;
			this.ProductString.Text = "MCP2200 USB Serial Port Emulator";
			// 
			// ManufacturerString
			// 
			this.ManufacturerString.Location = new System.Drawing.Point(79, 18);
			this.ManufacturerString.Name = "ManufacturerString";
			this.ManufacturerString.Size = new System.Drawing.Size(347, 20);
			this.ManufacturerString.TabIndex = 11;
			this.ManufacturerString.Text = "Example Electronics Corp.";
			// 
			// TxRxLEDs
			// 
			this.TxRxLEDs.AutoSize = true;
			this.TxRxLEDs.Location = new System.Drawing.Point(277, 320);
			this.TxRxLEDs.Name = "TxRxLEDs";
			this.TxRxLEDs.Size = new System.Drawing.Size(121, 17);
			this.TxRxLEDs.TabIndex = 7;
			this.TxRxLEDs.Text = "Enable Tx/Rx LEDs";
			this.TxRxLEDs.UseVisualStyleBackColor = true;
			this.TxRxLEDs.CheckedChanged += new System.EventHandler(this.TxRxLEDs_CheckedChanged);
			// 
			// HWFlowCtrl
			// 
			this.HWFlowCtrl.AutoSize = true;
			this.HWFlowCtrl.Location = new System.Drawing.Point(277, 338);
			this.HWFlowCtrl.Name = "HWFlowCtrl";
			this.HWFlowCtrl.Size = new System.Drawing.Size(133, 17);
			this.HWFlowCtrl.TabIndex = 8;
			this.HWFlowCtrl.Text = "Enable CTS/RTS Pins";
			this.HWFlowCtrl.UseVisualStyleBackColor = true;
			// 
			// VendorID
			// 
			this.VendorID.Location = new System.Drawing.Point(86, 338);
			this.VendorID.Name = "VendorID";
			this.VendorID.Size = new System.Drawing.Size(55, 20);
			this.VendorID.TabIndex = 0;
			this.VendorID.Text = "0x04D8";
			// 
			// ProductID
			// 
			this.ProductID.Location = new System.Drawing.Point(86, 361);
			this.ProductID.Name = "ProductID";
			this.ProductID.Size = new System.Drawing.Size(55, 20);
			this.ProductID.TabIndex = 2;
			this.ProductID.Text = "0x00DF";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(25, 490);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(187, 23);
			this.button1.TabIndex = 15;
			this.button1.Text = "Configure";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// lblConnected
			// 
			this.lblConnected.AutoSize = true;
			this.lblConnected.Location = new System.Drawing.Point(22, 474);
			this.lblConnected.Name = "lblConnected";
			this.lblConnected.Size = new System.Drawing.Size(79, 13);
			this.lblConnected.TabIndex = 15;
			this.lblConnected.Text = "Not Connected";
			this.lblConnected.Visible = false;
			this.lblConnected.TextChanged += new System.EventHandler(this.changeStatus);
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// lbProgress
			// 
			this.lbProgress.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbProgress.FormattingEnabled = true;
			this.lbProgress.ItemHeight = 14;
			this.lbProgress.Location = new System.Drawing.Point(13, 43);
			this.lbProgress.Name = "lbProgress";
			this.lbProgress.Size = new System.Drawing.Size(432, 186);
			this.lbProgress.TabIndex = 16;
			this.lbProgress.TabStop = false;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(22, 387);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(58, 13);
			this.label5.TabIndex = 17;
			this.label5.Text = "Baud Rate";
			// 
			// btnResetDevice
			// 
			this.btnResetDevice.Location = new System.Drawing.Point(223, 490);
			this.btnResetDevice.Name = "btnResetDevice";
			this.btnResetDevice.Size = new System.Drawing.Size(187, 23);
			this.btnResetDevice.TabIndex = 16;
			this.btnResetDevice.Text = "Reset to Default";
			this.btnResetDevice.UseVisualStyleBackColor = true;
			this.btnResetDevice.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.helpToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(459, 24);
			this.menuStrip1.TabIndex = 19;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileOpenToolStripMenuItem,
            this.fileSaveToolStripMenuItem,
            this.fileSaveAsToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
			this.fileToolStripMenuItem.Text = "&File";
			// 
			// fileOpenToolStripMenuItem
			// 
			this.fileOpenToolStripMenuItem.Name = "fileOpenToolStripMenuItem";
			this.fileOpenToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
			this.fileOpenToolStripMenuItem.Text = "Open";
			this.fileOpenToolStripMenuItem.Click += new System.EventHandler(this.fileOpenToolStripMenuItem_Click);
			// 
			// fileSaveToolStripMenuItem
			// 
			this.fileSaveToolStripMenuItem.Name = "fileSaveToolStripMenuItem";
			this.fileSaveToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
			this.fileSaveToolStripMenuItem.Text = "Save";
			this.fileSaveToolStripMenuItem.Click += new System.EventHandler(this.fileSaveToolStripMenuItem_Click);
			// 
			// fileSaveAsToolStripMenuItem
			// 
			this.fileSaveAsToolStripMenuItem.Name = "fileSaveAsToolStripMenuItem";
			this.fileSaveAsToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
			this.fileSaveAsToolStripMenuItem.Text = "Save As";
			this.fileSaveAsToolStripMenuItem.Click += new System.EventHandler(this.fileSaveAsToolStripMenuItem_Click);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
			this.helpToolStripMenuItem.Text = "Help";
			// 
			// aboutToolStripMenuItem
			// 
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
			this.aboutToolStripMenuItem.Text = "About";
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
			// 
			// cbBaudRate
			// 
			this.cbBaudRate.FormattingEnabled = true;
			this.cbBaudRate.Items.AddRange(new object[] {
            "300",
            "1200",
            "2400",
            "4800",
            "9600",
            "19200",
            "38400",
            "57600",
            "115200",
            "230400",
            "460800",
            "921600"});
			this.cbBaudRate.Location = new System.Drawing.Point(86, 384);
			this.cbBaudRate.Name = "cbBaudRate";
			this.cbBaudRate.Size = new System.Drawing.Size(118, 21);
			this.cbBaudRate.TabIndex = 4;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.gbBlinkLength);
			this.groupBox2.Controls.Add(this.rbLEDToggle);
			this.groupBox2.Controls.Add(this.rbLEDBlink);
			this.groupBox2.Enabled = false;
			this.groupBox2.Location = new System.Drawing.Point(223, 411);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(204, 68);
			this.groupBox2.TabIndex = 12;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "LED Function";
			// 
			// gbBlinkLength
			// 
			this.gbBlinkLength.Controls.Add(this.rb200mS);
			this.gbBlinkLength.Controls.Add(this.rb100mS);
			this.gbBlinkLength.Location = new System.Drawing.Point(99, 8);
			this.gbBlinkLength.Name = "gbBlinkLength";
			this.gbBlinkLength.Size = new System.Drawing.Size(99, 57);
			this.gbBlinkLength.TabIndex = 3;
			this.gbBlinkLength.TabStop = false;
			this.gbBlinkLength.Text = "Blink Duration";
			// 
			// rb200mS
			// 
			this.rb200mS.AutoSize = true;
			this.rb200mS.Location = new System.Drawing.Point(5, 35);
			this.rb200mS.Name = "rb200mS";
			this.rb200mS.Size = new System.Drawing.Size(59, 17);
			this.rb200mS.TabIndex = 2;
			this.rb200mS.TabStop = true;
			this.rb200mS.Text = "200 ms";
			this.rb200mS.UseVisualStyleBackColor = true;
			// 
			// rb100mS
			// 
			this.rb100mS.AutoSize = true;
			this.rb100mS.Location = new System.Drawing.Point(5, 11);
			this.rb100mS.Name = "rb100mS";
			this.rb100mS.Size = new System.Drawing.Size(59, 17);
			this.rb100mS.TabIndex = 1;
			this.rb100mS.TabStop = true;
			this.rb100mS.Text = "100 ms";
			this.rb100mS.UseVisualStyleBackColor = true;
			// 
			// rbLEDToggle
			// 
			this.rbLEDToggle.AutoSize = true;
			this.rbLEDToggle.Location = new System.Drawing.Point(7, 39);
			this.rbLEDToggle.Name = "rbLEDToggle";
			this.rbLEDToggle.Size = new System.Drawing.Size(87, 17);
			this.rbLEDToggle.TabIndex = 2;
			this.rbLEDToggle.TabStop = true;
			this.rbLEDToggle.Text = "Toggle LEDs";
			this.rbLEDToggle.UseVisualStyleBackColor = true;
			this.rbLEDToggle.CheckedChanged += new System.EventHandler(this.rbLEDToggle_CheckedChanged);
			// 
			// rbLEDBlink
			// 
			this.rbLEDBlink.AutoSize = true;
			this.rbLEDBlink.Location = new System.Drawing.Point(7, 16);
			this.rbLEDBlink.Name = "rbLEDBlink";
			this.rbLEDBlink.Size = new System.Drawing.Size(77, 17);
			this.rbLEDBlink.TabIndex = 1;
			this.rbLEDBlink.TabStop = true;
			this.rbLEDBlink.Text = "Blink LEDs";
			this.rbLEDBlink.UseVisualStyleBackColor = true;
			this.rbLEDBlink.CheckedChanged += new System.EventHandler(this.rbLEDBlink_CheckedChanged);
			// 
			// cbULoad
			// 
			this.cbULoad.AutoSize = true;
			this.cbULoad.Location = new System.Drawing.Point(277, 356);
			this.cbULoad.Name = "cbULoad";
			this.cbULoad.Size = new System.Drawing.Size(123, 17);
			this.cbULoad.TabIndex = 9;
			this.cbULoad.Text = "Enable USBCFG Pin";
			this.cbULoad.UseVisualStyleBackColor = true;
			this.cbULoad.CheckedChanged += new System.EventHandler(this.cbULoad_CheckedChanged);
			// 
			// cbSSPND
			// 
			this.cbSSPND.AutoSize = true;
			this.cbSSPND.Location = new System.Drawing.Point(277, 372);
			this.cbSSPND.Name = "cbSSPND";
			this.cbSSPND.Size = new System.Drawing.Size(122, 17);
			this.cbSSPND.TabIndex = 10;
			this.cbSSPND.Text = "Enable Suspend Pin";
			this.cbSSPND.UseVisualStyleBackColor = true;
			this.cbSSPND.CheckedChanged += new System.EventHandler(this.cbSSPND_CheckedChanged);
			// 
			// cbInvert
			// 
			this.cbInvert.AutoSize = true;
			this.cbInvert.Location = new System.Drawing.Point(277, 388);
			this.cbInvert.Name = "cbInvert";
			this.cbInvert.Size = new System.Drawing.Size(161, 17);
			this.cbInvert.TabIndex = 11;
			this.cbInvert.Text = "Invert UART Polarity (UPOL)";
			this.cbInvert.UseVisualStyleBackColor = true;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(22, 414);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(51, 13);
			this.label6.TabIndex = 29;
			this.label6.Text = "IO Config";
			// 
			// tbIOConfig
			// 
			this.tbIOConfig.Location = new System.Drawing.Point(86, 412);
			this.tbIOConfig.Name = "tbIOConfig";
			this.tbIOConfig.Size = new System.Drawing.Size(118, 20);
			this.tbIOConfig.TabIndex = 5;
			this.tbIOConfig.Text = "11111111";
			// 
			// tbIODefault
			// 
			this.tbIODefault.Location = new System.Drawing.Point(101, 438);
			this.tbIODefault.Name = "tbIODefault";
			this.tbIODefault.Size = new System.Drawing.Size(103, 20);
			this.tbIODefault.TabIndex = 6;
			this.tbIODefault.Text = "00000000";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(22, 440);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(76, 13);
			this.label7.TabIndex = 31;
			this.label7.Text = "Output Default";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(98, 320);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(29, 13);
			this.label8.TabIndex = 32;
			this.label8.Text = "New";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(150, 320);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(34, 13);
			this.label9.TabIndex = 33;
			this.label9.Text = "Using";
			// 
			// lbUsingVID
			// 
			this.lbUsingVID.Location = new System.Drawing.Point(150, 343);
			this.lbUsingVID.Name = "lbUsingVID";
			this.lbUsingVID.Size = new System.Drawing.Size(48, 14);
			this.lbUsingVID.TabIndex = 34;
			this.lbUsingVID.Text = "0x04D8";
			// 
			// lbUsingPID
			// 
			this.lbUsingPID.AutoSize = true;
			this.lbUsingPID.Location = new System.Drawing.Point(150, 363);
			this.lbUsingPID.Name = "lbUsingPID";
			this.lbUsingPID.Size = new System.Drawing.Size(44, 13);
			this.lbUsingPID.TabIndex = 35;
			this.lbUsingPID.Text = "0x00DF";
			// 
			// btnSetUsing
			// 
			this.btnSetUsing.Location = new System.Drawing.Point(205, 338);
			this.btnSetUsing.Name = "btnSetUsing";
			this.btnSetUsing.Size = new System.Drawing.Size(56, 42);
			this.btnSetUsing.TabIndex = 36;
			this.btnSetUsing.Text = "Update VID/PID";
			this.btnSetUsing.UseVisualStyleBackColor = true;
			this.btnSetUsing.Click += new System.EventHandler(this.btnSetUsing_Click);
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = "C:\\USB\\PIC18F14K50 Serial Port Emulator Project\\Documents\\MCP2200 Configuration Ut" +
    "ility.chm";
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.connStsStripLbl});
			this.statusStrip1.Location = new System.Drawing.Point(0, 518);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(459, 22);
			this.statusStrip1.TabIndex = 37;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(107, 17);
			this.toolStripStatusLabel1.Text = "Connection Status:";
			this.toolStripStatusLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// connStsStripLbl
			// 
			this.connStsStripLbl.Name = "connStsStripLbl";
			this.connStsStripLbl.Size = new System.Drawing.Size(337, 17);
			this.connStsStripLbl.Spring = true;
			this.connStsStripLbl.Text = "Not Connected";
			this.connStsStripLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(12, 27);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(39, 13);
			this.label10.TabIndex = 38;
			this.label10.Text = "Output";
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(459, 540);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.btnSetUsing);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.lbUsingPID);
			this.Controls.Add(this.lbUsingVID);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.tbIODefault);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.tbIOConfig);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.cbInvert);
			this.Controls.Add(this.cbSSPND);
			this.Controls.Add(this.cbULoad);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.cbBaudRate);
			this.Controls.Add(this.btnResetDevice);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.lbProgress);
			this.Controls.Add(this.lblConnected);
			this.Controls.Add(this.ProductID);
			this.Controls.Add(this.VendorID);
			this.Controls.Add(this.HWFlowCtrl);
			this.Controls.Add(this.TxRxLEDs);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.menuStrip1);
			this.HelpButton = true;
			this.helpProvider1.SetHelpKeyword(this, "form");
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.MaximizeBox = false;
			this.Name = "Form1";
			this.helpProvider1.SetShowHelp(this, true);
			this.Text = "MCP2200 Configuration Utility";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.gbBlinkLength.ResumeLayout(false);
			this.gbBlinkLength.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private void button1_Click(object sender, System.EventArgs e)
		{
            // Application.DoEvents after each progress message lets the list box repaint before
            // the next device call runs.
            lbProgress.Items.Add("Writing Manufacturer String Descriptor");
            Application.DoEvents();
			// Only the manufacturer string's result gates the rest; once it succeeds, the later
			// steps run whatever SendProductString returns.
			if(SendManufacturerString(sender, e))
			{
                lbProgress.Items.Add("Writing Product String Descriptor");
                Application.DoEvents();
                SendProductString(sender, e);

                Application.DoEvents();
                lbProgress.Items.Add("Writing Configurations");
                Application.DoEvents();
                btnSetConfig_Click(sender, e);
				
                lbProgress.Items.Add("Writing VID/PID");
                Application.DoEvents();
                SendVIDPID(sender, e);
                VerifyConfiguration(sender, e);
            }
            else
			{
                lbProgress.Items.Add("Write to device failed.  Is it still connected?");
            }			
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			// Must run before ReadAll_Click and the first timer tick, since both go through the
			// HID layer.
			HIDClass.MCHPHIDClass.HIDClassInit(VID, PID, SerialNumber);

            // Index 5 of the baud list is "19200".
            cbBaudRate.SelectedIndex = 5;           
            ReadAll_Click(sender,e);
            // Called once by hand so the connection status shows at once rather than after the
            // first timer interval.
            timer1_Tick(sender, e);
			timer1.Enabled = true;
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Writing lblConnected.Text raises its TextChanged event, which changeStatus uses to
			// copy the text to the status strip.
			if (HIDClass.MCHPHIDClass.IsConnected())
			{
                lblConnected.Text = "Connected";

            }
            else
			{
                lblConnected.Text = "Not Connected";
			}
		}


		private void btnReset_Click(object sender, System.EventArgs e)
		{
            ushort newVID;
            ushort newPID;

            // Parses the IDs typed by the user, which is where the device is expected to answer
            // now; the ushort cast keeps the low 16 bits.
            newVID = (ushort)StringHexToInt(VendorID.Text);
            newPID = (ushort)StringHexToInt(ProductID.Text);

            HIDClass.MCHPHIDClass.HIDClassInit(newVID, newPID, SerialNumber);

            lbUsingVID.Text = VendorID.Text;
            lbUsingPID.Text = ProductID.Text;
			
            // The default IDs go into the text boxes before SendVIDPID is called.
            VendorID.Text = "0x04D8";
            ProductID.Text = "0x00DF";

            if (SendVIDPID(sender, e))
            {
                lbProgress.Items.Add("VID & PID reset");
            }
            else
            {
                lbProgress.Items.Add("VID & PID reset failed");
                // On failure the boxes get back the user's IDs, now in lowercase hex, so 1240
                // becomes "0x04d8"; the Using labels keep the new IDs.
                VendorID.Text = string.Format("0x{0:x04}", newVID);
                ProductID.Text = string.Format("0x{0:x04}", newPID);

            }		        
		}

        /// <summary>
        /// Leading spaces are skipped. With a "0x" or "0X" prefix the rest is read as hex, and each
        /// non-hex character counts as digit 0, so "0x04D8" gives 4*256 + 13*16 + 8 = 1240. Without
        /// the prefix the text goes to Convert.ToUInt16, which throws on non-decimal text or on
        /// values outside 0..65535. Empty input returns 0.
        /// </summary>
        private uint StringHexToInt(string S)
        {
            int i;
            uint result = 0;
            i = 0;  //the starting point of the string
            if (S.Length > 0)
            {
                // With no "0x" prefix, any leading spaces stay in the text that is handed to
                // Convert.ToUInt16.
                while (S[i] == ' ')//Skip the spaces
                {
                    i++;
                    if (i >= S.Length) break;

                }
                if (S[i] == '0' && i + 1 < S.Length && (S[i + 1] == 'X' || S[i + 1] == 'x'))  // it is hexadecimal with "0x",or "0X"
                {
                    i = i + 2;
                    while (i < S.Length)
                    {
                        // Unchecked uint arithmetic: more than 8 hex digits shifts the high digits
                        // out without an error.
                        result = xtoi((sbyte)S[i]) + result * 16;
                        i++;
                    }
                }
                else result = System.Convert.ToUInt16(S);
            }
            return result;
        }

        private byte xtoi(sbyte ch)
        {
            byte val=0;

            // The byte cast makes characters below the range wrap to large values, so one unsigned
            // compare checks both ends: '/' gives 47-48 = 255 > 9, and 'D' fails the digit test
            // but gives 68-65 = 3 <= 5, so 13. Other characters return 0.
            if ((byte)(ch - '0') <= 9) val = (byte)(ch - '0');
            else if ((byte)(ch - 'A') <= 5) val = (byte)(ch - 'A' + 10);
            else if ((byte)(ch - 'a') <= 5) val = (byte)(ch - 'a' + 10);
            return val;
        }

		private void fileOpenToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
            this.openFileDialog1.InitialDirectory = "c:\\" ;
            this.openFileDialog1.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*"  ;
            // FilterIndex is 1-based, so 2 selects "All files".
            this.openFileDialog1.FilterIndex = 2 ;
            this.openFileDialog1.RestoreDirectory = true ;

            if(this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                SettingsFileName = openFileDialog1.FileName;

                // Lines are read in the order the Save handler writes them, and a missing line
                // comes back as null, which Substring then throws on.
                using (StreamReader settingsFile = File.OpenText(SettingsFileName))
                {
                    string inline;

                    lbUsingVID.Text = settingsFile.ReadLine();
                    lbUsingPID.Text = settingsFile.ReadLine();
                    VendorID.Text = settingsFile.ReadLine();
                    ProductID.Text = settingsFile.ReadLine();
                    // The line is matched against the list items; the file holds the text of the
                    // item that was selected when it was saved.
                    cbBaudRate.SelectedItem = settingsFile.ReadLine();
                    inline = settingsFile.ReadLine();
                    // "IO Configuration:" is 17 characters, so the eight bits follow it; a shorter
                    // line throws.
                    tbIOConfig.Text = inline.Substring(17, 8);
                    inline = settingsFile.ReadLine();
                    // "IO Default:" is 11 characters long.
                    tbIODefault.Text = inline.Substring(11, 8);
                    inline = settingsFile.ReadLine();
                    // These literals must match the writer's exactly. An unmatched line leaves the
                    // LED controls as they were.
                    if (inline == "Toggle TxRx LEDs")
                    {
                        // If the box was unchecked, checking it runs TxRxLEDs_CheckedChanged,
                        // which zeroes the first two bits of the IO config just loaded.
                        TxRxLEDs.Checked = true;
                        rbLEDToggle.Checked = true;
                        gbBlinkLength.Enabled = false;
                    }
                    else if (inline=="Blink TxRx LEDs fast")
                    {
                        TxRxLEDs.Checked = true;
                        rbLEDBlink.Checked = true;
                        gbBlinkLength.Enabled = true;
                        rb100mS.Checked = true;
                    }
                    else if (inline=="Blink TxRx LEDs slow")
                    {
                        TxRxLEDs.Checked = true;
                        rbLEDBlink.Checked = true;
                        gbBlinkLength.Enabled = true;
                        rb200mS.Checked = true;
                    }
                    else if (inline == "No TxRxLEDs")
                    {
                        TxRxLEDs.Checked = false;
                        rbLEDBlink.Checked = false;
                        gbBlinkLength.Enabled = false;
                        rb100mS.Checked = false;
                    }

                    // Any text other than this exact line, including null, clears the box.
                    if (settingsFile.ReadLine() == "Hardware Flow Control")
                    {
                        HWFlowCtrl.Checked = true;
                    }
                    else
                    {
                        HWFlowCtrl.Checked = false;
                    }

                    // The spelling "finction" has to match the writer's text for the option to
                    // load as enabled.
                    if (settingsFile.ReadLine() == "ULOAD pin finction enabled")
                    {
                        // Checking this box when it was unchecked runs cbULoad_CheckedChanged,
                        // which zeroes bit index 6 of the loaded IO config; cbSSPND below zeroes
                        // index 7 the same way.
                        cbULoad.Checked = true;
                    }
                    else
                    {
                        cbULoad.Checked = false;
                    }

                    if(settingsFile.ReadLine() == "SSPND pin finction enabled")
                    {
                        cbSSPND.Checked = true;
                    }
                    else
                    {
                        cbSSPND.Checked = false;
                    }

                    if (settingsFile.ReadLine() == "UPOL pin finction enabled")
                    {
                        cbInvert.Checked = true;
                    }
                    else
                    {
                        cbInvert.Checked = false;
                    }
                
                    ManufacturerString.Text = settingsFile.ReadLine();
                    ProductString.Text = settingsFile.ReadLine();
                }
            }
		}

		private void fileSaveToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
            if(SettingsFileName == null)
            {
                // Save As sets SettingsFileName only when its dialog returns OK.
                fileSaveAsToolStripMenuItem_Click(sender, e);
            }

            // Tested again because the dialog may have been cancelled, in which case nothing is
            // written.
            if(SettingsFileName != null)
            {
                // CreateText overwrites an existing file.
                StreamWriter sw = File.CreateText(SettingsFileName);
                sw.WriteLine(lbUsingVID.Text);
                sw.WriteLine(lbUsingPID.Text);
                sw.WriteLine(VendorID.Text);
                sw.WriteLine(ProductID.Text);
                // SelectedItem is written as text; with nothing selected the line is empty.
                sw.WriteLine(cbBaudRate.SelectedItem);
                // The prefixes set the fixed offsets (17 and 11) that the Open handler uses.
                sw.WriteLine("IO Configuration:" + tbIOConfig.Text);
                sw.WriteLine("IO Default:" + tbIODefault.Text);
                if (TxRxLEDs.Checked)
                {
                    if (rbLEDToggle.Checked)
                    {
                        sw.WriteLine("Toggle TxRx LEDs");
                    }
                    else if (rb100mS.Checked)
                    {
                        sw.WriteLine("Blink TxRx LEDs fast");
                    }
                    else
                    {
                        sw.WriteLine("Blink TxRx LEDs slow");
                    }
                }
                else
                {
                    sw.WriteLine("No TxRxLEDs");
                }
                if (HWFlowCtrl.Checked)
                {
                    sw.WriteLine("Hardware Flow Control");
                }
                else
                {
                    sw.WriteLine("No Hardware Flow Control");
                }
                if (cbULoad.Checked)
                {
                    sw.WriteLine("ULOAD pin finction enabled");
                }
                else
                {
                    sw.WriteLine("ULOAD pin finction disabled");
                }
                if (cbSSPND.Checked)
                {
                    sw.WriteLine("SSPND pin finction enabled");
                }
                else
                {
                    sw.WriteLine("SSPND pin finction disabled");
                }
                if (cbInvert.Checked)
                {
                    sw.WriteLine("UPOL pin finction enabled");
                }
                else
                {
                    sw.WriteLine("UPOL pin finction disabled");
                }
                sw.WriteLine(ManufacturerString.Text);
                sw.WriteLine(ProductString.Text);
                sw.Close();
            }
                
		}

		private void fileSaveAsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
            this.saveFileDialog1.InitialDirectory = "c:\\" ;
            this.saveFileDialog1.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*"  ;
            this.saveFileDialog1.FilterIndex = 2 ;
            this.saveFileDialog1.RestoreDirectory = true ;

            if(this.saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
               SettingsFileName = saveFileDialog1.FileName;
               // Goes back into the Save handler, which now finds a file name and writes.
               fileSaveToolStripMenuItem_Click(sender, e);
            }
			
		}

		private void TxRxLEDs_CheckedChanged(object sender, System.EventArgs e)
		{
            if(TxRxLEDs.Checked == true)
            {
                groupBox2.Enabled = true;
                // Turning the LEDs on forces the first two IO bits to 0, so "11111111" becomes
                // "00111111". Unchecking does not restore them.
                if(tbIOConfig.Text.Length> 2)
                {
                    tbIOConfig.Text = "00" + tbIOConfig.Text.Substring(2);
                }
            }
            else
            {
                groupBox2.Enabled = false;
            }
        }

		private void cbULoad_CheckedChanged(object sender, System.EventArgs e)
		{
            if((cbULoad.Checked == true)&& (tbIOConfig.Text.Length> 6))
            {
                // Sets the character at index 6 to 0: "11111111" becomes "11111101".
                tbIOConfig.Text = tbIOConfig.Text.Substring(0,6) + "0" + tbIOConfig.Text.Substring(7);
            }
        }

		private void cbSSPND_CheckedChanged(object sender, System.EventArgs e)
		{
            if((cbSSPND.Checked == true)&& (tbIOConfig.Text.Length> 6))
            {
                // Sets index 7 to 0 and drops anything after it: "11111111" becomes "11111110".
                tbIOConfig.Text = tbIOConfig.Text.Substring(0,7) + "0";
            }
		}

		private void rbLEDBlink_CheckedChanged(object sender, System.EventArgs e)
		{
            // The blink and toggle radios share a group, so switching raises both handlers, and
            // both set the duration group to the same state.
            if(rbLEDBlink.Checked == true)
            {
                gbBlinkLength.Enabled = true;
            }
            else
            {
                gbBlinkLength.Enabled = false;
            }
        }

		private void rbLEDToggle_CheckedChanged(object sender, System.EventArgs e)
		{
            if(rbLEDToggle.Checked == true)
            {
                gbBlinkLength.Enabled = false;
            }
            else
            {
                gbBlinkLength.Enabled = true;
            }
		}

		/// <summary>
		/// These three wrappers send one part of the configuration each, without the progress
		/// messages that Configure adds.
		/// </summary>
		private void btnSetVIDPID_Click(object sender, System.EventArgs e)
		{
            SendVIDPID(sender, e);
		}

		private void btnSetMfrString_Click(object sender, System.EventArgs e)
		{
            SendManufacturerString(sender, e);
		}

		private void btnSetProdString_Click(object sender, System.EventArgs e)
		{
            SendProductString(sender, e);
        }

		private uint ToDec(string text)
		{
			int pos;
			uint accum = 0;

			for(pos = 0; pos < text.Length; pos ++)
			{
				// The multiply comes before the digit test, so a non-digit counts as a 0 digit:
				// "1a2" gives 102. Empty text gives 0, and overflow wraps.
				accum = accum * 10;
                if ((text[pos] >= '0') && (text[pos] <= '9'))
                {
                    accum = text[pos] + accum - '0';
                }
			}
            return accum;
		}

		private uint BinToDec(string text)
		{
			uint bits = 0;

			// Only exactly eight characters are parsed, most significant bit first: "00111111"
			// gives 63.
			if(text.Length == 8)
			{
                for (int i = 0; i < 8; i++)
                {
                    bits = bits * 2;
                    switch (text[i])
                    {
                        case '1': bits = bits + 1;
                            break;
                        case '0':
                            break;
                        // A bad character is logged and counted as a 0 bit, so parsing goes on.
                        default: lbProgress.Items.Add("Invalid character in IO Configuration string");
                            break;
                    }
                }
			}
			else
			{
				// 0xffff is a value no 8-character string can give (at most 255).
				bits = 0xffff;
			}
            return (bits);
		}

		private string BinToString(byte inval)
		{
			string text = null;
			byte i;
			byte mask;

			// Bits go out from the highest (128) down, and the result always has 8 characters: 5
			// gives "00000101".
			mask = 128;
			
			for(i=0; i<8; i++)
			{
				if(inval >= mask)
				{
					text = text + "1";
					inval = (byte)(inval - mask);
				}
				else
				{
					text = text + "0";
				}
				mask = (byte)(mask / 2);
			}
			return text;
		}

		// Initialize HID layer to use new VID and PID to see if the part has
		// been set
		private void btnSetUsing_Click(object sender, System.EventArgs e)
		{
            ushort newVID;
            ushort newPID;

            newVID = (ushort)StringHexToInt(VendorID.Text);
            newPID = (ushort)StringHexToInt(ProductID.Text);
            HIDClass.MCHPHIDClass.HIDClassInit(newVID, newPID, SerialNumber);
            // Reads back from the device now reached at the new IDs.
            ReadAll_Click(sender, e);
            // The labels show the parsed values in uppercase hex, so a decimal entry of 1240 shows
            // as "0x04D8".
            lbUsingVID.Text = string.Format("0x{0:X04}", newVID);
            lbUsingPID.Text = string.Format("0x{0:X04}", newPID);

        }


		private void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
            AboutDlg.ShowDialog();
		}

		private void changeStatus(object sender, System.EventArgs e)
		{
            // lblConnected is hidden; this mirrors its text into the visible status strip each
            // time the text changes.
            connStsStripLbl.Text = lblConnected.Text;
		}

    }
}
