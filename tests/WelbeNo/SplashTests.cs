using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;
using Zennotia.MMSInterop;
using Zennotia.Tests.Devices;
using Zennotia.Tests.Helpers;
using Zennotia.WelbeNo;

namespace Zennotia.Tests.WelbeNo
{
    public class SplashTests
    {
        /// <summary>A 200x150 picture, white with a black square, as a PNG file.</summary>
        public static string Picture()
        {
            // A new GUID name gives each call its own file in the temp folder.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            using (Bitmap bitmap = new Bitmap(200, 150))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                // The square covers the middle of the 200x150 picture, from (50,30) to (150,120),
                // and its centre is at (100,75).
                g.FillRectangle(Brushes.Black, 50, 30, 100, 90);
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        /// <summary>Opens the shared dialog on a unit with the picture chosen, as after Browse.</summary>
        public static frmSplashUpload Open(LantebexInterface lantebex, string picture)
        {
            frmSplashUpload dialog = new frmSplashUpload();
            // The path is set before Setup and Show, and the test reads Splash.bmp right after
            // Open, so opening the dialog converts the picture.
            Ui.Find<TextBox>(dialog, "textBoxSpFile").Text = picture;
            dialog.Setup(lantebex);
            dialog.Show();
            return dialog;
        }

        [Fact]
        public void ThePictureIsConvertedPreviewedUploadedAndRememberedAndAFailedUploadIsReported()
        {
            Updates.AsVM880App();
            string picture = Picture();
            using (StandInUnit unit = new StandInUnit("VM880"))
            using (MessageBoxes boxes = new MessageBoxes())
            {
                SerialLANTEBEXConnection connection = unit.Connect();
                frmSplashUpload dialog = Open(connection.CreateCommand(), picture);
                string converted = VMxxxDef.TempDir + "Splash.bmp";
                using (Bitmap bmp = new Bitmap(converted))
                {
                    Assert.Equal(new Size(98, 64), bmp.Size);
                    Assert.Equal(PixelFormat.Format1bppIndexed, bmp.PixelFormat);
                    // In the 98x64 result, (49,32) lies at half the width and height, the same
                    // spot as the square's centre (100,75) in the 200x150 source, so it must be
                    // black. The corner pixel (2,2) comes from the white border.
                    Assert.Equal(Color.FromArgb(0, 0, 0).ToArgb(), bmp.GetPixel(49, 32).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(2, 2).ToArgb());
                }
                Assert.InRange(new FileInfo(converted).Length, 1, VMxxxDef.maxSplashSize);
                Assert.NotNull(Ui.Find<PictureBox>(dialog, "pictureBoxSplash").Image);

                Ui.Click(dialog, "buttonSpUpload");
                // The upload ends on its own schedule, so the test polls until the dialog disposes
                // itself after success.
                Ui.WaitFor(() => dialog.IsDisposed);
                Assert.Equal(new[] { "Are you sure you want to upload splash screen?", "Splash screen update succeeded!" }, boxes.Texts);

                string back = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Splash.bmp");
                Directory.CreateDirectory(Path.GetDirectoryName(back));
                // Reading the file back from the unit and comparing bytes shows the unit stored
                // exactly the converted bitmap.
                connection.ReceiveFile(back, null);
                Assert.Equal(File.ReadAllBytes(converted), File.ReadAllBytes(back));
                connection.Close();

                // A unit that no program watches, so that only the dialog meets its silence.
                using (StandInUnit silent = new StandInUnit("i810"))
                {
                    SerialLANTEBEXConnection silentConnection = silent.Connect();
                    frmSplashUpload failing = Open(silentConnection.CreateCommand(), picture);
                    // The unit gives no reply during this call, so the upload can only fail.
                    silent.WhileSilent(() =>
                    {
                        Ui.Click(failing, "buttonSpUpload");
                        // Two boxes come from the first upload, then a confirmation and a failure,
                        // and the dialog is enabled again after the failure.
                        Ui.WaitFor(() => boxes.Texts.Count == 4 && failing.Enabled);
                    });
                    Assert.StartsWith("Splash screen update failed!\n", boxes.Texts[3]);
                    // Unlike a success, a failure leaves the dialog open.
                    Assert.False(failing.IsDisposed);
                    failing.Close();
                    silentConnection.Close();
                }
            }
            // A new dialog starts with the last chosen picture path.
            using (frmSplashUpload again = new frmSplashUpload())
                Assert.Equal(picture, Ui.Find<TextBox>(again, "textBoxSpFile").Text);
        }

        [Fact]
        public void AnOversizedOrMissingConvertedFileIsRefused()
        {
            Updates.AsVM880App();
            // A command without any connection is enough, because both clicks stop before any
            // transfer.
            using (frmSplashUpload dialog = Open(new LANTEBEXCommand880C(), Picture()))
            using (MessageBoxes boxes = new MessageBoxes())
            {
                // A 98x64 one-bit BMP has 98-bit rows padded to 16 bytes, so its pixels alone take
                // 16×64 = 1024 bytes, above this limit.
                VMxxxDef.maxSplashSize = 1000;
                Ui.Click(dialog, "buttonSpUpload");
                File.Delete(VMxxxDef.TempDir + "Splash.bmp");
                Ui.Click(dialog, "buttonSpUpload");
                // Neither click shows the confirmation question, so the size and existence checks
                // run before it.
                Assert.Equal(new[] { "Splash screen image file is too large.", "Splash screen image file doesn't exist." }, boxes.Texts);
            }
        }
    }
}
