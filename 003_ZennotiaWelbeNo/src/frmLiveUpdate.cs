/*
 * Presents the update server's software and firmware revisions and downloads whichever is newer.
 * The Load handler only renders swInfo, so the caller fills it, and sets callBack, before showing
 * the form. Download opens a connection given the update certificate, saves each newer file with
 * its signature and description in AppDataDir, re-reads the local firmware revision and notifies
 * the parent.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Zennotia.MyLocator;

namespace Zennotia.WelbeNo
{
    /// <summary>
    /// Shows the server's software and firmware revisions with their release notes. Download
    /// saves the newer firmware (with its sidecars) and the newer software installer into
    /// AppDataDir, then calls callBack.
    /// </summary>
    public class frmLiveUpdate : Form
    {
        public LiveUpdateInfo swInfo = new LiveUpdateInfo();
        public ParentCallback callBack;

        private Label labelSoftware;
        private Label labelFirmware;
        private TextBox textBoxNotes;
        private Label labelResult;
        private Button buttonDownload;
        private Button buttonClose;

        public frmLiveUpdate()
        {
            InitializeComponent();
        }

        private void frmLiveUpdate_Load(object sender, EventArgs e)
        {
            labelSoftware.Text = "Software: v" + swInfo.swServerRev + " (this is v" + VMxxxDef.swVersion + ")";
            // Firmware revisions are packed numbers: 10589 shows as v1.0589, and a local revision
            // of 0 shows as none downloaded.
            labelFirmware.Text = "Firmware: v" + VMxxxDef.GetVersionString(swInfo.fwServerRev) + " (downloaded: "
                + (swInfo.fwLocalRev == 0 ? "none" : "v" + VMxxxDef.GetVersionString(swInfo.fwLocalRev)) + ")";
            // Collapsing \r\n to \n and then expanding every \n gives uniform \r\n breaks, which a
            // multiline TextBox needs to start new lines.
            textBoxNotes.Text = ("Software release notes:\r\n" + swInfo.swReleaseNotes + "\r\n\r\nFirmware release notes:\r\n" + swInfo.fwReleaseNotes).Replace("\r\n", "\n").Replace("\n", "\r\n");
        }

        private void buttonDownload_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            MyLocatorConnection mylocator = new MyLocatorConnection();
            mylocator.Certificate = VMxxxDef.GetCertificate();
            string result = "";
            try
            {
                mylocator.Open();
                // Firmware is fetched only when the server's packed revision beats the local one;
                // if several files come back, only the first is saved.
                if (swInfo.fwServerRev > swInfo.fwLocalRev)
                {
                    MyLocFile[] files = mylocator.GetFiles(new string[] { VMxxxDef.fwName + "_*", "*.bin" });
                    if (files.Length > 0)
                        result += "Firmware v" + files[0].Version + " is saved as " + Save(files[0]) + ".\r\n";
                }
                if (swInfo.swServerRev > VMxxxDef.swVersion)
                {
                    MyLocFile[] files = mylocator.GetFiles(new string[] { VMxxxDef.swName + "_*", "*.exe" });
                    if (files.Length > 0)
                        result += "The new software installer is saved as " + Save(files[0]) + ".";
                }
            }
            catch (Exception ex)
            {
                // A failure replaces the whole message, success lines included, though files
                // already written stay on disk.
                result = "Download failed: " + ex.Message;
            }
            mylocator.Close();

            // Refreshes fwLocalRev from what is now on disk, so the parent's callback sees the new
            // revision.
            MyLocFile latest = new MyLocatorCtrl().GetLatestFirmware();
            if (latest != null)
                swInfo.fwLocalRev = VMxxxDef.GetVersionNumber(latest.Version);
            labelResult.Text = result;
            // One attempt per opening: the button stays disabled even after a failure.
            buttonDownload.Enabled = false;
            Cursor = Cursors.Default;

            if (callBack != null)
                callBack();
        }

        /// <summary>
        /// Writes three files on one base name, e.g. name.bin, name.bin.sig and name.bin.txt,
        /// overwriting earlier copies, and returns the base path.
        /// </summary>
        private static string Save(MyLocFile file)
        {
            string path = VMxxxDef.AppDataDir + file.Name;
            File.WriteAllBytes(path, file.Data);
            File.WriteAllBytes(path + ".sig", file.Signature);
            File.WriteAllText(path + ".txt", file.Description);
            return path;
        }

        private void InitializeComponent()
        {
            this.labelSoftware = new Label();
            this.labelFirmware = new Label();
            this.textBoxNotes = new TextBox();
            this.labelResult = new Label();
            this.buttonDownload = new Button();
            this.buttonClose = new Button();
            this.SuspendLayout();
            this.labelSoftware.Location = new Point(12, 12);
            this.labelSoftware.Name = "labelSoftware";
            this.labelSoftware.Size = new Size(440, 20);
            this.labelFirmware.Location = new Point(12, 36);
            this.labelFirmware.Name = "labelFirmware";
            this.labelFirmware.Size = new Size(440, 20);
            this.textBoxNotes.Location = new Point(12, 62);
            this.textBoxNotes.Multiline = true;
            this.textBoxNotes.Name = "textBoxNotes";
            this.textBoxNotes.ReadOnly = true;
            this.textBoxNotes.ScrollBars = ScrollBars.Vertical;
            this.textBoxNotes.Size = new Size(440, 150);
            this.labelResult.Location = new Point(12, 218);
            this.labelResult.Name = "labelResult";
            this.labelResult.Size = new Size(440, 58);
            this.buttonDownload.Location = new Point(270, 282);
            this.buttonDownload.Name = "buttonDownload";
            this.buttonDownload.Size = new Size(88, 26);
            this.buttonDownload.Text = "&Download";
            this.buttonDownload.Click += new EventHandler(this.buttonDownload_Click);
            this.buttonClose.DialogResult = DialogResult.Cancel;
            this.buttonClose.Location = new Point(364, 282);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(88, 26);
            this.buttonClose.Text = "&Close";
            this.CancelButton = this.buttonClose;
            this.ClientSize = new Size(464, 320);
            this.Controls.Add(this.labelSoftware);
            this.Controls.Add(this.labelFirmware);
            this.Controls.Add(this.textBoxNotes);
            this.Controls.Add(this.labelResult);
            this.Controls.Add(this.buttonDownload);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmLiveUpdate";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Live Update";
            this.Load += new EventHandler(this.frmLiveUpdate_Load);
            this.ResumeLayout(false);
        }
    }
}
