/*
 * Drives the VM880App main form. With the update server it covers the server check, About and the
 * live-update download. With a plugged unit it covers the unit's status, firmware update success
 * and failure, the splash dialog and unplugging. A last case covers a unit whose revision gets an
 * image read from the working directory instead of the downloaded one.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using Zennotia.Tests.Devices;
using Zennotia.Tests.Helpers;
using Zennotia.Tests.WelbeNo;
using Zennotia.VM880;
using Zennotia.WelbeNo;

namespace Zennotia.Tests.Programs
{
    public class VM880AppTests
    {

        [Fact]
        public void StartsChecksTheServerAndLiveUpdateDownloadsTheFirmware()
        {
            Ui.FreshAppData();
            using (new UpdateServer())
            using (frmAppMain form = Ui.Start<frmAppMain>())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                Assert.Equal("VM880App (v1.0.0.0) - VM-880 Receiver Utility", form.Text);
                // With no unit plugged and nothing downloaded, the hardware and local-revision
                // labels show their empty states.
                Assert.Equal("Please connect a locator.", Ui.Text(form, "labelHW"));
                Ui.WaitFor(() => Ui.Find<Button>(form, "buttonLiveUpdate").Enabled);
                Assert.Equal("A newer software (v1.1.0.0) is available.\nA newer firmware (v1.0650) is available.", Ui.Text(form, "labelServerStatus"));
                Assert.Equal("N/A", Ui.Text(form, "labelLocalRev"));

                string about = null;
                // Each OtherDialog closes its own dialog, so Click returns and the captured values
                // can be asserted.
                boxes.OtherDialog = dialog => { about = Ui.Text(dialog, "labelName") + "|" + Ui.Text(dialog, "labelDescription") + "|" + Ui.Text(dialog, "labelVersion"); dialog.Close(); };
                Ui.Click(form, "buttonAbout");
                Assert.Equal("VM880App|VM-880 Receiver Utility|Version 1.0.0.0", about);

                // The download must make v1.0650 the local revision and drop the firmware line
                // from the server status.
                boxes.OtherDialog = dialog => { Ui.Click(dialog, "buttonDownload"); dialog.Close(); };
                Ui.Click(form, "buttonLiveUpdate");
                Assert.Equal("v1.0650", Ui.Text(form, "labelLocalRev"));
                Assert.Equal("A newer software (v1.1.0.0) is available.", Ui.Text(form, "labelServerStatus"));
            }
            // This form starts after the update server is disposed, so it must report no
            // connection.
            using (frmAppMain form = Ui.Start<frmAppMain>())
                Ui.WaitFor(() => Ui.Text(form, "labelServerStatus") == "No Mylocator connection");
        }

        /// <summary>Starts the program with firmware 1.0650 downloaded.</summary>
        private static frmAppMain StartWithNewerFirmware()
        {
            // The form starts before the image is published, so CheckFirmware is called to pick
            // the image up. The caller disposes the form.
            Ui.FreshAppData();
            frmAppMain form = Ui.Start<frmAppMain>();
            Updates.Publish("VM880_1.0650.bin", VMxxxDef.AppDataDir);
            form.CheckFirmware();
            return form;
        }

        [Fact]
        public void APluggedUnitIsShownUpdatedWithTheNewerFirmwareOrToldOfAFailureAndUnpluggedAgain()
        {
            using (frmAppMain form = StartWithNewerFirmware())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                // Not in a using, because disposing it is the unplug checked at the end.
                StandInUnit unit = new StandInUnit("VM880");
                Ui.WaitFor(() => Ui.Text(form, "labelHW") == "VM-880 at " + unit.Port);
                Assert.Equal("v1.0600", Ui.Text(form, "labelUnitRev"));
                Assert.Equal("Normal", Ui.Text(form, "labelBootType"));
                Assert.Equal("A newer version is available.", Ui.Text(form, "labelFwStatus"));
                Assert.True(Ui.Find<Button>(form, "buttonSplash").Enabled);

                // A successful update adds three texts with the success message last. The failed
                // attempt adds three more, ending at index 5.
                Ui.Click(form, "buttonFwUpdate");
                Ui.WaitFor(() => boxes.Texts.Count == 3 && form.Enabled);
                Assert.Equal("Firmware update succeeded!\nYou have to reboot the locator to run the new firmware.", boxes.Texts[2]);
                Assert.Equal(File.ReadAllBytes(VMxxxDef.AppDataDir + "VM880_1.0650.bin"), File.ReadAllBytes(Path.Combine(StandInUnit.Root, "stubs", "run", "VM880", "files", "VM880.bin")));
                unit.WhileSilent(() =>
                {
                    Ui.Click(form, "buttonFwUpdate");
                    Ui.WaitFor(() => boxes.Texts.Count == 6 && form.Enabled);
                });
                Assert.StartsWith("Firmware update failed!\n", boxes.Texts[5]);

                bool splashOpened = false;
                // While a unit is present, the splash dialog must open enabled. After unplugging,
                // the splash button must be disabled.
                boxes.OtherDialog = dialog => { splashOpened = dialog is frmSplashUpload && dialog.Enabled; dialog.Close(); };
                Ui.Click(form, "buttonSplash");
                Assert.True(splashOpened);

                unit.Dispose();
                Ui.WaitFor(() => Ui.Text(form, "labelHW") == "Please connect a locator.");
                Assert.Equal("N/A", Ui.Text(form, "labelUnitRev"));
                Assert.False(Ui.Find<Button>(form, "buttonSplash").Enabled);
            }
        }

        [Fact]
        public void AUnitFrom10100To10550GetsTheBakedImageAndBadImagesAreRefused()
        {
            // VM880C_1.0589.bin is read by a relative name, so the working directory is set to the
            // output folder first. The unit starts before StartWithNewerFirmware, so it is already
            // plugged in when the form appears.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            using (StandInUnit unit = new StandInUnit("VM880", "10200").AddStaleInstanceFirst("0111"))
            using (frmAppMain form = StartWithNewerFirmware())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                Ui.WaitFor(() => Ui.Text(form, "labelUnitRev") == "v1.0200");
                // A limit of 1000 puts the refusal at index 0. Then 300 * 1024 = 307200 lets the
                // second click send the image, and three more texts bring the count to four.
                VMxxxDef.maxFirmwareSize = 1000;
                Ui.Click(form, "buttonFwUpdate");
                VMxxxDef.maxFirmwareSize = 300 * 1024;
                Ui.Click(form, "buttonFwUpdate");
                Ui.WaitFor(() => boxes.Texts.Count == 4 && form.Enabled);
                Assert.Equal("Firmware image file is too large.", boxes.Texts[0]);
                // Although 1.0650 was downloaded, the unit at v1.0200 must receive the
                // VM880C_1.0589.bin file.
                Assert.Equal(File.ReadAllBytes("VM880C_1.0589.bin"), File.ReadAllBytes(Path.Combine(StandInUnit.Root, "stubs", "run", "VM880", "files", "VM880C_1.0589.bin")));

                // From the temp folder the relative name no longer finds the file, so the fifth
                // text must report it missing.
                Directory.SetCurrentDirectory(Path.GetTempPath());
                Ui.Click(form, "buttonFwUpdate");
                Assert.Equal("Firmware image file doesn't exist.", boxes.Texts[4]);
            }
        }
    }
}
