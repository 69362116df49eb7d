/*
 * Compares the revision of a downloaded firmware package with the revision a connected VM-585
 * reports, and sends an image to the unit on a worker thread. Setup stores the package and command
 * object, derives both revision numbers and decides whether Update is enabled. The Manual check
 * box lets the user pick and decode a local file instead. buttonFwUpdate_Click writes or decodes
 * the image into the temp folder, checks its size and asks twice before starting UploadFirmware,
 * which reports progress back to the UI thread through progUpdate and Invoke.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Threading;

using Zennotia.MyLocator;
using Zennotia.MMSInterop;
using Zennotia.WelbeNo;

namespace Zennotia.VM585
{
    /// <summary>
    /// Firmware panel: shows the downloaded and the unit's revisions and sends the newer image
    /// to the unit (as VM880App's panel, for the VM-585).
    /// </summary>
    public class FirmwareUpdate : UserControl
    {
        /// <summary>
        /// May be null. Its Version gives fwLocalRev, and its Data is the image written out in
        /// automatic mode.
        /// </summary>
        private MyLocFile latestFirmware;
        private LANTEBEXCommandVM585 lantebex = null;
        /// <summary>
        /// A value of 0 means no revision is known and is shown as N/A.
        /// </summary>
        private uint fwLocalRev;
        private uint fwUnitRev;
        /// <summary>
        /// Set by the Update click and read by the worker thread, which deletes the file afterwards
        /// in automatic mode.
        /// </summary>
        private string fwFilePath;

        private Thread threadUpdateFirmware = null;
        public delegate void UpdateProgress();
        /// <summary>
        /// Assigned in UploadFirmware and run on the UI thread by FileTransferProgressCallback
        /// through Invoke.
        /// </summary>
        public UpdateProgress progUpdate;
        /// <summary>
        /// Written by the worker thread and read by UpdateProgBar on the UI thread; a value of -1
        /// selects the marquee style.
        /// </summary>
        private int lastFileTransferPercent;

        public FirmwareUpdate()
        {
            InitializeComponent();
            labelBootType.Text = "";
            labelFwStatus.Text = "";
            // The designer starts the box checked, so this line raises CheckedChanged. That runs
            // EnableManual, and through it Setup, while both fields are still null.
            checkBoxManual.Checked = false;
            EnableManual();

            ofdFirmware.Title = "Firmware Image";
            ofdFirmware.Filter = "Firmware Images (*.bin)|*.bin|All files (*.*)|*.*";
            ofdFirmware.FileName = "";
            // Restores the last manual firmware path from the application settings.
            textBoxFwPath.Text = Properties.Settings.Default.FirmwareFileName;
        }

        public void Setup(MyLocFile latestFirmware, LANTEBEXCommandVM585 lantebex)
        {
            this.latestFirmware = latestFirmware;
            this.lantebex = lantebex;

            // At run level 2 or higher, manual mode is switched off and locked. Unchecking a
            // ticked box raises CheckedChanged, which reruns Setup through EnableManual with the
            // fields just stored.
            if (VMxxxDef.runLevel >= 2)
            {
                checkBoxManual.Checked = false;
                checkBoxManual.Enabled = false;
            }

            if (latestFirmware == null)
                fwLocalRev = 0;
            else
                fwLocalRev = VMxxxDef.GetVersionNumber(latestFirmware.Version);

            if (lantebex == null)
            {
                groupBoxFwUpdate.Enabled = false;
                fwUnitRev = 0;
                labelBootType.Text = "";
            }
            else
            {

                fwUnitRev = lantebex.GetSoftwareRev();
                // A unit revision above 10099 is labelled Normal, and any other value Emergency.
                labelBootType.Text = (fwUnitRev > 10099) ? "Normal" : "Emergency";

                labelUnitRev.Text = "v" + VMxxxDef.GetVersionString(fwUnitRev);

                groupBoxFwUpdate.Enabled = true;
            }

            if (fwLocalRev == 0)
                labelLocalRev.Text = "N/A";
            else
                labelLocalRev.Text = "v" + VMxxxDef.GetVersionString(fwLocalRev);

            if (fwUnitRev == 0)
                labelUnitRev.Text = "N/A";
            else
                labelUnitRev.Text = "v" + VMxxxDef.GetVersionString(fwUnitRev);

            // With no unit revision, the status is blank and the Update button keeps its last
            // enabled state.
            if (fwUnitRev == 0)
            {
                labelFwStatus.Text = "";
                labelFwStatus.ForeColor = System.Drawing.Color.Black;
            }
            else
            {
                buttonFwUpdate.Enabled = true;
                // The button stays enabled when the package is newer, for example local 10205
                // against unit 10150. Otherwise it is disabled unless manual mode is on.
                if (fwLocalRev > fwUnitRev)
                {
                    labelFwStatus.Text = "A newer version is available.";
                    labelFwStatus.ForeColor = System.Drawing.Color.Red;
                }
                else
                {
                    labelFwStatus.Text = "Firmware is up-to-date.";
                    labelFwStatus.ForeColor = System.Drawing.Color.Green;
 
                    if (!checkBoxManual.Checked)
                        buttonFwUpdate.Enabled = false;                    
                }
            }
        }

        public void AbortThreads()
        {
            if (threadUpdateFirmware != null)
            {
                // Called before each new upload starts, so at most one upload thread started here
                // runs at a time.
                threadUpdateFirmware.Abort();
            }
        }

        private void buttonFwUpdate_Click(object sender, EventArgs e)
        {
            if (lantebex == null)
                return;

            if (checkBoxManual.Checked)         
                fwFilePath = Firmware.DecodeFile(textBoxFwPath.Text, VMxxxDef.TempDir, VMxxxDef.GetCertificate());
            else
            {
                fwFilePath = VMxxxDef.TempDir + VMxxxDef.fwName + ".bin";
                // Automatic mode writes the package's data to a fixed file name in the temp
                // folder.
                Firmware.WriteFile(fwFilePath, latestFirmware.Data);
            }

            if (File.Exists(fwFilePath))
            {
                FileInfo fiFirmware = new FileInfo(fwFilePath);
                // Images larger than maxFirmwareSize bytes are refused before any prompt appears.
                if (fiFirmware.Length > VMxxxDef.maxFirmwareSize)
                {
                    MessageBox.Show("Firmware image file is too large.", VMxxxDef.swName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            else
            {
                MessageBox.Show("Firmware image file doesn't exist.", VMxxxDef.swName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (DialogResult.No == MessageBox.Show("Are you sure you want to update firmware?",
                VMxxxDef.swName, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                return;

            string warn = "Firmware update takes about 40 seconds and cannot be interrupted.";
            warn += " Please do not turn off the locator and computer or disconnect the USB cable to the locator.";
            warn += " If update fails, you can update again!";
            warn += " Once updated, it cannot go back to an older version!";
            warn += "\n\nDo you want to continue?";

            if (DialogResult.No == MessageBox.Show(warn, VMxxxDef.swName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                return;

            SetEnable(false);

            AbortThreads();
            threadUpdateFirmware = new Thread(this.UploadFirmware);
            // The transfer runs off the UI thread. The panel and its parent stay disabled until
            // UploadFirmware calls SetEnable(true).
            threadUpdateFirmware.Start();
        }

        protected void FileTransferProgressCallback(int totalBytes, int currentByteCount)
        {
            if (totalBytes > 0)
            {
                // For example, 51200 of 204800 bytes gives 25; integer division rounds the result
                // down.
                int percentFinished = (currentByteCount * 100) / totalBytes;

                lastFileTransferPercent = percentFinished;
                // Invoke blocks the worker thread until the UI thread has updated the bar.
                this.Invoke(progUpdate);
            }
        }

        private void UpdateProgBar()
        {
            // A value of -1 switches the bar to marquee style and is then shown as 0.
            if (lastFileTransferPercent == -1)
            {
                lastFileTransferPercent = 0;
                progressBarUpload.Style = ProgressBarStyle.Marquee;
            }
            else
                progressBarUpload.Style = ProgressBarStyle.Continuous;

            progressBarUpload.Value = lastFileTransferPercent;
            progressBarUpload.Invalidate();
        }

        public void UploadFirmware()
        {
            // The delegate is set before the transfer starts, so the first progress callback
            // already has a target.
            progUpdate = this.UpdateProgBar;
            IMTCConnection.FileTransferProgress callback = this.FileTransferProgressCallback;

            if (lantebex != null)
            {
                try
                {
                    lantebex.UploadFirmware(fwFilePath, callback);
                    MessageBox.Show("Firmware update succeeded!\nYou have to reboot the locator to run the new firmware.",
                        VMxxxDef.swName);
                }
                catch (Exception e)
                {
                    // A failed transfer, such as a lost connection, is reported; the update can be
                    // tried again.
                    MessageBox.Show("Firmware update failed!\n" + e.Message, VMxxxDef.swName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                // Passing 100 total and 0 done puts the bar back to 0 after either success or
                // failure.
                callback(100, 0);
                if (!checkBoxManual.Checked)
                    File.Delete(fwFilePath);
            }
            SetEnable(true);
        }

        public delegate void SetEnableCallback(bool b);
        private void SetEnable(bool b)
        {
            // Called from both the UI thread and the upload thread. Off the UI thread, the method
            // re-enters itself there through Invoke.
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

        private void EnableManual()
        {
            bool b = checkBoxManual.Checked;

            labelFwPath.Enabled = b;

            // In manual mode, the up-to-date status is hidden because the chosen file's revision
            // is never compared.
            if (b)
                labelFwStatus.Hide();
            else
                labelFwStatus.Show();

            labelLocalRev.Enabled = !b;

            textBoxFwPath.Enabled = b;
            buttonFwBrowse.Enabled = b;

            // Setup reruns so that Update's enabled state follows the new mode.
            Setup(latestFirmware, lantebex);
        }

        private void checkBoxManual_CheckedChanged(object sender, EventArgs e)
        {
            EnableManual();
        }

        private void buttonFwBrowse_Click(object sender, EventArgs e)
        {
            DialogResult result = ofdFirmware.ShowDialog(this);
            if (result == DialogResult.OK)
                textBoxFwPath.Text = ofdFirmware.FileName;
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The Manual box starts checked here, before the constructor clears it.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxFwUpdate = new System.Windows.Forms.GroupBox();
            this.labelBootType = new System.Windows.Forms.Label();
            this.checkBoxManual = new System.Windows.Forms.CheckBox();
            this.buttonFwBrowse = new System.Windows.Forms.Button();
            this.labelFwPath = new System.Windows.Forms.Label();
            this.textBoxFwPath = new System.Windows.Forms.TextBox();
            this.labelFwStatus = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.labelLocalRev = new System.Windows.Forms.Label();
            this.labelUnitRev = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.progressBarUpload = new System.Windows.Forms.ProgressBar();
            this.buttonFwUpdate = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.ofdFirmware = new System.Windows.Forms.OpenFileDialog();
            this.groupBoxFwUpdate.SuspendLayout();
            this.SuspendLayout();
            this.groupBoxFwUpdate.Controls.Add(this.labelBootType);
            this.groupBoxFwUpdate.Controls.Add(this.checkBoxManual);
            this.groupBoxFwUpdate.Controls.Add(this.buttonFwBrowse);
            this.groupBoxFwUpdate.Controls.Add(this.labelFwPath);
            this.groupBoxFwUpdate.Controls.Add(this.textBoxFwPath);
            this.groupBoxFwUpdate.Controls.Add(this.labelFwStatus);
            this.groupBoxFwUpdate.Controls.Add(this.label4);
            this.groupBoxFwUpdate.Controls.Add(this.labelLocalRev);
            this.groupBoxFwUpdate.Controls.Add(this.labelUnitRev);
            this.groupBoxFwUpdate.Controls.Add(this.label2);
            this.groupBoxFwUpdate.Controls.Add(this.progressBarUpload);
            this.groupBoxFwUpdate.Controls.Add(this.buttonFwUpdate);
            this.groupBoxFwUpdate.Controls.Add(this.label3);
            this.groupBoxFwUpdate.Location = new System.Drawing.Point(6, 8);
            this.groupBoxFwUpdate.Name = "groupBoxFwUpdate";
            this.groupBoxFwUpdate.Size = new System.Drawing.Size(600, 124);
            this.groupBoxFwUpdate.TabIndex = 0;
            this.groupBoxFwUpdate.TabStop = false;
            this.groupBoxFwUpdate.Text = "Firmware Update";
            this.labelBootType.Location = new System.Drawing.Point(353, 22);
            this.labelBootType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelBootType.Name = "labelBootType";
            this.labelBootType.Size = new System.Drawing.Size(62, 17);
            this.labelBootType.TabIndex = 5;
            this.labelBootType.Text = "N/A";
            this.checkBoxManual.AutoSize = true;
            this.checkBoxManual.Checked = true;
            this.checkBoxManual.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxManual.Location = new System.Drawing.Point(519, 22);
            this.checkBoxManual.Name = "checkBoxManual";
            this.checkBoxManual.Size = new System.Drawing.Size(61, 17);
            this.checkBoxManual.TabIndex = 6;
            this.checkBoxManual.Text = "Manual";
            this.checkBoxManual.UseVisualStyleBackColor = true;
            this.checkBoxManual.CheckedChanged += new System.EventHandler(this.checkBoxManual_CheckedChanged);
            this.buttonFwBrowse.Location = new System.Drawing.Point(506, 55);
            this.buttonFwBrowse.Margin = new System.Windows.Forms.Padding(4);
            this.buttonFwBrowse.Name = "buttonFwBrowse";
            this.buttonFwBrowse.Size = new System.Drawing.Size(85, 28);
            this.buttonFwBrowse.TabIndex = 10;
            this.buttonFwBrowse.Text = "&Browse";
            this.buttonFwBrowse.UseVisualStyleBackColor = true;
            this.buttonFwBrowse.Click += new System.EventHandler(this.buttonFwBrowse_Click);
            this.labelFwPath.AutoSize = true;
            this.labelFwPath.Location = new System.Drawing.Point(6, 42);
            this.labelFwPath.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelFwPath.Name = "labelFwPath";
            this.labelFwPath.Size = new System.Drawing.Size(103, 13);
            this.labelFwPath.TabIndex = 7;
            this.labelFwPath.Text = "Firmware Image File:";
            this.textBoxFwPath.Location = new System.Drawing.Point(9, 59);
            this.textBoxFwPath.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxFwPath.Name = "textBoxFwPath";
            this.textBoxFwPath.Size = new System.Drawing.Size(489, 20);
            this.textBoxFwPath.TabIndex = 9;
            this.labelFwStatus.Location = new System.Drawing.Point(158, 42);
            this.labelFwStatus.Name = "labelFwStatus";
            this.labelFwStatus.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.labelFwStatus.Size = new System.Drawing.Size(191, 13);
            this.labelFwStatus.TabIndex = 8;
            this.labelFwStatus.Text = "Firmware is up-to-date.";
            this.labelFwStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(316, 22);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label4.Size = new System.Drawing.Size(32, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Boot:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.labelLocalRev.Location = new System.Drawing.Point(102, 22);
            this.labelLocalRev.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelLocalRev.Name = "labelLocalRev";
            this.labelLocalRev.Size = new System.Drawing.Size(62, 17);
            this.labelLocalRev.TabIndex = 1;
            this.labelLocalRev.Text = "N/A";
            this.labelUnitRev.Location = new System.Drawing.Point(246, 22);
            this.labelUnitRev.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelUnitRev.Name = "labelUnitRev";
            this.labelUnitRev.Size = new System.Drawing.Size(62, 17);
            this.labelUnitRev.TabIndex = 3;
            this.labelUnitRev.Text = "N/A";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 22);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(93, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Downloaded Rev:";
            this.progressBarUpload.Location = new System.Drawing.Point(9, 86);
            this.progressBarUpload.Margin = new System.Windows.Forms.Padding(4);
            this.progressBarUpload.Name = "progressBarUpload";
            this.progressBarUpload.Size = new System.Drawing.Size(489, 28);
            this.progressBarUpload.Step = 1;
            this.progressBarUpload.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBarUpload.TabIndex = 11;
            this.buttonFwUpdate.Location = new System.Drawing.Point(506, 86);
            this.buttonFwUpdate.Margin = new System.Windows.Forms.Padding(4);
            this.buttonFwUpdate.Name = "buttonFwUpdate";
            this.buttonFwUpdate.Size = new System.Drawing.Size(85, 28);
            this.buttonFwUpdate.TabIndex = 12;
            this.buttonFwUpdate.Text = "&Update";
            this.buttonFwUpdate.UseVisualStyleBackColor = true;
            this.buttonFwUpdate.Click += new System.EventHandler(this.buttonFwUpdate_Click);
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(173, 22);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(69, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Locator Rev:";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxFwUpdate);
            this.Name = "FirmwareUpdate";
            this.Size = new System.Drawing.Size(613, 139);
            this.groupBoxFwUpdate.ResumeLayout(false);
            this.groupBoxFwUpdate.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBoxFwUpdate;
        private System.Windows.Forms.Label labelFwStatus;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label labelLocalRev;
        private System.Windows.Forms.Label labelUnitRev;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ProgressBar progressBarUpload;
        private System.Windows.Forms.Button buttonFwUpdate;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox checkBoxManual;
        private System.Windows.Forms.Button buttonFwBrowse;
        private System.Windows.Forms.Label labelFwPath;
        private System.Windows.Forms.TextBox textBoxFwPath;
        private System.Windows.Forms.Label labelBootType;
        private System.Windows.Forms.OpenFileDialog ofdFirmware;
    }
}
