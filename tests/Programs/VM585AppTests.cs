/*
 * Drives the VM585App main form against StandInUnit units. The first test covers start-up with
 * server status, an older unit limited to firmware update, and the temp folder being emptied on
 * close. The second covers firmware update success and failure plus settings round trips. The
 * third covers the splash dialog, whose uploaded picture path is remembered. WhileSilent stops the
 * unit to produce failures, as in the other program tests.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using Zennotia.Tests.Devices;
using Zennotia.Tests.Helpers;
using Zennotia.Tests.WelbeNo;
using Zennotia.VM585;
using Zennotia.WelbeNo;

namespace Zennotia.Tests.Programs
{
    public class VM585AppTests
    {

        [Fact]
        public void StartsChecksTheServerKeepsAnOldUnitOutOfSettingsAndEmptiesTheTempFolderOnClose()
        {
            Ui.FreshAppData();
            using (new UpdateServer())
            using (frmAppMain form = Ui.Start<frmAppMain>())
            {
                Assert.Equal("VM585App (v1.0.0.0) - VM-585 Receiver Utility", form.Text);
                Ui.WaitFor(() => Ui.Find<Button>(form, "buttonLiveUpdate").Enabled);
                Assert.Equal("A newer software (v1.1.0.0) is available.\nA newer firmware (v1.0700) is available.", Ui.Text(form, "labelServerStatus"));

                // Revision 10050 must show as VM-585RX with an Emergency boot type, with firmware
                // update enabled and user settings disabled.
                using (StandInUnit unit = new StandInUnit("VM585", "10050"))
                {
                    Ui.WaitFor(() => Ui.Text(form, "labelHW") == "VM-585RX at " + unit.Port);
                    Assert.Equal("Emergency", Ui.Text(form, "labelBootType"));
                    Assert.True(Ui.Find<Control>(form, "groupBoxFwUpdate").Enabled);
                    Assert.False(Ui.Find<Control>(form, "ctrlVM585UserSettings").Enabled);
                }
                Ui.WaitFor(() => Ui.Text(form, "labelHW") == "Please connect a locator.");

                // A file written into TempDir just before Close must be gone once the form has
                // closed.
                File.WriteAllText(VMxxxDef.TempDir + "Splash.bmp", "left over");
                form.Close();
                Assert.Empty(Directory.GetFiles(VMxxxDef.TempDir));
            }
        }

        [Fact]
        public void FirmwareIsUpdatedOrAFailureReportedAndSettingsAreReadSavedAndPreset()
        {
            Ui.FreshAppData();
            // Pid_0115 is the same product id the UnitDetector test watches. The stale first
            // instance must not hide this unit.
            using (StandInUnit unit = new StandInUnit("VM585").AddStaleInstanceFirst("0115"))
            using (frmAppMain form = Ui.Start<frmAppMain>())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                Updates.Publish("VM585_1.0700.bin", VMxxxDef.AppDataDir);
                Ui.WaitFor(() => Ui.Find<Control>(form, "ctrlVM585UserSettings").Enabled);
                // CheckFirmware is public on this form and is called after publishing so the form
                // evaluates the new image. The successful update then adds three texts.
                form.CheckFirmware();
                Ui.Click(form, "buttonFwUpdate");
                Ui.WaitFor(() => boxes.Texts.Count == 3 && form.Enabled);
                Assert.Equal(File.ReadAllBytes(VMxxxDef.AppDataDir + "VM585_1.0700.bin"), File.ReadAllBytes(Path.Combine(StandInUnit.Root, "stubs", "run", "VM585", "files", "VM585.bin")));

                ComboBox frequency = Ui.Find<ComboBox>(form, "comboBoxFrequency");
                NumericUpDown contrast = Ui.Find<NumericUpDown>(form, "numericUpDownContrast");
                Assert.False(Ui.Find<Button>(form, "buttonSave").Enabled);
                Ui.Click(form, "buttonRead");
                // The items are boxed ints, so they are copied through an ArrayList into an object
                // array for comparison. The Read fills the list and selects 8192.
                Assert.Equal(new object[] { 512, 8192, 33000 }, new System.Collections.ArrayList(frequency.Items).ToArray());
                Assert.Equal(8192, frequency.SelectedItem);
                Assert.Equal(40, contrast.Value);
                Assert.True(Ui.Find<CheckBox>(form, "checkBoxAutoOff").Checked);

                // After Save and Read the new values must hold. Preset must then restore 8192 and
                // 40 with no further Read.
                frequency.SelectedItem = 33000;
                contrast.Value = 55;
                Ui.Find<CheckBox>(form, "checkBoxAutoOff").Checked = false;
                Ui.Click(form, "buttonSave");
                Ui.Click(form, "buttonRead");
                Assert.Equal(33000, frequency.SelectedItem);
                Assert.Equal(55, contrast.Value);
                Assert.False(Ui.Find<CheckBox>(form, "checkBoxAutoOff").Checked);
                Ui.Click(form, "buttonPreset");
                Assert.Equal(8192, frequency.SelectedItem);
                Assert.Equal(40, contrast.Value);

                // The wait checks for any failure message instead of a count, since earlier texts
                // already vary the total.
                unit.WhileSilent(() =>
                {
                    Ui.Click(form, "buttonFwUpdate");
                    Ui.WaitFor(() => boxes.Texts.Exists(t => t.StartsWith("Firmware update failed!\n")) && form.Enabled);
                });
            }
        }

        [Fact]
        public void SplashDialogUploadsTheChosenPictureClosesAndRemembersIt()
        {
            Ui.FreshAppData();
            string picture = SplashTests.Picture();
            using (StandInUnit unit = new StandInUnit("VM585"))
            using (frmAppMain form = Ui.Start<frmAppMain>())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                Ui.WaitFor(() => Ui.Find<Control>(form, "ctrlVM585UserSettings").Enabled);
                // The clicks run after the handler returns, so that the Browse dialog's own modal
                // loop can be answered in turn.
                boxes.OtherDialog = dialog => dialog.BeginInvoke((Action)(() =>
                {
                    // OtherDialog is replaced before Browse, so the file dialog goes to
                    // ChooseFile. The splash dialog is already in the handled set and is not
                    // passed again.
                    boxes.OtherDialog = fileDialog => Ui.ChooseFile(fileDialog, picture);
                    Ui.Click(dialog, "buttonSpBrowse");
                    Ui.Click(dialog, "buttonSpUpload");
                }));
                // Click returns only after the modal splash dialog closes, so the texts are
                // complete by then: first the confirmation, answered Yes by default, then the
                // success.
                Ui.Click(form, "buttonSplash");
                Assert.Equal(new[] { "Are you sure you want to upload splash screen?", "Splash screen update succeeded!" }, boxes.Texts);
                Assert.Equal(File.ReadAllBytes(VMxxxDef.TempDir + "Splash.bmp"), File.ReadAllBytes(Path.Combine(StandInUnit.Root, "stubs", "run", "VM585", "files", "Splash.bmp")));
            }
            // A new splash dialog, with no unit and no main form, must show the remembered path.
            using (frmSplashUpload again = new frmSplashUpload())
                Assert.Equal(picture, Ui.Find<TextBox>(again, "textBoxSpFile").Text);
        }
    }
}
