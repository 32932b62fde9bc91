// A stand-in for the USB device and its HID library, which can't be had here. It holds one
// simulated bridge chip in memory and has only the members that the Configurator calls: it keeps
// what the reports send it and answers a read with the configuration it keeps.
using System;
using System.Text;

namespace HIDClass
{
	public class MCHPHIDClass
	{
		private const byte SetConfig = 0x10;
		private const byte ReadConfig = 0x11;
		private const byte SetManufacturer = 0x12;
		private const byte SetProduct = 0x13;
		private const byte SetVIDPID = 0x14;

		// The IDs the device enumerates under, the ones it takes on when it enumerates again, and
		// the ones the host looks for.
		private static uint deviceVID = 0x04D8, devicePID = 0x00DF;
		private static uint nextVID = deviceVID, nextPID = devicePID;
		private static uint hostVID, hostPID;

		// The settings the form shows by default, in the layout that SetConfig sends: IO Config
		// 11111111, Output Default 00000000, no LEDs or pin options, 19200 baud.
		private static byte[] config = { SetConfig, 0xFF, 0x00, 0, 0, 0, 0, 0, 0x00, 0x4B, 0x00, 0x00 };
		private static string manufacturer = "Example Electronics Corp.";
		private static string product = "MCP2200 USB Serial Port Emulator";
		private static byte[] answer;

		/// <summary>
		/// Looks for the device under VID and PID. The device enumerates again first, so a VID/PID
		/// that it was sent is taken on here. The one simulated device has no serial number.
		/// </summary>
		public static void HIDClassInit(uint VID, uint PID, uint SerialNumber)
		{
			deviceVID = nextVID;
			devicePID = nextPID;
			hostVID = VID;
			hostPID = PID;
			answer = null;
		}

		public static bool IsConnected()
		{
			return hostVID == deviceVID && hostPID == devicePID;
		}

		/// <summary>Sends one report, whose byte 0 is the command; false when the device is not there or does not know the command.</summary>
		public static bool WriteReport(byte[] report)
		{
			if (!IsConnected())
			{
				return false;
			}
			switch (report[0])
			{
				case SetConfig:
					config = (byte[])report.Clone();
					break;
				case ReadConfig:
					answer = (byte[])config.Clone();
					break;
				case SetManufacturer:
					manufacturer = Encoding.ASCII.GetString(report, 2, report[1]);
					break;
				case SetProduct:
					product = Encoding.ASCII.GetString(report, 2, report[1]);
					break;
				case SetVIDPID:
					nextVID = BitConverter.ToUInt16(report, 1);
					nextPID = BitConverter.ToUInt16(report, 3);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>Reads the device's answer to the last report into report; false when there is none.</summary>
		public static bool ReadReport(byte[] report)
		{
			if (!IsConnected() || answer == null)
			{
				return false;
			}
			Array.Copy(answer, report, Math.Min(answer.Length, report.Length));
			answer = null;
			return true;
		}
	}
}
