/*
 * Shows a 98x64 one-bit preview of a chosen image and sends it to a connected unit on a worker
 * thread. Setup stores the connection and the source path; when the file exists, UpdatePictureBox
 * converts the image and saves it as a BMP in the temp directory. That temp file, not the source,
 * is what the Upload button checks and sends. The click handler disables this control and its
 * parent, then starts UploadSplash on a new thread. UploadSplash reports progress through
 * FileTransferProgressCallback and progUpdate, which Invoke runs on the UI thread, then re-enables
 * the controls and, on success, invokes callBack.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Resources;

using Zennotia.Common;
using Zennotia.MMSInterop;
using Zennotia.WelbeNo;

namespace Zennotia.WelbeNo
{
    public partial class SplashUpload : UserControl
    {
        /// <summary>
        /// Invoked on the UI thread, and only after a successful upload; when it is null nothing is
        /// called.
        /// </summary>
        public ParentCallback callBack;
 
        LantebexInterface lantebex;
        private string splashFile;
        /// <summary>
        /// Path of the converted BMP. It stays empty until Setup runs, so an upload before Setup
        /// fails the existence check and stops.
        /// </summary>
        private string splashTempFile = "";

        public SplashUpload()
        {
            InitializeComponent();
        }

        public void Setup(LantebexInterface lantebex, string splashFile)
        {            
            // The same name is set on every Setup call, so each new conversion overwrites the
            // previous temp file.
            splashTempFile = VMxxxDef.TempDir + "Splash.bmp";
            this.lantebex = lantebex;
            this.splashFile = splashFile;

            // Enabling needs only a connection and a non-null path; the file does not have to
            // exist.
            this.Enabled = (lantebex != null) && (splashFile != null);

            if ((splashFile != null) && File.Exists(splashFile))
            {
                UpdatePictureBox();
            }
        }

        private void buttonSpUpload_Click(object sender, EventArgs e)
        {
            // First check splash image file is valid
            if (File.Exists(splashTempFile))
            {
                FileInfo fi = new FileInfo(splashTempFile);

                // Example: maxSplashSize is 0x0800 (2048 bytes) in frmAppMain. A 98x64 1bpp BMP
                // pads each row from 13 bytes to 16, giving 1024 bytes of pixels, which is under
                // that limit.
                if (fi.Length > VMxxxDef.maxSplashSize)
                {
                    MessageBox.Show("Splash screen image file is too large.", VMxxxDef.swName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }
            else
            {
                MessageBox.Show("Splash screen image file doesn't exist.", VMxxxDef.swName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            DialogResult res = MessageBox.Show("Are you sure you want to upload splash screen?",
                                               VMxxxDef.swName,
                                               MessageBoxButtons.YesNo,
                                               MessageBoxIcon.Question);

            if (res == DialogResult.Yes)
            {
                if (lantebex != null)
                {
                    // Disabling before the thread starts stops a second upload or a file change
                    // during the transfer. UploadSplash re-enables both controls after the
                    // transfer, whether it succeeded or threw.
                    SetEnable(false);

                    Thread t = new Thread(UploadSplash); // Kick off a new thread
                    t.Start();                    
                }
            }
        }

        private void UpdatePictureBox()
        {
            try
            {
                Bitmap bmp_org = new Bitmap(splashFile);
                // The target is fixed at 98x64, one bit per pixel, the same as the picture box
                // size. Conv1bpp gets it by ref, and the result is what is saved and shown.
                Bitmap bmp_1bpp = new Bitmap(98, 64, PixelFormat.Format1bppIndexed);

                // Disposing the source right after conversion releases the file that GDI+ holds
                // open for a bitmap loaded from a path.
                using (bmp_org)
                    ImageConv.Conv1bpp(ref bmp_1bpp, bmp_org);
                bmp_1bpp.Save(splashTempFile, System.Drawing.Imaging.ImageFormat.Bmp);
                // The picture box keeps bmp_1bpp, so it is not disposed here.
                pictureBoxSplash.Image = bmp_1bpp;

                pictureBoxSplash.Invalidate();
            }
            catch
            {
                // The last converted file and its preview go, so the previous picture is not
                // uploaded in place of this one.
                File.Delete(splashTempFile);
                pictureBoxSplash.Image = null;
                MessageBox.Show("Splash screen image file can't be loaded.", VMxxxDef.swName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        public delegate void SetEnableCallback(bool b);
        /// <summary>
        /// Called from the UI thread and from the upload thread. From the worker it re-enters
        /// itself through Invoke, which waits until the UI thread has applied the change. Parent
        /// must be set, because it is disabled too.
        /// </summary>
        private void SetEnable(bool b)
        {
            if (this.InvokeRequired)
            {
                SetEnableCallback d = new SetEnableCallback(SetEnable);
                this.Invoke(d, new object[] { b });
            }
            else
            {
                this.Enabled = b;
                this.Parent.Enabled = b;
            }
        }

        // Gets called when callback has progress to report
        protected void FileTransferProgressCallback(int totalBytes, int currentByteCount)
        {
           // A totalBytes of zero is skipped, which avoids a division by zero. Example: 512 of
           // 2048 bytes gives 512 * 100 / 2048 = 25.
           if (totalBytes > 0)
            {
                int currentPercentage = (int)((double)currentByteCount * 100.0 / (double)totalBytes);
                lastFileTransferPercent = currentPercentage;
                // Invoke runs UpdateProgBar on the UI thread and waits for it. progUpdate must
                // already be assigned, which UploadSplash does first.
                this.Invoke(progUpdate);
            }
        }

        public delegate void UpdateProgress();
        public UpdateProgress progUpdate;
        private int lastFileTransferPercent = 0;

        // generic method to anyone in class who whats to update GUI
        private void UpdateProgBar()
        {
            // A stored -1 switches the bar to marquee and is reset to 0, so the Value assignment
            // stays inside the bar's default 0 to 100 range. Any other value is shown as a
            // percentage.
            if (lastFileTransferPercent == -1)
            {
                lastFileTransferPercent = 0;
                progressBarSpUpload.Style = ProgressBarStyle.Marquee;
            }
            else
            {
                progressBarSpUpload.Style = ProgressBarStyle.Continuous;
            }

            progressBarSpUpload.Value = lastFileTransferPercent;
            progressBarSpUpload.Invalidate();
        }

        public void UploadSplash()
        {
            // Assigned before any progress can arrive, because FileTransferProgressCallback
            // invokes progUpdate.
            progUpdate = new UpdateProgress(UpdateProgBar);

            // setup callback for progress
            IMTCConnection.FileTransferProgress cb = new IMTCConnection.FileTransferProgress(this.FileTransferProgressCallback);

            bool success = false;
            if (lantebex != null)
            {
                try
                {
                    // The converted temp file is sent, and cb is passed so the transfer can report
                    // progress.
                    lantebex.UploadSplash(splashTempFile, cb);

                    MessageBox.Show("Splash screen update succeeded!", VMxxxDef.swName);
                    success = true;
                }
                catch (Exception e)
                {
                    // A failed transfer, such as a lost connection, is reported and the controls
                    // are enabled again below.
                    MessageBox.Show("Splash screen update failed!\n" + e.Message, VMxxxDef.swName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            // A total of 100 with 0 current gives 0 percent, so the bar returns to empty after
            // success and after failure.
            cb(100, 0);

            SetEnable(true);

            // callBack runs only on success and after the controls are enabled again;
            // frmSplashUpload sets it to close its dialog.
            if (success && (callBack != null))
                this.Invoke(callBack);
        }
    }
}
