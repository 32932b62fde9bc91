using System;
using HIDClass;

namespace Configurator
{
	/// <summary>
	/// Form1's talk with the device: each job sends one report through MCHPHIDClass, and a read
	/// sends one and reads the answer.
	/// </summary>
	public partial class Form1
	{
		private const int ReportLength = 64;
		private const byte CmdSetConfig = 0x10;
		private const byte CmdReadConfig = 0x11;
		private const byte CmdSetManufacturer = 0x12;
		private const byte CmdSetProduct = 0x13;
		private const byte CmdSetVIDPID = 0x14;

		// The configuration report, as btnSetConfig_Click writes it and the device answers a read:
		// [0] command, [1] IO directions, [2] output defaults, [3] LED mode (0 none, 1 toggle,
		// 2 blink 100 ms, 3 blink 200 ms), [4] CTS/RTS, [5] USBCFG, [6] Suspend, [7] UPOL (1 when
		// enabled), [8..11] baud rate, least significant byte first.

		private bool SendManufacturerString(object sender, System.EventArgs e)
		{
			return SendString(CmdSetManufacturer, ManufacturerString.Text);
		}

		private bool SendProductString(object sender, System.EventArgs e)
		{
			return SendString(CmdSetProduct, ProductString.Text);
		}

		// The length, then one byte a character; what does not fit in the report is not sent.
		private bool SendString(byte command, string text)
		{
			byte[] report = new byte[ReportLength];
			report[0] = command;
			report[1] = (byte)Math.Min(text.Length, ReportLength - 2);
			System.Text.Encoding.ASCII.GetBytes(text, 0, report[1], report, 2);
			return MCHPHIDClass.WriteReport(report);
		}

		private void btnSetConfig_Click(object sender, System.EventArgs e)
		{
			uint ioConfig = BinToDec(tbIOConfig.Text);
			uint ioDefault = BinToDec(tbIODefault.Text);

			if ((ioConfig == 0xffff) || (ioDefault == 0xffff))
			{
				lbProgress.Items.Add("IO Config and Output Default must be 8 bits: not sent");
				return;
			}
			byte[] report = new byte[ReportLength];
			report[0] = CmdSetConfig;
			report[1] = (byte)ioConfig;
			report[2] = (byte)ioDefault;
			report[3] = LEDMode();
			report[4] = (byte)(HWFlowCtrl.Checked ? 1 : 0);
			report[5] = (byte)(cbULoad.Checked ? 1 : 0);
			report[6] = (byte)(cbSSPND.Checked ? 1 : 0);
			report[7] = (byte)(cbInvert.Checked ? 1 : 0);
			BitConverter.GetBytes(ToDec(cbBaudRate.Text)).CopyTo(report, 8);
			MCHPHIDClass.WriteReport(report);
		}

		// The same choice as the save handler makes: toggle, else blink fast or slow.
		private byte LEDMode()
		{
			if (!TxRxLEDs.Checked)
			{
				return 0;
			}
			if (rbLEDToggle.Checked)
			{
				return 1;
			}
			return (byte)(rb100mS.Checked ? 2 : 3);
		}

		private bool SendVIDPID(object sender, System.EventArgs e)
		{
			byte[] report = new byte[ReportLength];
			report[0] = CmdSetVIDPID;
			BitConverter.GetBytes((ushort)StringHexToInt(VendorID.Text)).CopyTo(report, 1);
			BitConverter.GetBytes((ushort)StringHexToInt(ProductID.Text)).CopyTo(report, 3);
			return MCHPHIDClass.WriteReport(report);
		}

		// The device's configuration report, or null, said in lbProgress, when it does not answer.
		private byte[] ReadConfiguration()
		{
			byte[] report = new byte[ReportLength];
			report[0] = CmdReadConfig;
			if (MCHPHIDClass.WriteReport(report) && MCHPHIDClass.ReadReport(report))
			{
				return report;
			}
			lbProgress.Items.Add("Read from device failed.  Is it still connected?");
			return null;
		}

		private void VerifyConfiguration(object sender, System.EventArgs e)
		{
			byte[] report = ReadConfiguration();

			if (report == null)
			{
				return;
			}
			string[] names = { "IO Config", "Output Default", "LED Function", "CTS/RTS", "USBCFG", "Suspend", "UPOL", "Baud Rate" };
			bool[] same = {
				BinToString(report[1]) == tbIOConfig.Text,
				BinToString(report[2]) == tbIODefault.Text,
				report[3] == LEDMode(),
				(report[4] != 0) == HWFlowCtrl.Checked,
				(report[5] != 0) == cbULoad.Checked,
				(report[6] != 0) == cbSSPND.Checked,
				(report[7] != 0) == cbInvert.Checked,
				BitConverter.ToUInt32(report, 8) == ToDec(cbBaudRate.Text) };
			string differs = "";
			for (int i = 0; i < names.Length; i++)
			{
				if (!same[i])
				{
					differs = differs + " " + names[i];
				}
			}
			lbProgress.Items.Add(differs == "" ? "Configuration verified" : "Configuration differs:" + differs);
		}

		private void ReadAll_Click(object sender, System.EventArgs e)
		{
			byte[] report = ReadConfiguration();

			if (report == null)
			{
				return;
			}
			// The boxes go first, since checking them clears IO Config positions.
			TxRxLEDs.Checked = (report[3] != 0);
			rbLEDToggle.Checked = (report[3] == 1);
			rbLEDBlink.Checked = (report[3] >= 2);
			rb100mS.Checked = (report[3] == 2);
			rb200mS.Checked = (report[3] == 3);
			HWFlowCtrl.Checked = (report[4] != 0);
			cbULoad.Checked = (report[5] != 0);
			cbSSPND.Checked = (report[6] != 0);
			cbInvert.Checked = (report[7] != 0);
			tbIOConfig.Text = BinToString(report[1]);
			tbIODefault.Text = BinToString(report[2]);
			cbBaudRate.Text = BitConverter.ToUInt32(report, 8).ToString();
		}
	}
}
