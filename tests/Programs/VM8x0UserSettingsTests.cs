/*
 * Tests the VM8x0UserSettings control alone on a bare form, connected to an i810 StandInUnit
 * through its i810 commands, with VMxxxDef set as VM880App sets it. One test reads, saves and
 * presets the settings, then checks which controls runLevel 0, 1 and 2 enable or show after a
 * Read. The other opens the shared splash dialog and uploads a picture. Each test closes its
 * connection itself, inside its using block.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using Zennotia.MMSInterop;
using Zennotia.Tests.Devices;
using Zennotia.Tests.Helpers;
using Zennotia.Tests.WelbeNo;
using Zennotia.VM8x0;
using Zennotia.WelbeNo;

namespace Zennotia.Tests.Programs
{
    public class VM8x0UserSettingsTests
    {
        /// <summary>
        /// Looks the name up as a plain control first, so one helper reads either a CheckBox or a
        /// RadioButton. Find throws if the name is missing or repeated.
        /// </summary>
        private static bool Checked(Control form, string name) { return Ui.Find<Control>(form, name) is CheckBox ? Ui.Find<CheckBox>(form, name).Checked : Ui.Find<RadioButton>(form, name).Checked; }

        /// <summary>Shows the control on the form, set up with the unit's i810 commands.</summary>
        private static SerialLANTEBEXConnection Host(Form form, StandInUnit unit)
        {
            // The control is added and the form shown before Setup receives the command object.
            // The caller closes the returned connection.
            SerialLANTEBEXConnection connection = unit.Connect();
            VM8x0UserSettings settings = new VM8x0UserSettings();
            form.Controls.Add(settings);
            form.Show();
            settings.Setup(connection.CreateCommandi810());
            return connection;
        }

        [Fact]
        public void ReadSaveAndPresetTheUnitsSettingsFollowingTheRunLevel()
        {
            Updates.AsVM880App();
            // runLevel is static, so it is set before hosting and changed later in the test to
            // check its effect.
            VMxxxDef.runLevel = 0;
            using (StandInUnit unit = new StandInUnit("i810"))
            using (Form form = new Form())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                SerialLANTEBEXConnection connection = Host(form, unit);
                // Before the first Read, Save and the compass style group are disabled.
                Assert.False(Ui.Find<Button>(form, "buttonSave").Enabled);
                Assert.False(Ui.Find<GroupBox>(form, "groupBoxCompassStyle").Enabled);

                Ui.Click(form, "buttonRead");
                // Comparing the values as one array shows all of them when any one differs.
                Assert.Equal(new object[] { "20 Min", "60%", true, true, true, "640", "900", true },
                    new object[] { Ui.Text(form, "labelAutoOff"), Ui.Text(form, "labelVolume"), Checked(form, "radioButtonImperial"), Checked(form, "radioButtonArrow"),
                        Checked(form, "radioButtondBScale"), Ui.Text(form, "labelBacklightMeasue"), Ui.Text(form, "textBoxBacklightThreshold"), Checked(form, "checkBoxSoilComp") });
                Assert.True(Ui.Find<CheckBox>(form, "checkBoxSoilComp").Enabled);

                Ui.Find<TrackBar>(form, "trackBarAutoOff").Value = 45;
                Ui.Find<TrackBar>(form, "trackBarVolume").Value = 80;
                Ui.Find<RadioButton>(form, "radioButtonMetric").Checked = true;
                Ui.Find<RadioButton>(form, "radioButtonOff").Checked = true;
                Ui.Find<RadioButton>(form, "radioButtonClassic").Checked = true;
                Ui.Find<TextBox>(form, "textBoxBacklightThreshold").Text = "950";
                Ui.Find<CheckBox>(form, "checkBoxSoilComp").Checked = false;
                Ui.Click(form, "buttonSave");
                Ui.Click(form, "buttonRead");
                // The backlight measure is left out of this check. Every other value must match
                // what was set.
                Assert.Equal(new object[] { "45 Min", "80%", true, true, true, "950", false },
                    new object[] { Ui.Text(form, "labelAutoOff"), Ui.Text(form, "labelVolume"), Checked(form, "radioButtonMetric"), Checked(form, "radioButtonOff"),
                        Checked(form, "radioButtonClassic"), Ui.Text(form, "textBoxBacklightThreshold"), Checked(form, "checkBoxSoilComp") });

                // Preset restores auto-off to 20 Min and the arrow style with no Read in between.
                Ui.Click(form, "buttonPreset");
                Assert.Equal("20 Min", Ui.Text(form, "labelAutoOff"));
                Assert.True(Checked(form, "radioButtonArrow"));

                // Each run level takes effect at the next Read. Level 1 disables the auto-off box,
                // enables the compass group and hides soil compensation; level 2 hides the compass
                // group.
                VMxxxDef.runLevel = 1;
                Ui.Click(form, "buttonRead");
                Assert.False(Ui.Find<CheckBox>(form, "checkBoxAutoOff").Enabled);
                Assert.True(Ui.Find<GroupBox>(form, "groupBoxCompassStyle").Enabled);
                Assert.False(Ui.Find<CheckBox>(form, "checkBoxSoilComp").Visible);
                VMxxxDef.runLevel = 2;
                Ui.Click(form, "buttonRead");
                Assert.False(Ui.Find<GroupBox>(form, "groupBoxCompassStyle").Visible);
                // Closed inside the using block, so the connection ends before the unit is
                // stopped.
                connection.Close();
            }
        }

        [Fact]
        public void SplashOpensTheSharedDialogThatUploadsThePicture()
        {
            Updates.AsVM880App();
            string picture = SplashTests.Picture();
            using (StandInUnit unit = new StandInUnit("i810"))
            using (Form form = new Form())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                SerialLANTEBEXConnection connection = Host(form, unit);
                // Follows the same flow as the VM585 splash test: the clicks are deferred with
                // BeginInvoke, and OtherDialog is switched so it answers the file dialog.
                boxes.OtherDialog = dialog => dialog.BeginInvoke((Action)(() =>
                {
                    boxes.OtherDialog = fileDialog => Ui.ChooseFile(fileDialog, picture);
                    Ui.Click(dialog, "buttonSpBrowse");
                    Ui.Click(dialog, "buttonSpUpload");
                }));
                Ui.Click(form, "buttonSplash");
                Assert.Contains("Splash screen update succeeded!", boxes.Texts);
                // The converted Splash.bmp in TempDir must match the file under the i810 unit's
                // folder.
                Assert.Equal(File.ReadAllBytes(VMxxxDef.TempDir + "Splash.bmp"), File.ReadAllBytes(Path.Combine(StandInUnit.Root, "stubs", "run", "i810", "files", "Splash.bmp")));
                connection.Close();
            }
        }
    }
}
