/*
 * Drives the VM510App main form end to end against StandInUnit units and the update server. It
 * covers start-up and server status, how the hardware label follows the unit's revision, and
 * refusal of another model. It also covers firmware size checks, update success and failure, and
 * reading, saving and presetting settings. The last test uploads a splash picture and checks that
 * its path is remembered. Each test starts with a fresh application-data folder, and failures come
 * from stopping the unit's process with WhileSilent.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using Zennotia.Tests.Devices;
using Zennotia.Tests.Helpers;
using Zennotia.Tests.WelbeNo;
using Zennotia.VM510;
using Zennotia.WelbeNo;

namespace Zennotia.Tests.Programs
{
    public class VM510AppTests
    {

        [Fact]
        public void StartsChecksTheServerAndShowsAPluggedUnitByItsHardwareRevision()
        {
            Ui.FreshAppData();
            using (new UpdateServer())
            using (frmAppMain form = Ui.Start<frmAppMain>())
            {
                Assert.Equal("VM510App (v1.0.0.0) - VM-510 Receiver Utility", form.Text);
                Ui.WaitFor(() => Ui.Find<Button>(form, "buttonLiveUpdate").Enabled);
                // Both newer versions come from the files UpdateServer publishes. The label is
                // read only after the live-update button turns enabled, which marks the end of the
                // server check.
                Assert.Equal("A newer software (v1.1.0.0) is available.\nA newer firmware (v1.1500) is available.", Ui.Text(form, "labelServerStatus"));
                Assert.False(Ui.Find<Control>(form, "ctrlVM510UserSettings").Enabled);

                // An empty revision must show as VM-510FFL+, and revision 11000 as VM-510FFL. The
                // first unit's using block unplugs it before the second unit starts.
                using (StandInUnit unit = new StandInUnit("VM510"))
                    Ui.WaitFor(() => Ui.Text(form, "labelHW") == "VM-510FFL+ at " + unit.Port);
                // After unplugging, the label and the disabled settings must come back before the
                // next unit is plugged in.
                Ui.WaitFor(() => Ui.Text(form, "labelHW") == "Please connect a locator.");
                Assert.False(Ui.Find<Control>(form, "ctrlVM510UserSettings").Enabled);
                using (StandInUnit unit = new StandInUnit("VM510", "11000"))
                    Ui.WaitFor(() => Ui.Text(form, "labelHW") == "VM-510FFL at " + unit.Port);
            }
        }

        [Fact]
        public void AUnitThatIsNotAVM510IsRefused()
        {
            Ui.FreshAppData();
            using (StandInUnit other = new StandInUnit("VM710"))
            using (frmAppMain form = Ui.Start<frmAppMain>())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                // Registers the Pid_0116 ids, which the firmware test also uses for a VM510 unit,
                // with a VM710 unit's port. The program then opens a port listed under VM510 ids,
                // but another model answers it.
                string key = @"SYSTEM\CurrentControlSet\Enum\USB\Vid_1e84&Pid_0116";
                Registry.LocalMachine.CreateSubKey(key + @"\znother\Device Parameters").SetValue("PortName", other.Port);
                try
                {
                    Ui.WaitFor(() => boxes.Texts.Contains("It is not a VM-510 system!"));
                    Assert.Equal("Please connect a locator.", Ui.Text(form, "labelHW"));
                    Assert.False(Ui.Find<Control>(form, "groupBoxFwUpdate").Enabled);
                    Assert.False(Ui.Find<Control>(form, "ctrlVM510UserSettings").Enabled);
                }
                finally
                {
                    // Deleted in finally, so a failed assertion does not leave this instance in
                    // the registry for the tests that follow.
                    Registry.LocalMachine.DeleteSubKeyTree(key);
                }
            }
        }

        [Fact]
        public void FirmwareUpdateSendsTheNewerImageAndRefusesOneTooLargeOrReportsAFailure()
        {
            Ui.FreshAppData();
            // The stale first instance points at a port that is gone, so detection must pass over
            // it to read v1.1400 from the unit's own port.
            using (StandInUnit unit = new StandInUnit("VM510").AddStaleInstanceFirst("0116"))
            using (frmAppMain form = Ui.Start<frmAppMain>())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                // The image is published after the form has started. The private CheckFirmware is
                // therefore invoked through reflection to evaluate the image, and the status must
                // then offer the newer version.
                Updates.Publish("VM510RX_1.1500.bin", VMxxxDef.AppDataDir);
                Ui.WaitFor(() => Ui.Text(form, "labelUnitRev") == "v1.1400");
                typeof(frmAppMain).GetMethod("CheckFirmware", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, null);
                Assert.Equal("A newer version is available.", Ui.Text(form, "labelFwStatus"));

                // With a limit of 4000, the too-large refusal is the first text. Raising the limit
                // to 327672 lets the next click send the image, which adds three more texts before
                // the form is enabled again, so the count reaches 4.
                VMxxxDef.maxFirmwareSize = 4000;
                Ui.Click(form, "buttonFwUpdate");
                Assert.Equal("Firmware image file is too large.", boxes.Texts[0]);
                VMxxxDef.maxFirmwareSize = 327672;
                Ui.Click(form, "buttonFwUpdate");
                Ui.WaitFor(() => boxes.Texts.Count == 4 && form.Enabled);
                // The file the test reads under stubs/run/VM510/files must equal the published
                // image byte for byte.
                Assert.Equal(File.ReadAllBytes(VMxxxDef.AppDataDir + "VM510RX_1.1500.bin"), File.ReadAllBytes(Path.Combine(StandInUnit.Root, "stubs", "run", "VM510", "files", "VM510RX.bin")));

                // Clicking and waiting inside WhileSilent keeps the unit stopped for the whole
                // attempt. The failed attempt also adds three texts, so its message is at index 6.
                unit.WhileSilent(() =>
                {
                    Ui.Click(form, "buttonFwUpdate");
                    Ui.WaitFor(() => boxes.Texts.Count == 7 && form.Enabled);
                });
                Assert.StartsWith("Firmware update failed!\n", boxes.Texts[6]);
            }
        }

        [Fact]
        public void SettingsAreReadSavedAndPresetAndTheSplashIsUploadedAndRemembered()
        {
            Ui.FreshAppData();
            string picture = SplashTests.Picture();
            using (StandInUnit unit = new StandInUnit("VM510"))
            using (frmAppMain form = Ui.Start<frmAppMain>())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                // Settings stay disabled until the unit is found. Save and the volume bar stay
                // disabled until the first Read.
                Ui.WaitFor(() => Ui.Find<Control>(form, "ctrlVM510UserSettings").Enabled);
                Assert.False(Ui.Find<Button>(form, "buttonSave").Enabled);
                Assert.False(Ui.Find<TrackBar>(form, "trackBarVolume").Enabled);
                Ui.Click(form, "buttonRead");
                Assert.Equal("30 Min", Ui.Text(form, "labelAutoOff"));
                Assert.Equal("850", Ui.Text(form, "labelBacklightMeasue"));
                Assert.Equal("1200", Ui.Text(form, "textBoxBacklightThreshold"));

                // Values are set directly on the controls. Saving must disable Save again, and the
                // following Read shows that the unit kept the new values.
                Ui.Find<TrackBar>(form, "trackBarVolume").Value = 40;
                Ui.Find<RadioButton>(form, "radioButtonImperial").Checked = true;
                Ui.Find<TextBox>(form, "textBoxBacklightThreshold").Text = "1333";
                Ui.Click(form, "buttonSave");
                Assert.False(Ui.Find<Button>(form, "buttonSave").Enabled);
                Ui.Click(form, "buttonRead");
                Assert.Equal("40%", Ui.Text(form, "labelVolume"));
                Assert.True(Ui.Find<RadioButton>(form, "radioButtonImperial").Checked);
                Assert.Equal("1333", Ui.Text(form, "textBoxBacklightThreshold"));
                // Preset must bring back 75% volume and a 1200 threshold, whatever was saved
                // before.
                Ui.Click(form, "buttonPreset");
                Assert.Equal("75%", Ui.Text(form, "labelVolume"));
                Assert.Equal("1200", Ui.Text(form, "textBoxBacklightThreshold"));

                // Browse opens a modal file dialog, which MessageBoxes hands to ChooseFile.
                // Choosing the picture must also write a 128x128 Splash.bmp into TempDir.
                boxes.OtherDialog = dialog => Ui.ChooseFile(dialog, picture);
                Ui.Click(form, "buttonSpBrowse");
                Assert.Equal(picture, Ui.Text(form, "textBoxSpFile"));
                using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(VMxxxDef.TempDir + "Splash.bmp"))
                    Assert.Equal(new System.Drawing.Size(128, 128), bmp.Size);
                Ui.Click(form, "buttonSpUpload");
                Ui.WaitFor(() => boxes.Texts.Contains("Splash screen update succeeded!") && form.Enabled);
                Assert.Equal(File.ReadAllBytes(VMxxxDef.TempDir + "Splash.bmp"), File.ReadAllBytes(Path.Combine(StandInUnit.Root, "stubs", "run", "VM510", "files", "Splash.bmp")));

                // Click asserts the button is enabled, so the test first waits for the upload
                // button to be enabled again after the success.
                Ui.WaitFor(() => Ui.Find<Button>(form, "buttonSpUpload").Enabled);
                unit.WhileSilent(() =>
                {
                    Ui.Click(form, "buttonSpUpload");
                    Ui.WaitFor(() => boxes.Texts.Exists(t => t.StartsWith("Splash screen update failed!\n")) && Ui.Find<Button>(form, "buttonSpUpload").Enabled);
                });
            }
            // A new form in the same application-data folder must show the remembered picture
            // path.
            using (frmAppMain again = Ui.Start<frmAppMain>())
                Assert.Equal(picture, Ui.Text(again, "textBoxSpFile"));

            // A remembered picture that can no longer be loaded leaves no converted file to upload.
            File.WriteAllText(picture, "not a picture");
            try
            {
                // MessageBoxes is created before the form, so a box shown while the form starts is
                // answered and recorded.
                using (MessageBoxes boxes = new MessageBoxes())
                using (frmAppMain again = Ui.Start<frmAppMain>())
                {
                    Assert.Contains("Splash screen image file can't be loaded.", boxes.Texts);
                    Assert.False(File.Exists(VMxxxDef.TempDir + "Splash.bmp"));
                }
            }
            finally
            {
                // Removes the overwritten picture even when an assertion fails.
                File.Delete(picture);
            }
        }
    }
}
