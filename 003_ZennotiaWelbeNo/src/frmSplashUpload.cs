/*
 * Dialog that lets the user pick a splash image and passes it to an embedded SplashUpload control
 * for preview and upload. The last chosen path is restored from application settings when the form
 * is built and saved back when it closes. Setup must be called before use so the control receives
 * the connection and the path. Each Browse choice calls the control's Setup again to rebuild the
 * preview, and a successful upload closes the dialog through CloseDlg.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Zennotia.MMSInterop;
using Zennotia.MyLocator;
using Zennotia.WelbeNo;

namespace Zennotia.WelbeNo
{
    public class frmSplashUpload : Form
    {
        private LantebexInterface lantebex;

        public frmSplashUpload()
        {
            InitializeComponent();

            ofdSplash.Title = "Splash Screen Image";
            ofdSplash.Filter = "Image Files (*.BMP;*.JPG;*.GIF;*.TIF;*.PNG)|*.BMP;*.JPG;*.GIF;*.TIF;*.PNG|All files (*.*)|*.*";
            ofdSplash.FileName = "";

            // The saved path is only loaded here; the preview is built when Setup passes it to the
            // control.
            textBoxSpFile.Text = Properties.Settings.Default.SplashFileName;
        }

        public void Setup(LantebexInterface lantebex)
        {
            this.lantebex = lantebex;

            ctrlSplashUpload.Setup(lantebex, textBoxSpFile.Text);
            ctrlSplashUpload.callBack = new ParentCallback(CloseDlg);

            // Without a connection the whole form is disabled, Browse included.
            this.Enabled = (lantebex != null);
        }

        public void CloseDlg()
        {
            Close();
        }

        private void buttonSpBrowse_Click(object sender, EventArgs e)
        {
            DialogResult res = ofdSplash.ShowDialog(this);
            if (res == DialogResult.OK)
            {
                textBoxSpFile.Text = ofdSplash.FileName;
                // Calling Setup again rebuilds the temp BMP and the preview from the newly chosen
                // file.
                ctrlSplashUpload.Setup(lantebex, textBoxSpFile.Text);
            }
        }

        private void frmSplashUpload_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The textbox path is saved whether or not an upload took place. A path typed by hand
            // is saved too, although only Browse rebuilds the preview.
            Properties.Settings.Default.SplashFileName = textBoxSpFile.Text;
            Properties.Settings.Default.Save();
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button buttonSpBrowse;
        private System.Windows.Forms.TextBox textBoxSpFile;
        private System.Windows.Forms.OpenFileDialog ofdSplash;
        private System.Windows.Forms.Label label1;
        private SplashUpload ctrlSplashUpload;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSplashUpload));
            this.buttonSpBrowse = new System.Windows.Forms.Button();
            this.textBoxSpFile = new System.Windows.Forms.TextBox();
            this.ofdSplash = new System.Windows.Forms.OpenFileDialog();
            this.label1 = new System.Windows.Forms.Label();
            this.ctrlSplashUpload = new Zennotia.WelbeNo.SplashUpload();
            this.SuspendLayout();
            // 
            // buttonSpBrowse
            // 
            this.buttonSpBrowse.Location = new System.Drawing.Point(409, 28);
            this.buttonSpBrowse.Name = "buttonSpBrowse";
            this.buttonSpBrowse.Size = new System.Drawing.Size(58, 23);
            this.buttonSpBrowse.TabIndex = 2;
            this.buttonSpBrowse.Text = "&Browse";
            this.buttonSpBrowse.UseVisualStyleBackColor = true;
            this.buttonSpBrowse.Click += new System.EventHandler(this.buttonSpBrowse_Click);
            // 
            // textBoxSpFile
            // 
            this.textBoxSpFile.Location = new System.Drawing.Point(8, 30);
            this.textBoxSpFile.Name = "textBoxSpFile";
            this.textBoxSpFile.Size = new System.Drawing.Size(395, 20);
            this.textBoxSpFile.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(93, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Splash Image File:";
            // 
            // ctrlSplashUpload
            // 
            this.ctrlSplashUpload.Location = new System.Drawing.Point(111, 77);
            this.ctrlSplashUpload.Name = "ctrlSplashUpload";
            this.ctrlSplashUpload.Size = new System.Drawing.Size(238, 124);
            this.ctrlSplashUpload.TabIndex = 3;
            // 
            // frmSplashUpload
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(476, 233);
            this.Controls.Add(this.ctrlSplashUpload);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonSpBrowse);
            this.Controls.Add(this.textBoxSpFile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSplashUpload";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Splash Upload";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmSplashUpload_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}
