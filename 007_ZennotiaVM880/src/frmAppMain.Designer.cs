namespace Zennotia.VM880
{
	partial class frmAppMain
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAppMain));
			this.ctrlFirmwareUpdate = new Zennotia.VM880.FirmwareUpdate();
			this.ctrlSyncMyLocator = new Zennotia.WelbeNo.SyncMyLocator();
			this.buttonSplash = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// ctrlFirmwareUpdate
			// 
			this.ctrlFirmwareUpdate.Location = new System.Drawing.Point(3, 75);
			this.ctrlFirmwareUpdate.Name = "ctrlFirmwareUpdate";
			this.ctrlFirmwareUpdate.Size = new System.Drawing.Size(613, 139);
			this.ctrlFirmwareUpdate.TabIndex = 2;
			// 
			// ctrlSyncMyLocator
			// 
			this.ctrlSyncMyLocator.Location = new System.Drawing.Point(3, 3);
			this.ctrlSyncMyLocator.Name = "ctrlSyncMyLocator";
			this.ctrlSyncMyLocator.Size = new System.Drawing.Size(614, 68);
			this.ctrlSyncMyLocator.TabIndex = 1;
			// 
			// buttonSplash
			// 
			this.buttonSplash.Location = new System.Drawing.Point(509, 217);
			this.buttonSplash.Name = "buttonSplash";
			this.buttonSplash.Size = new System.Drawing.Size(99, 27);
			this.buttonSplash.TabIndex = 3;
			this.buttonSplash.Text = "Splash...";
			this.buttonSplash.UseVisualStyleBackColor = true;
			this.buttonSplash.Click += new System.EventHandler(this.buttonSplash_Click);
			// 
			// frmAppMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(620, 257);
			this.Controls.Add(this.buttonSplash);
			this.Controls.Add(this.ctrlFirmwareUpdate);
			this.Controls.Add(this.ctrlSyncMyLocator);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAppMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "VM880App";
			this.Load += new System.EventHandler(this.frmAppMain_Load);
			this.ResumeLayout(false);
		}

		private Zennotia.WelbeNo.SyncMyLocator ctrlSyncMyLocator;
		private FirmwareUpdate ctrlFirmwareUpdate;
		private System.Windows.Forms.Button buttonSplash;
	}
}
