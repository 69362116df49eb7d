/*
 * Lets the user preview a splash picture and send it to the connected unit. Setup stores the
 * connection and source path, converts the source into a temp bitmap and shows it. The Update
 * button checks that temp file's existence and size, asks for confirmation, disables this control
 * and its parent and starts a worker thread. The worker uploads the temp file and reports progress
 * through a callback that is marshalled to the UI thread. It then enables the controls again and
 * invokes the parent's callback. The temp file path is the state shared between conversion and
 * upload.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Zennotia.Common;
using Zennotia.MMSInterop;
using Zennotia.WelbeNo;
using Zennotia.VM510;

namespace Zennotia.VM510
{
    public class SplashUpload : UserControl
    {

        public delegate void SetEnableCallback(bool b);
        public delegate void UpdateProgress();

        /// <summary>
        /// Invoked on the UI thread after every upload attempt, whether it succeeded or failed;
        /// when null, that step is skipped.
        /// </summary>
        public ParentCallback callBack;
        public LANTEBEXCommandVM510 lantebex;
        private string splashFile;
        private string splashTempFile = "";
      

        public UpdateProgress progUpdate;
        /// <summary>
        /// Written by the transfer thread and read by UpdateProgBar on the UI thread; the value -1
        /// switches the bar to marquee style.
        /// </summary>
        private int lastFileTransferPercent;

        private IContainer components = null;
        private ProgressBar progressBarSpUpload;
        private Button buttonSpUpload;
        private Label label1;
        private PictureBox pictureBoxSplash;


        public SplashUpload()
        {
            InitializeComponent();
        }

        public void Setup(LANTEBEXCommandVM510 lantebex, string splashFile)
        {
            // The button checks and uploads this temp file, not splashFile, so only a converted
            // image is ever sent.
            splashTempFile = VMxxxDef.TempDir + "Splash.bmp";
            this.lantebex = lantebex;
            this.splashFile = splashFile;

            // A null connection or path disables the whole control; a path to a missing file
            // leaves it enabled but writes no new temp file.
            Enabled = (lantebex != null && splashFile != null);

             if (splashFile != null && File.Exists(splashFile))
             {
                 UpdatePictureBox();
             } 
        }

        #region Splash upload

        private void buttonSpUpload_Click(object sender, EventArgs e)
        {
            if (File.Exists(splashTempFile))
            {
                FileInfo info = new FileInfo(splashTempFile);
                // The limit is checked against the converted file; frmAppMain sets it to 4 * 1024
                // = 4096 bytes, and 128 rows of 16 bytes each give 2048 bytes of pixel data.
                if (info.Length > VMxxxDef.maxSplashSize)
                {
                    MessageBox.Show("Splash screen image file is too large.", VMxxxDef.swName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

            }
            else
            {
                MessageBox.Show("Splash screen image file doesn't exist.", VMxxxDef.swName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (DialogResult.Yes == MessageBox.Show("Are you sure you want to upload splash screen?", VMxxxDef.swName, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                if (lantebex != null) {
                    SetEnable(false);

                    // The upload runs off the UI thread so progress can still be painted;
                    // disabling first keeps a second click from starting another upload.
                    Thread t = new Thread(UploadSplash);
                    t.Start();
                }
            }
        }

        private void UpdatePictureBox() 
        {
            try
            {
                // Any image is scaled down to 128×128 at one bit per pixel and saved as the temp
                // file. If any step fails, the preview and the temp file are cleared.
                Bitmap img = new Bitmap(splashFile);
                Bitmap bit = new Bitmap(128, 128, PixelFormat.Format1bppIndexed);

                // Disposing the source bitmap after conversion releases GDI+'s hold on splashFile.
                using (img)
                    ImageConv.Conv1bpp(ref bit, img);

                bit.Save(splashTempFile, ImageFormat.Bmp);

                // The converted bitmap stays in use by the picture box, so it is not disposed
                // here.
                pictureBoxSplash.Image = bit;
                // refresh
                pictureBoxSplash.Invalidate();

            }
            catch
            {
                // The previous picture must not be uploaded in place of this one.
                File.Delete(splashTempFile);
                pictureBoxSplash.Image = null;
                MessageBox.Show("Splash screen image file can't be loaded.", VMxxxDef.swName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
             
        }

        private void SetEnable(bool b)
        {
            // Called from the upload thread; Invoke runs the same method on the UI thread and
            // blocks until it finishes.
            if (this.InvokeRequired)
            {
                SetEnableCallback d = new SetEnableCallback(SetEnable);
                this.Invoke(d, new object[] { b });
            }
            else{
                this.Enabled = b;
                // The parent is disabled too, so the rest of the form can't be used while an
                // upload runs.
                this.Parent.Enabled = b;
            }
        }

        #region File Callback
        protected void FileTransferProgressCallback(int totalBytes, int currentByteCount)
        {
            if (totalBytes > 0)
            {
                // Multiplying before dividing keeps integer precision: 5000 of 20000 bytes gives
                // 500000 / 20000 = 25 percent.
                int currentpercent = currentByteCount * 100 / totalBytes;
                lastFileTransferPercent = currentpercent;
                // progUpdate must be set before the first progress report; UploadSplash creates it
                // before starting the transfer.
                this.Invoke(progUpdate);
            }
        }

        private void UpdateProgBar()
        {
            if (lastFileTransferPercent == -1)
            {
                lastFileTransferPercent = 0;
                progressBarSpUpload.Style = ProgressBarStyle.Marquee;
            }
            else
            {
                progressBarSpUpload.Style = ProgressBarStyle.Continuous;
            }
            // update the value of the progress bar
            progressBarSpUpload.Value = lastFileTransferPercent;
            progressBarSpUpload.Invalidate();
        }
        #endregion
        // upload
        public void UploadSplash()
        {
            // Creates the progress delegate before the transfer begins, since
            // FileTransferProgressCallback invokes it on every report.
            progUpdate = progUpdate = new UpdateProgress(UpdateProgBar);
            IMTCConnection.FileTransferProgress callback = new IMTCConnection.FileTransferProgress(FileTransferProgressCallback);

            if (lantebex != null) {
                try {
                    lantebex.UploadSplash(splashTempFile, callback);
                    MessageBox.Show("Splash screen update succeeded!", VMxxxDef.swName);
                }
                catch (Exception e) {
                    // A failed transfer, such as a lost connection, is reported and the control is
                    // enabled again below.
                    MessageBox.Show("Splash screen update failed!\n" + e.Message, VMxxxDef.swName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
          
           
            // With total 100 and count 0 the percent is 0 * 100 / 100 = 0, so the bar is emptied
            // after success, failure or a missing connection.
            callback(100, 0);

            SetEnable(true);

            if (callBack != null) {
                this.Invoke(callBack);
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the preview, label, progress bar and button; the preview is 128 by 128 to match
        /// the converted bitmap.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBarSpUpload = new System.Windows.Forms.ProgressBar();
            this.buttonSpUpload = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBoxSplash = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSplash)).BeginInit();
            this.SuspendLayout();
            // 
            // progressBarSpUpload
            // 
            this.progressBarSpUpload.Location = new System.Drawing.Point(0, 161);
            this.progressBarSpUpload.Name = "progressBarSpUpload";
            this.progressBarSpUpload.Size = new System.Drawing.Size(127, 23);
            this.progressBarSpUpload.Step = 1;
            this.progressBarSpUpload.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBarSpUpload.TabIndex = 1;
            // 
            // buttonSpUpload
            // 
            this.buttonSpUpload.Location = new System.Drawing.Point(135, 161);
            this.buttonSpUpload.Name = "buttonSpUpload";
            this.buttonSpUpload.Size = new System.Drawing.Size(54, 23);
            this.buttonSpUpload.TabIndex = 2;
            this.buttonSpUpload.Text = "&Update";
            this.buttonSpUpload.UseVisualStyleBackColor = true;
            this.buttonSpUpload.Click += new System.EventHandler(this.buttonSpUpload_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 145);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(189, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Resolution: 128 x128 Black and White";
            // 
            // pictureBoxSplash
            // 
            this.pictureBoxSplash.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBoxSplash.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxSplash.Location = new System.Drawing.Point(32, 0);
            this.pictureBoxSplash.Name = "pictureBoxSplash";
            this.pictureBoxSplash.Size = new System.Drawing.Size(128, 128);
            this.pictureBoxSplash.TabIndex = 15;
            this.pictureBoxSplash.TabStop = false;
            // 
            // SplashUpload
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressBarSpUpload);
            this.Controls.Add(this.buttonSpUpload);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBoxSplash);
            this.Name = "SplashUpload";
            this.Size = new System.Drawing.Size(193, 185);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSplash)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
     
    }

}
