/*
 * Tests the live-update path: asking the update server for the newest software and firmware,
 * picking the newest local firmware file whose signature holds, decoding signed firmware, the sync
 * panel's status text, the download dialog, the about box and the event manager. Every test except
 * the about and event ones begins with Updates.AsVM880App(). UpdateServer is scoped by a using
 * block, so checks made after that block show what happens without a server.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;
using Zennotia.MyLocator;
using Zennotia.Tests.Devices;
using Zennotia.Tests.Helpers;
using Zennotia.WelbeNo;

namespace Zennotia.Tests.WelbeNo
{
    public class LiveUpdateTests
    {
        [Fact]
        public void CheckMyLocatorReadsTheNewestSoftwareAndFirmwareOrSaysItHasNoConnection()
        {
            Updates.AsVM880App();
            MyLocatorCtrl ctrl = new MyLocatorCtrl();
            // CheckMyLocator returns an empty string on success and fills ctrl.SwInfo, which keeps
            // its values after the server block ends.
            using (new UpdateServer())
                Assert.Equal("", ctrl.CheckMyLocator());
            Assert.Equal(new Version(1, 1, 0, 0), ctrl.SwInfo.swServerRev);
            // The firmware revision 1.0650 from the release notes is held as the integer 10650.
            Assert.Equal(10650u, ctrl.SwInfo.fwServerRev);
            Assert.StartsWith("VM880App 1.1.0.0:", ctrl.SwInfo.swReleaseNotes);
            Assert.StartsWith("VM-880 firmware 1.0650:", ctrl.SwInfo.fwReleaseNotes);
            // A fresh controller, asked after the server is gone, reports this text instead of an
            // empty string.
            Assert.Equal("No Mylocator connection", new MyLocatorCtrl().CheckMyLocator());
        }

        [Fact]
        public void GetLatestFirmwareTakesTheNewestValidlySignedFileOnly()
        {
            Updates.AsVM880App();
            MyLocatorCtrl ctrl = new MyLocatorCtrl();
            // Nothing has been published into AppDataDir yet, so there is no firmware to return.
            Assert.Null(ctrl.GetLatestFirmware());
            Updates.Publish("VM880_1.0620.bin", VMxxxDef.AppDataDir);
            Updates.Publish("VM880_1.0650.bin", VMxxxDef.AppDataDir);
            Updates.Publish("VM880App_1.1.0.0.exe", VMxxxDef.AppDataDir);
            Assert.Equal("VM880_1.0650.bin", ctrl.GetLatestFirmware().Name);
            Assert.Equal(10650u, ctrl.SwInfo.fwLocalRev);

            // One extra byte breaks the newest file's signature, and the result is null rather
            // than the still-intact 1.0620 file, so only the newest file is considered.
            File.AppendAllText(VMxxxDef.AppDataDir + "VM880_1.0650.bin", "x");
            Assert.Null(ctrl.GetLatestFirmware());
        }

        [Fact]
        public void DecodeFileWritesASignedPayloadAndRefusesOthers()
        {
            Updates.AsVM880App();
            string signed = Path.Combine(Updates.Published, "VM880_1.0620.bin");
            string decoded = Firmware.DecodeFile(signed, VMxxxDef.TempDir, VMxxxDef.GetCertificate());
            Assert.Equal(VMxxxDef.TempDir + "VM880_1.0620.bin", decoded);
            // The decoded copy in TempDir keeps the input's name and matches the signed file byte
            // for byte.
            Assert.Equal(File.ReadAllBytes(signed), File.ReadAllBytes(decoded));

            string altered = VMxxxDef.AppDataDir + "VM880_1.0650.bin";
            Updates.Publish("VM880_1.0650.bin", VMxxxDef.AppDataDir);
            // New contents no longer match the signature published beside the file.
            File.WriteAllText(altered, "other bytes");
            Assert.Equal("", Firmware.DecodeFile(altered, VMxxxDef.TempDir, VMxxxDef.GetCertificate()));
            // The signature lives in a separate ".sig" file, and without it decoding also returns
            // an empty string.
            File.Delete(altered + ".sig");
            Assert.Equal("", Firmware.DecodeFile(altered, VMxxxDef.TempDir, VMxxxDef.GetCertificate()));
        }

        [Fact]
        public void SyncPanelShowsUnitServerAndUpdateNotice()
        {
            Updates.AsVM880App();
            using (Form form = new Form())
            {
                SyncMyLocator sync = new SyncMyLocator();
                form.Controls.Add(sync);
                Label hw = Ui.Find<Label>(sync, "labelHW"), server = Ui.Find<Label>(sync, "labelServerStatus");
                Button liveUpdate = Ui.Find<Button>(sync, "buttonLiveUpdate");
                // An empty name with the second flag set shows the prompt to connect the board.
                sync.SetConnectionName("", true);
                Assert.Equal("Please connect MiniBoard first!", hw.Text);
                sync.SetConnectionName("VM-880 at /dev/ttyUSB0");
                Assert.Equal(Color.Green, hw.ForeColor);

                // Both server revisions exceed the local ones here, for example firmware 10650
                // against 10600.
                LiveUpdateInfo info = new LiveUpdateInfo { swServerRev = new Version(1, 1, 0, 0), fwServerRev = 10650, fwLocalRev = 10600 };
                sync.SetServerStatus("No Mylocator connection");
                // With an error status, SetupLiveUpdate keeps the status red and the button
                // disabled.
                sync.SetupLiveUpdate(info);
                Assert.Equal(Color.Red, server.ForeColor);
                Assert.False(liveUpdate.Enabled);

                sync.SetServerStatus("");
                Assert.Equal("Connected to MyLocator", server.Text);
                // After an empty status, SetupLiveUpdate replaces the connected text with one
                // notice per newer item, showing 10650 as v1.0650.
                sync.SetupLiveUpdate(info);
                Assert.Equal("A newer software (v1.1.0.0) is available.\nA newer firmware (v1.0650) is available.", server.Text);
                Assert.True(liveUpdate.Enabled);
            }
        }

        [Fact]
        public void LiveUpdateDownloadsTheNewerFirmwareAndInstallerThenCallsBack()
        {
            Updates.AsVM880App();
            MyLocatorCtrl ctrl = new MyLocatorCtrl();
            using (new UpdateServer())
            {
                Assert.Equal("", ctrl.CheckMyLocator());
                bool calledBack = false;
                // The dialog receives the SwInfo that CheckMyLocator filled, and callBack is
                // expected to run once the download finishes.
                using (frmLiveUpdate form = new frmLiveUpdate { swInfo = ctrl.SwInfo, callBack = () => calledBack = true })
                {
                    form.Show();
                    Assert.Contains("VM-880 firmware 1.0650:", Ui.Find<TextBox>(form, "textBoxNotes").Text);
                    Ui.Click(form, "buttonDownload");
                    Assert.True(calledBack);
                    // The download raises fwLocalRev to the server's firmware revision.
                    Assert.Equal(10650u, form.swInfo.fwLocalRev);
                    Assert.Contains(VMxxxDef.AppDataDir + "VM880App_1.1.0.0.exe", Ui.Find<Label>(form, "labelResult").Text);
                }
            }
            // After the server is gone, a new controller still finds 1.0650 as valid, so the
            // download stored the firmware together with its signature.
            Assert.Equal("VM880_1.0650.bin", new MyLocatorCtrl().GetLatestFirmware().Name);
            Assert.Equal(File.ReadAllBytes(Path.Combine(Updates.Published, "VM880App_1.1.0.0.exe")), File.ReadAllBytes(VMxxxDef.AppDataDir + "VM880App_1.1.0.0.exe"));
        }

        [Fact]
        public void AboutShowsNameDescriptionAndVersion()
        {
            using (frmAbout about = new frmAbout { appName = "VM880App", appDescription = "VM-880 Receiver Utility", appVersion = "1.0.0.0" })
            {
                about.Show();
                Assert.Equal("VM880App", Ui.Find<Label>(about, "labelName").Text);
                Assert.Equal("VM-880 Receiver Utility", Ui.Find<Label>(about, "labelDescription").Text);
                // The version label prefixes the given text with "Version ".
                Assert.Equal("Version 1.0.0.0", Ui.Find<Label>(about, "labelVersion").Text);
            }
        }

        [Fact]
        public void EventManagerRaisesItsEventsWithTheValuesGiven()
        {
            EventManager events = new EventManager();
            // Raising an event before any handler is attached must not throw.
            events.RaiseControlEvent(this, true);
            bool? enabled = null;
            events.ControlEnabler += (s, e) => enabled = e.value;
            events.Closing += (s, e) => e.Cancel = true;
            // This handler flips Cancel, so cancel, created as true, ends false, while the Closing
            // handler sets closing to true.
            events.Cancel += (s, e) => e.Cancel = !e.Cancel;
            events.RaiseControlEvent(this, false);
            CancelEventArgs closing = new CancelEventArgs(), cancel = new CancelEventArgs(true);
            events.RaiseClosingEvent(this, closing);
            events.RaiseCancelEvent(this, cancel);
            Assert.Equal(false, enabled);
            Assert.True(closing.Cancel);
            Assert.False(cancel.Cancel);
        }
    }
}
