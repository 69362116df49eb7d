/*
 * Shows the firmware revision of the downloaded image and of the connected unit, and uploads a
 * firmware image to the unit on a worker thread. The owning form calls Setup whenever the firmware
 * or the connection changes; Setup stores both objects, compares their revisions and decides
 * whether the Update button is enabled. Clicking Update picks an image, checks it, asks twice for
 * confirmation, disables the control and its parent, then starts UploadFirmware on a new thread.
 * Progress comes back on that thread through FileTransferProgressCallback, which hands the
 * percentage to UpdateProgBar on the UI thread through the shared lastFileTransferPercent field.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Threading;

using Zennotia.MyLocator;
using Zennotia.MMSInterop;
using Zennotia.WelbeNo;

namespace Zennotia.VM880
{
	public partial class FirmwareUpdate : UserControl
	{
        /// <summary>
        /// Image from the MyLocator service; its Version sets fwLocalRev and its Data is written
        /// out for a non-manual update. Null means no image is known.
        /// </summary>
        private MyLocFile latestFirmware;
        /// <summary>
        /// Command object for the connected unit, or null when none is connected; a null value
        /// disables the whole group box in Setup.
        /// </summary>
        private LANTEBEXCommand880C lantebex = null;
        private uint fwLocalRev;
        private uint fwUnitRev;
        /// <summary>
        /// Path of the image handed to the upload thread; set by buttonFwUpdate_Click before the
        /// thread starts.
        /// </summary>
        private string fwFilePath;

        /// <summary>
        /// Only one upload thread is kept; starting a new upload aborts the previous one first.
        /// </summary>
        private Thread threadUpdateFirmware = null;
        public delegate void UpdateProgress();
        public UpdateProgress progUpdate;
        /// <summary>
        /// Written by the upload thread and read by UpdateProgBar on the UI thread; a value of -1
        /// selects marquee style.
        /// </summary>
        private int lastFileTransferPercent;

		public FirmwareUpdate()
		{
			InitializeComponent();
            labelBootType.Text = "";
            labelFwStatus.Text = "";
            // Clearing Manual and calling EnableManual leaves the path box and Browse disabled;
            // because both fields are still null, Setup disables the group box until the form
            // passes a connection.
            checkBoxManual.Checked = false;
            EnableManual();

            ofdFirmware.Title = "Firmware Image";
            ofdFirmware.Filter = "Firmware Images (*.bin)|*.bin|All files (*.*)|*.*";
            ofdFirmware.FileName = "";
            // The last image path is restored from application settings.
            textBoxFwPath.Text = Properties.Settings.Default.FirmwareFileName;
        }

        /// <summary>
        /// Recomputes revisions, labels and button state. It runs on every connect, disconnect,
        /// firmware check and manual-mode toggle. A null latestFirmware or lantebex shows as revision 0,
        /// displayed as "N/A".
        /// </summary>
        public void Setup(MyLocFile latestFirmware, LANTEBEXCommand880C lantebex)
        {
            this.latestFirmware = latestFirmware;
            this.lantebex = lantebex;

            // A run level of 2 or more forces automatic mode and locks the checkbox, so Update
            // then depends only on the revision comparison; frmAppMain sets run level 2 before
            // Init.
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
                // A unit revision of 10099 or less is labelled Emergency, anything higher Normal.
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

            // With no unit the Update button keeps its previous state, but the disabled group box
            // already blocks it.
            if (fwUnitRev == 0)
            {
                labelFwStatus.Text = "";
                labelFwStatus.ForeColor = System.Drawing.Color.Black;
            }
            else
            {
                // Any connected unit enables Update first; only the up-to-date case in automatic
                // mode turns it off again. Example: local 10600 against unit 10500 shows the red
                // newer-version message and Update stays enabled; equal revisions show green and,
                // with Manual unchecked, disable Update.
                buttonFwUpdate.Enabled = true; // true to reset firmware 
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

        /// <summary>
        /// Called before each new upload and by the form on closing; Thread.Abort raises
        /// ThreadAbortException in the worker.
        /// </summary>
        public void AbortThreads()
        {
            if (threadUpdateFirmware != null)
            {
                threadUpdateFirmware.Abort();
            }
        }

        private void buttonFwUpdate_Click(object sender, EventArgs e)
        {
            if (lantebex == null)
                return;

            // Three image sources: in manual mode the chosen file is decoded into TempDir with the
            // certificate; for a unit revision from 10100 up to 10550 the file named below is
            // decoded instead; otherwise the downloaded image bytes are written to TempDir under
            // the firmware name.
            if (checkBoxManual.Checked)         
                fwFilePath = Firmware.DecodeFile(textBoxFwPath.Text, VMxxxDef.TempDir, VMxxxDef.GetCertificate());
            else if (fwUnitRev < 10551 && fwUnitRev >= 10100) // use baked firmware if 10551 is not available
            {
                fwFilePath = "VM880C_1.0589.bin";
                fwFilePath = Firmware.DecodeFile(fwFilePath, VMxxxDef.TempDir, VMxxxDef.GetCertificate());
            }
            else
            {
                fwFilePath = VMxxxDef.TempDir + VMxxxDef.fwName + ".bin";
                Firmware.WriteFile(fwFilePath, latestFirmware.Data);
            }

            // A missing file and one larger than maxFirmwareSize (300 KiB as set by frmAppMain)
            // both stop here, before any prompt.
            if (File.Exists(fwFilePath))
            {
                FileInfo fiFirmware = new FileInfo(fwFilePath);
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

            // Disabling this control and its parent keeps the user from starting another action
            // while the worker runs.
            SetEnable(false);

            AbortThreads();
            threadUpdateFirmware = new Thread(this.UploadFirmware);
            threadUpdateFirmware.Start();
        }

        /// <summary>
        /// Runs on the upload thread. Example: totalBytes 200000 and currentByteCount 50000 give
        /// (50000*100)/200000 = 25 percent. A total of zero or less is ignored, which avoids
        /// dividing by zero. Invoke waits until UpdateProgBar has run on the UI thread.
        /// </summary>
        protected void FileTransferProgressCallback(int totalBytes, int currentByteCount)
        {
            if (totalBytes > 0)
            {
                int percentFinished = (currentByteCount * 100) / totalBytes;

                lastFileTransferPercent = percentFinished;
                this.Invoke(progUpdate);
            }
        }

        private void UpdateProgBar()
        {
            // -1 is turned into 0 before it reaches Value, since the progress bar keeps its
            // default range of 0 to 100.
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
            // progUpdate must be set before the first callback, because
            // FileTransferProgressCallback invokes it.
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
                // A current count of 0 gives 0 percent, emptying the bar after success or failure
                // alike.
                callback(100, 0);
                // When Manual is unchecked the image in TempDir is deleted after each attempt,
                // whether it succeeded or not.
                if (!checkBoxManual.Checked)
                    File.Delete(fwFilePath);
            }
            // Runs even when lantebex is null, so the control and form are always re-enabled.
            SetEnable(true);
        }

        public delegate void SetEnableCallback(bool b);
        /// <summary>
        /// Called from both the UI thread and the upload thread; from the worker it re-invokes
        /// itself on the UI thread, because controls may only be changed there.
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

        /// <summary>
        /// In manual mode the path box and Browse are enabled and the status label is hidden; Setup
        /// then runs again because the up-to-date case disables Update only when Manual is
        /// unchecked.
        /// </summary>
        private void EnableManual()
        {
            bool b = checkBoxManual.Checked;

            labelFwPath.Enabled = b;

            if (b)
                labelFwStatus.Hide();
            else
                labelFwStatus.Show();

            labelLocalRev.Enabled = !b;

            textBoxFwPath.Enabled = b;
            buttonFwBrowse.Enabled = b;

            Setup(latestFirmware, lantebex);
        }

        private void checkBoxManual_CheckedChanged(object sender, EventArgs e)
        {
            EnableManual();
        }

        private void buttonFwBrowse_Click(object sender, EventArgs e)
        {
            // Only an OK result replaces the path; cancelling keeps the current text.
            DialogResult result = ofdFirmware.ShowDialog(this);
            if (result == DialogResult.OK)
                textBoxFwPath.Text = ofdFirmware.FileName;
        }
	}
}
