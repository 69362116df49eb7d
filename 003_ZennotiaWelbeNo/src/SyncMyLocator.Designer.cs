namespace Zennotia.WelbeNo
{
	partial class SyncMyLocator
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
			this.buttonAbout = new System.Windows.Forms.Button();
			this.labelServerStatus = new System.Windows.Forms.Label();
			this.buttonLiveUpdate = new System.Windows.Forms.Button();
			this.labelHW = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonAbout
			// 
			this.buttonAbout.Location = new System.Drawing.Point(506, 4);
			this.buttonAbout.Margin = new System.Windows.Forms.Padding(4);
			this.buttonAbout.Name = "buttonAbout";
			this.buttonAbout.Size = new System.Drawing.Size(100, 28);
			this.buttonAbout.TabIndex = 6;
			this.buttonAbout.Text = "&About";
			this.buttonAbout.UseVisualStyleBackColor = true;
			this.buttonAbout.Click += new System.EventHandler(this.buttonAbout_Click);
			// 
			// labelServerStatus
			// 
			this.labelServerStatus.Location = new System.Drawing.Point(224, 16);
			this.labelServerStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelServerStatus.Name = "labelServerStatus";
			this.labelServerStatus.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.labelServerStatus.Size = new System.Drawing.Size(277, 39);
			this.labelServerStatus.TabIndex = 5;
			this.labelServerStatus.Text = "Checking MyLocator...";
			this.labelServerStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// buttonLiveUpdate
			// 
			this.buttonLiveUpdate.Enabled = false;
			this.buttonLiveUpdate.Location = new System.Drawing.Point(506, 36);
			this.buttonLiveUpdate.Margin = new System.Windows.Forms.Padding(4);
			this.buttonLiveUpdate.Name = "buttonLiveUpdate";
			this.buttonLiveUpdate.Size = new System.Drawing.Size(100, 28);
			this.buttonLiveUpdate.TabIndex = 7;
			this.buttonLiveUpdate.Text = "&Live Update...";
			this.buttonLiveUpdate.UseVisualStyleBackColor = true;
			this.buttonLiveUpdate.Click += new System.EventHandler(this.buttonLiveUpdate_Click);
			// 
			// labelHW
			// 
			this.labelHW.AutoSize = true;
			this.labelHW.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelHW.Location = new System.Drawing.Point(6, 24);
			this.labelHW.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelHW.Name = "labelHW";
			this.labelHW.Size = new System.Drawing.Size(168, 17);
			this.labelHW.TabIndex = 4;
			this.labelHW.Text = "Please connect a locator.";
			// 
			// SyncMyLocator
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonAbout);
			this.Controls.Add(this.labelServerStatus);
			this.Controls.Add(this.buttonLiveUpdate);
			this.Controls.Add(this.labelHW);
			this.Name = "SyncMyLocator";
			this.Size = new System.Drawing.Size(614, 68);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Button buttonAbout;
		private System.Windows.Forms.Label labelServerStatus;
		private System.Windows.Forms.Button buttonLiveUpdate;
		private System.Windows.Forms.Label labelHW;
	}
}
