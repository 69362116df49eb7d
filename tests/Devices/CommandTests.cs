/*
 * Integration tests for the LANTEBEX command classes over serial connections. Most tests start a
 * StandInUnit for a model name, connect to it and drive the typed command object. They then read
 * values back to check that settings, resets and file transfers took effect; HeldByUnit pulls an
 * uploaded file back so its bytes can be compared. The last test uses socat to make a
 * pseudo-terminal pair with nothing answering, to check timeouts, retries and a failed open.
 * Putting the class in the "units" collection keeps these tests from running alongside other tests
 * in that collection.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using Zennotia.Common;
using Zennotia.MMSInterop;

namespace Zennotia.Tests.Devices
{
    [Collection("units")]
    public class CommandTests
    {
        private static string TempFile(byte[] content)
        {
            // Each call gets its own file under a GUID name.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bin");
            File.WriteAllBytes(path, content);
            return path;
        }

        /// <summary>Fetches the named file back from the unit.</summary>
        private static byte[] HeldByUnit(IMTCConnection connection, string name)
        {
            // The local path ends in the unit's file name and sits in its own GUID directory, so
            // that name can be reused without clashes.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            connection.ReceiveFile(path, null);
            return File.ReadAllBytes(path);
        }

        [Fact]
        public void VM510ReadsWritesPresetsAndTakesFirmwareByteForByte()
        {
            using (StandInUnit unit = new StandInUnit("VM510"))
            {
                // The port is looked up in the registry, as the programs find it.
                SerialLANTEBEXConnection connection = new SerialLANTEBEXConnection();
                connection.SerialDevice = (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB\Vid_1e84&Pid_0116\znvm510\Device Parameters").GetValue("PortName");
                Assert.Equal(ConnectionError.NoError, connection.Open());
                LANTEBEXCommandVM510 vm510 = connection.CreateCommandVM510();
                Assert.Equal("VM-510RX", vm510.GetDeviceName());
                Assert.Equal(11400u, vm510.GetSoftwareRev());
                Assert.Equal(1, vm510.GetHardwareRev());
                Assert.Equal("SN510-00017", vm510.GetSerialString());
                // Both settings are read back after both writes, showing that each was kept.
                vm510.SetAutoOff(45);
                vm510.SetBackLightmV(1500);
                Assert.Equal(45, vm510.GetAutoOff());
                Assert.Equal(1500, vm510.GetBackLightmV());
                Assert.Equal(850, vm510.GetBackLightLevel());
                // PresetState returns auto-off to 30.
                vm510.PresetState();
                Assert.Equal(30, vm510.GetAutoOff());

                // 1024 bytes of the pattern i * 7 wrapped to a byte, so a dropped or reordered
                // byte changes the result.
                byte[] image = Enumerable.Range(0, 1024).Select(i => (byte)(i * 7)).ToArray();
                string path = TempFile(image);
                int lastTotal = 0, lastDone = 0;
                // The callback gets total and done byte counts; the last call reports 1024 of
                // 1024.
                vm510.UploadFirmware(path, (total, done) => { lastTotal = total; lastDone = done; });
                Assert.Equal(1024, lastTotal);
                Assert.Equal(1024, lastDone);
                // The file is fetched back under the same name it was sent with.
                Assert.Equal(image, HeldByUnit(connection, Path.GetFileName(path)));
                connection.Close();
            }
        }

        [Fact]
        public void VM585FrequencyLogCalibrationSplashAndFactoryReset()
        {
            using (StandInUnit unit = new StandInUnit("VM585"))
            {
                SerialLANTEBEXConnection connection = unit.Connect();
                LANTEBEXCommandVM585 vm585 = connection.CreateCommandVM585();
                Assert.Equal(new float[] { 8192, 512, 33000 }, vm585.GetFrequencyTable());
                // 512 is one of the values in the frequency table.
                vm585.SetFrequencyConfig(512);
                vm585.SetContrast(44);
                Assert.Equal(512, vm585.GetFrequencyConfig());
                Assert.Equal((ushort)44, vm585.GetContrast());

                string log = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".log");
                // GetLog returns 0 and writes the unit's log as text to the given path.
                Assert.Equal(0u, vm585.GetLog(log, null));
                Assert.StartsWith("VM-585 update log\r\n2026-11-02 firmware 1.0600 installed", File.ReadAllText(log));

                // On a comma-decimal PC the unit must still be sent a decimal point.
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    Assert.Equal(0u, vm585.SetCalCoefs(new[] { 1.5, -0.25 }));
                }
                finally
                {
                    // Restoring the culture in finally keeps the switch from leaking into later
                    // code on this thread.
                    Thread.CurrentThread.CurrentCulture = culture;
                }
                // The raw command's reply field 6 shows -0.25 written with a point.
                Assert.Equal("-0.25", connection.ExecuteCommand(9103, "0,1,1", 1000, 0)[6]);
                Assert.Equal("1", connection.ExecuteCommand(9103, "0,0,1", 1000, 0)[6]);

                // An image that is zero apart from its first byte is enough to compare the round
                // trip.
                byte[] splash = new byte[1086];
                splash[0] = (byte)'B';
                string path = TempFile(splash);
                vm585.UploadSplash(path, null);
                Assert.Equal(splash, HeldByUnit(connection, Path.GetFileName(path)));

                // FactoryReset returns frequency to 8192 and contrast to 40.
                vm585.FactoryReset();
                Assert.Equal(8192, vm585.GetFrequencyConfig());
                Assert.Equal((ushort)40, vm585.GetContrast());
                connection.Close();
            }
        }

        [Fact]
        public void I810SensorCalibrationByAgcCodeAndReset()
        {
            using (StandInUnit unit = new StandInUnit("i810"))
            {
                SerialLANTEBEXConnection connection = unit.Connect();
                LANTEBEXCommandi810 i810 = connection.CreateCommandi810();
                Assert.Equal("VM-810", i810.GetDeviceName());
                // Calibration is addressed by two indices, and a slot never set reads 0.
                Assert.Equal(1.25f, i810.GetSensorCal(0, 3));
                // SetSensorCal and SetSoundVolume return the value the unit now holds.
                Assert.Equal(2.5f, i810.SetSensorCal(2, 7, 2.5f));
                Assert.Equal(2.5f, i810.GetSensorCal(2, 7));
                Assert.Equal(0f, i810.GetSensorCal(6, 7));
                Assert.Equal(0.8f, i810.SetSoundVolume(0.8f));
                Assert.Equal(0.8f, i810.GetSoundVolume());
                i810.FactoryReset();
                // FactoryReset restores the volume to 0.6.
                Assert.Equal(0.6f, i810.GetSoundVolume());
                connection.Close();
            }
        }

        [Fact]
        public void VM5x0AndVM710AndVM880ReadAndWrite()
        {
            using (StandInUnit vm5x0Unit = new StandInUnit("VM5x0"))
            using (StandInUnit vm710Unit = new StandInUnit("VM710"))
            using (StandInUnit vm880Unit = new StandInUnit("VM880", "10200"))
            {
                // Three units run at once, each on its own connection.
                SerialLANTEBEXConnection c5x0 = vm5x0Unit.Connect(), c710 = vm710Unit.Connect(), c880 = vm880Unit.Connect();
                LANTEBEXCommandVM5x0 vm5x0 = c5x0.CreateCommandVM5x0();
                Assert.Equal("VM-540", vm5x0.GetDeviceName());
                Assert.Equal(2, vm5x0.GetDeviceType());
                vm5x0.SetContrast(50);
                Assert.Equal((ushort)50, vm5x0.GetContrast());

                LANTEBEXCommandVM710 vm710 = c710.CreateCommandVM710();
                Assert.Equal("VM-710", vm710.GetDeviceName());
                Assert.Equal(2u, vm710.GetBootLocation());
                vm710.SetSysOptions(6);
                Assert.Equal(6, vm710.GetSysOptions());
                // ResetSystem returns the system options to 4.
                vm710.ResetSystem();
                Assert.Equal(4, vm710.GetSysOptions());

                // The generic CreateCommand is enough to read the software revision.
                Assert.Equal(10200u, c880.CreateCommand().GetSoftwareRev());
                c5x0.Close(); c710.Close(); c880.Close();
            }
        }

        [Fact]
        public void RefusedCommandsRaiseTheirStatusAndVScanFormsReturnIt()
        {
            using (StandInUnit unit = new StandInUnit("VM510"))
            {
                SerialLANTEBEXConnection connection = unit.Connect();
                // The typed command throws MMSInteropException carrying the unit's status 3; the
                // vScan_ form returns that status instead of throwing.
                MMSInteropException refused = Assert.Throws<MMSInteropException>(() => connection.CreateCommandVM510().SetSerialString("SN-NEW"));
                Assert.Equal(3, refused.ErrorCode);
                string[] reply;
                Assert.Equal(3u, connection.vScan_ExecuteCommand(1005, "1,SN-NEW", 1000, 0, out reply));
                // A missing file gives status 2 both ways, while SendFile of a fresh file returns
                // 0.
                Assert.Equal(2, Assert.Throws<MMSInteropException>(() => connection.ReceiveFile("/tmp/missing.bin", null)).ErrorCode);
                Assert.Equal(2u, connection.vScan_ReceiveFile("/tmp/missing.bin", null));
                Assert.Equal(0u, connection.vScan_SendFile(TempFile(new byte[10]), null));
                connection.Close();
            }
        }

        [Fact]
        public void AUnitThatDoesNotAnswerIsRetriedThenRaised()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // socat links two pseudo-terminals: the connection opens "port", and the test reads at
            // "unit", where nothing ever answers.
            Process socat = Process.Start("socat", "pty,raw,echo=0,link=" + dir + "/unit pty,raw,echo=0,link=" + dir + "/port");
            try
            {
                // Waits up to 50 × 100 ms for socat to create the link.
                for (int i = 0; i < 50 && !File.Exists(dir + "/port"); i++) System.Threading.Thread.Sleep(100);
                // Reading the unit end with a one-byte buffer captures the command lines the
                // connection sends.
                using (FileStream unitEnd = new FileStream(dir + "/unit", FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1))
                {
                    // A 100 ms timeout keeps each unanswered attempt short.
                    SerialLANTEBEXConnection connection = new SerialLANTEBEXConnection { SerialDevice = dir + "/port", ConnectionTimeout = 100 };
                    Assert.Equal(ConnectionError.NoError, connection.Open());
                    MMSInteropException e = Assert.Throws<MMSInteropException>(() => connection.CreateCommandVM510().GetDeviceName());
                    // With no reply, the typed call gives up and throws with E_TIMEOUT as its
                    // code.
                    Assert.Equal((int)LANTEBEXCommand880C.E_ERROR.E_TIMEOUT, e.ErrorCode);
                    string[] reply;
                    // The vScan_ form returns status 2 instead of throwing; its last argument here
                    // is 1.
                    Assert.Equal(2u, connection.vScan_ExecuteCommand(1001, "", 100, 1, out reply));
                    connection.Close();
                    byte[] sent = new byte[200];
                    int count = unitEnd.Read(sent, 0, sent.Length);
                    // Six CMD lines from the typed call and two from the vScan_ call are expected,
                    // each attempt resending the command.
                    Assert.Equal(6 + 2, System.Text.Encoding.ASCII.GetString(sent, 0, count).Split('\n').Count(l => l.StartsWith("CMD,")));
                }
            }
            finally
            {
                // Killing socat in finally stops it even when an assertion fails.
                socat.Kill();
            }
            // Opening a device that does not exist returns OpenFailed rather than throwing.
            Assert.Equal(ConnectionError.OpenFailed, new SerialLANTEBEXConnection { SerialDevice = dir + "/no-such-port" }.Open());
        }
    }
}
