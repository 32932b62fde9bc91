/*
 * Drives the configurator window through its controls, menus and dialogs and checks what it shows,
 * what it writes to a file and what the device keeps. Start shows a window and Press and Choose
 * click a button or menu item, each followed by Pump so that handlers and timer ticks run before
 * the assertions. A dialog opened by a click is modal, so Answer must be called before that click;
 * its timer then answers the dialog from inside the dialog's own message loop. Settings, Output,
 * Status and Text turn what the window shows into strings that the tests compare.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// One window at a time: the forms, the dialogs and the simulated device are shared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Configurator.Tests
{
	/// <summary>
	/// Drives Form1 as a user would, against the simulated device of stubs/HIDClass. A test that
	/// changes what the device keeps puts the defaults back, since every window starts by reading it.
	/// </summary>
	public class Form1Tests
	{
		/// <summary>
		/// The order in which Settings appends each box's state, so the expected string in
		/// SaveAskedForAFileAndOpenLoadsItBack reads in this order.
		/// </summary>
		private static readonly string[] Options = { "TxRxLEDs", "HWFlowCtrl", "cbULoad", "cbSSPND", "cbInvert", "rbLEDToggle", "rbLEDBlink", "rb100mS", "rb200mS" };

		private static Form1 Start()
		{
			Form1 form = new Form1();
			form.Show();
			Pump();
			return form;
		}

		// Lets the window handle its events, the timer's ticks among them.
		private static void Pump()
		{
			// Thirty passes of about 10 ms give roughly 300 ms, long enough for Answer's 100 ms
			// timer to tick more than once.
			for (int i = 0; i < 30; i++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		private static T Find<T>(Control parent, string name) where T : Control
		{
			// Searches nested controls too; a name that no control has throws at [0], and a
			// control of another type throws at the cast.
			return (T)parent.Controls.Find(name, true)[0];
		}

		private static void Press(Form form, string button)
		{
			Find<Button>(form, button).PerformClick();
			Pump();
		}

		private static void Choose(Form form, string menu, string item)
		{
			// Top-level menu text is compared with its ampersand access-key markers removed, while
			// the item below must match exactly.
			ToolStripMenuItem top = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First(m => m.Text.Replace("&", "") == menu);
			top.DropDownItems.OfType<ToolStripMenuItem>().First(m => m.Text == item).PerformClick();
			Pump();
		}

		// Answers the next dialog that opens: types path into its empty name box, if one is given,
		// and presses the button.
		private static void Answer(string path, string button)
		{
			// A Windows Forms timer ticks on the UI thread, so it still ticks while the dialog's
			// modal loop holds the click that opened it; ticks before any dialog opens find
			// nothing and keep the timer running.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				// Any visible form other than a Form1 is taken as the dialog.
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is Form1) && f.Visible);
				if (dialog != null)
				{
					timer.Stop();
					if (path != null)
					{
						// The file name box is found as the ComboBox with empty text; First throws
						// when the dialog has none.
						dialog.Controls.OfType<ComboBox>().First(c => c.Text == "").Text = path;
					}
					dialog.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
				}
			};
			timer.Start();
		}

		private static string[] Output(Form form)
		{
			return Find<ListBox>(form, "lbProgress").Items.Cast<object>().Select(i => i.ToString()).ToArray();
		}

		private static string Status(Form form)
		{
			return Find<StatusStrip>(form, "statusStrip1").Items["connStsStripLbl"].Text;
		}

		private static string Text(Form form, string name)
		{
			return Find<Control>(form, name).Text;
		}

		// The settings as the controls show them, one line.
		private static string Settings(Form form)
		{
			string shown = Text(form, "tbIOConfig") + " " + Text(form, "tbIODefault") + " " + Text(form, "cbBaudRate");
			foreach (string name in Options)
			{
				Control box = Find<Control>(form, name);
				// Every name in Options that is not a CheckBox is cast to RadioButton.
				shown += " " + (box is CheckBox ? ((CheckBox)box).Checked : ((RadioButton)box).Checked);
			}
			return shown;
		}

		// The option boxes first, since checking them clears IO Config positions.
		private static void Set(Form form, bool options, string ioConfig, string ioDefault, string baud, string vid, string pid)
		{
			Find<CheckBox>(form, "TxRxLEDs").Checked = options;
			Find<RadioButton>(form, "rbLEDBlink").Checked = options;
			Find<RadioButton>(form, "rb200mS").Checked = options;
			foreach (string name in new[] { "HWFlowCtrl", "cbULoad", "cbSSPND", "cbInvert" })
			{
				Find<CheckBox>(form, name).Checked = options;
			}
			Find<TextBox>(form, "tbIOConfig").Text = ioConfig;
			Find<TextBox>(form, "tbIODefault").Text = ioDefault;
			Find<ComboBox>(form, "cbBaudRate").SelectedItem = baud;
			Find<TextBox>(form, "VendorID").Text = vid;
			Find<TextBox>(form, "ProductID").Text = pid;
		}

		[Fact]
		public void StartShowsTheDeviceConnectedAt19200()
		{
			using (Form1 form = Start())
			{
				Assert.Equal("MCP2200 Configuration Utility", form.Text);
				// The window starts from the device's configuration, whose bytes 8 to 11 are 0x00
				// 0x4B 0x00 0x00, which is 0x4B00 or 19200, least significant byte first.
				Assert.Equal("19200", Text(form, "cbBaudRate"));
				Assert.Equal("Connected", Status(form));
			}
		}

		[Fact]
		public void SaveAskedForAFileAndOpenLoadsItBack()
		{
			// A fresh file name, so the file can exist only if Save writes it.
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			using (Form1 form = Start())
			{
				// No file is chosen yet: Save asks for one, and a cancelled dialog writes nothing.
				Answer(null, "Cancel");
				Choose(form, "File", "Save");
				Assert.False(File.Exists(path));

				Answer(path, "Save");
				Choose(form, "File", "Save As");
				Assert.Equal(new[] { "0x04D8", "0x00DF", "0x04D8", "0x00DF", "19200", "IO Configuration:11111111", "IO Default:00000000",
					"No TxRxLEDs", "No Hardware Flow Control", "ULOAD pin finction disabled", "SSPND pin finction disabled",
					"UPOL pin finction disabled", "Example Electronics Corp.", "MCP2200 USB Serial Port Emulator" }, File.ReadAllLines(path));

				// Save now writes to that file without asking.
				Set(form, true, "00110100", "00000101", "115200", "0x1234", "0x5678");
				Find<TextBox>(form, "ManufacturerString").Text = "Maker";
				Choose(form, "File", "Save");
				// The first two lines stay at the IDs the window looks for, while the next two
				// follow the VendorID and ProductID boxes.
				Assert.Equal(new[] { "0x04D8", "0x00DF", "0x1234", "0x5678", "115200", "IO Configuration:00110100", "IO Default:00000101",
					"Blink TxRx LEDs slow", "Hardware Flow Control", "ULOAD pin finction enabled", "SSPND pin finction enabled",
					"UPOL pin finction enabled", "Maker", "MCP2200 USB Serial Port Emulator" }, File.ReadAllLines(path));
			}
			using (Form1 form = Start())
			{
				Answer(path, "Open");
				Choose(form, "File", "Open");
				// Read in Options order: LEDs, flow control, ULOAD, SSPND and UPOL checked, toggle
				// off, blink on, 100 ms off, 200 ms on, as Set left them before saving.
				Assert.Equal("00110100 00000101 115200 True True True True True False True False True", Settings(form));
				Assert.Equal(new[] { "0x1234", "0x5678", "Maker" }, new[] { Text(form, "VendorID"), Text(form, "ProductID"), Text(form, "ManufacturerString") });
			}
			File.Delete(path);
		}

		[Fact]
		public void HelpAboutOpensAndCloses()
		{
			using (Form1 form = Start())
			{
				Answer(null, "OK");
				Choose(form, "Help", "About");
				// The About dialog is kept in a static field, so it can be checked after OK has
				// hidden it.
				Assert.False(Form1.AboutDlg.Visible);
				Assert.Equal(DialogResult.OK, Form1.AboutDlg.DialogResult);
			}
		}

		[Fact]
		public void OptionBoxesClearTheirIOConfigPositions()
		{
			using (Form1 form = Start())
			{
				Find<CheckBox>(form, "TxRxLEDs").Checked = true;
				Assert.True(Find<GroupBox>(form, "groupBox2").Enabled);
				// Checking TxRxLEDs clears the two leftmost positions: 11111111 becomes 00111111.
				Assert.Equal("00111111", Text(form, "tbIOConfig"));
				Find<CheckBox>(form, "cbULoad").Checked = true;
				// ULOAD clears the second position from the right, giving 00111101, and SSPND then
				// clears the rightmost, giving 00111100.
				Assert.Equal("00111101", Text(form, "tbIOConfig"));
				Find<CheckBox>(form, "cbSSPND").Checked = true;
				Assert.Equal("00111100", Text(form, "tbIOConfig"));
				// A shorter IO Config has no such positions and stays as typed.
				Find<CheckBox>(form, "cbULoad").Checked = false;
				Find<CheckBox>(form, "cbSSPND").Checked = false;
				// Five characters, so the positions that the boxes clear are not there.
				Find<TextBox>(form, "tbIOConfig").Text = "10101";
				Find<CheckBox>(form, "cbULoad").Checked = true;
				Find<CheckBox>(form, "cbSSPND").Checked = true;
				Assert.Equal("10101", Text(form, "tbIOConfig"));

				Find<RadioButton>(form, "rbLEDBlink").Checked = true;
				Assert.True(Find<GroupBox>(form, "gbBlinkLength").Enabled);
				Find<RadioButton>(form, "rbLEDToggle").Checked = true;
				Assert.False(Find<GroupBox>(form, "gbBlinkLength").Enabled);
			}
		}

		[Fact]
		public void ConfigureWritesWhatUpdateVIDPIDReadsBack()
		{
			using (Form1 form = Start())
			{
				Set(form, true, "00110100", "00000101", "115200", "0x1234", "0x5678");
				// Taken before the write, so that the reconnect below can only match it by reading
				// the device back.
				string written = Settings(form);
				Press(form, "button1");
				// button1 writes both strings, the configuration and the VID/PID, then compares
				// the device's configuration with the controls.
				Assert.Equal(new[] { "Writing Manufacturer String Descriptor", "Writing Product String Descriptor", "Writing Configurations",
					"Writing VID/PID", "Configuration verified" }, Output(form));

				// The device takes on the new IDs when it is looked for again.
				Set(form, false, "11111111", "00000000", "19200", "0x1234", "0x5678");
				Press(form, "btnSetUsing");
				Assert.Equal("Connected", Status(form));
				Assert.Equal(written, Settings(form));
				Assert.Equal("0x1234 0x5678", Text(form, "lbUsingVID") + " " + Text(form, "lbUsingPID"));

				// Writes the default IDs and settings back; the device takes the IDs when
				// btnSetUsing looks for it again.
				Set(form, false, "11111111", "00000000", "19200", "0x04D8", "0x00DF");
				Press(form, "button1");
				Assert.Equal("Configuration verified", Output(form).Last());
				Press(form, "btnSetUsing");
				Assert.Equal("Connected", Status(form));
			}
		}

		[Fact]
		public void ConfigureReportsWhatItCannotDo()
		{
			using (Form1 form = Start())
			{
				// An IO Config that is not 8 bits keeps the whole configuration back, the baud rate too.
				Find<TextBox>(form, "tbIOConfig").Text = "1111";
				Find<ComboBox>(form, "cbBaudRate").SelectedItem = "9600";
				Press(form, "button1");
				// The fourth line, after the two string writes and "Writing Configurations".
				Assert.Equal("IO Config and Output Default must be 8 bits: not sent", Output(form)[3]);
				// The device still holds 11111111 and 19200, so the typed 1111 and 9600 differ
				// while the other settings match.
				Assert.Equal("Configuration differs: IO Config Baud Rate", Output(form).Last());

				Find<TextBox>(form, "VendorID").Text = "0x1111";
				// Under 0x1111 no device answers, so the first write that button1 makes fails.
				Press(form, "btnSetUsing");
				Press(form, "button1");
				Assert.Equal("Write to device failed.  Is it still connected?", Output(form).Last());
			}
		}

		[Fact]
		public void UpdateVIDPIDLooksForTheDeviceUnderTheTypedIDs()
		{
			using (Form1 form = Start())
			{
				Find<TextBox>(form, "VendorID").Text = "0x1111";
				Find<TextBox>(form, "ProductID").Text = "0x2222";
				Press(form, "btnSetUsing");
				Assert.Equal("Not Connected", Status(form));
				// Connecting reads the device at once, and that read fails too.
				Assert.Equal("Read from device failed.  Is it still connected?", Output(form).Last());
				Assert.Equal("0x1111 0x2222", Text(form, "lbUsingVID") + " " + Text(form, "lbUsingPID"));

				// Without 0x the IDs are decimal: 1240 and 223 are the default 0x04D8 and 0x00DF.
				Find<TextBox>(form, "VendorID").Text = "1240";
				Find<TextBox>(form, "ProductID").Text = "223";
				Press(form, "btnSetUsing");
				Assert.Equal("Connected", Status(form));
				Assert.Equal("0x04D8 0x00DF", Text(form, "lbUsingVID") + " " + Text(form, "lbUsingPID"));
			}
		}

		[Fact]
		public void ResetToDefaultSendsTheDefaultIDs()
		{
			using (Form1 form = Start())
			{
				Find<TextBox>(form, "VendorID").Text = "0x1234";
				// The device takes VendorID 0x1234 with the unchanged ProductID 0x00DF, and
				// btnSetUsing finds it under those IDs.
				Press(form, "button1");
				Press(form, "btnSetUsing");
				Assert.Equal("Connected", Status(form));

				Press(form, "btnResetDevice");
				Assert.Equal("VID & PID reset", Output(form).Last());
				Press(form, "btnSetUsing");
				Assert.Equal("Connected", Status(form));
				// After the reset the boxes hold the default IDs, so btnSetUsing finds the device
				// under 0x04D8 again.
				Assert.Equal("0x04D8", Text(form, "lbUsingVID"));

				// Under IDs that no device has, the boxes get the typed IDs back.
				Find<TextBox>(form, "VendorID").Text = "0xABCD";
				Press(form, "btnResetDevice");
				Assert.Equal("VID & PID reset failed", Output(form).Last());
				// The boxes come back in lowercase hex, with the product ID still the default.
				Assert.Equal("0xabcd 0x00df", Text(form, "VendorID") + " " + Text(form, "ProductID"));
			}
		}
	}
}
