/*
 * Displays a fixed about dialog whose text comes from the caller: the Load handler copies the
 * three public strings into the title bar and labels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zennotia.WelbeNo
{
    /// <summary>
    /// Shows the program's name, description and version.
    /// </summary>
    public class frmAbout : Form
    {
        /// <summary>
        /// Set these before showing the form. Load reads them once, and any left unset shows as
        /// empty.
        /// </summary>
        public string appName = "";
        public string appDescription = "";
        public string appVersion = "";

        private Label labelName;
        private Label labelDescription;
        private Label labelVersion;
        private Button buttonOK;

        public frmAbout()
        {
            InitializeComponent();
        }

        private void frmAbout_Load(object sender, EventArgs e)
        {
            this.Text = "About " + appName;
            labelName.Text = appName;
            labelDescription.Text = appDescription;
            labelVersion.Text = "Version " + appVersion;
        }

        private void InitializeComponent()
        {
            this.labelName = new Label();
            this.labelDescription = new Label();
            this.labelVersion = new Label();
            this.buttonOK = new Button();
            this.SuspendLayout();
            this.labelName.Font = new Font("Microsoft Sans Serif", 10.2F, FontStyle.Bold);
            this.labelName.Location = new Point(12, 12);
            this.labelName.Name = "labelName";
            this.labelName.Size = new Size(300, 20);
            this.labelDescription.Location = new Point(12, 38);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new Size(300, 20);
            this.labelVersion.Location = new Point(12, 62);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new Size(300, 20);
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(237, 92);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 25);
            this.buttonOK.Text = "OK";
            this.AcceptButton = this.buttonOK;
            this.ClientSize = new Size(324, 129);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAbout";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Load += new EventHandler(this.frmAbout_Load);
            this.ResumeLayout(false);
        }
    }
}
