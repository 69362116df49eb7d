namespace Zennotia.WelbeNo
{
    partial class SplashUpload
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.progressBarSpUpload = new System.Windows.Forms.ProgressBar();
            this.buttonSpUpload = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBoxSplash = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSplash)).BeginInit();
            this.SuspendLayout();
            // 
            // progressBarSpUpload
            // 
            this.progressBarSpUpload.Location = new System.Drawing.Point(4, 96);
            this.progressBarSpUpload.Name = "progressBarSpUpload";
            this.progressBarSpUpload.Size = new System.Drawing.Size(171, 23);
            this.progressBarSpUpload.Step = 1;
            this.progressBarSpUpload.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBarSpUpload.TabIndex = 1;
            // 
            // buttonSpUpload
            // 
            this.buttonSpUpload.Location = new System.Drawing.Point(181, 96);
            this.buttonSpUpload.Name = "buttonSpUpload";
            this.buttonSpUpload.Size = new System.Drawing.Size(54, 23);
            this.buttonSpUpload.TabIndex = 2;
            this.buttonSpUpload.Text = "&Upload";
            this.buttonSpUpload.UseVisualStyleBackColor = true;
            this.buttonSpUpload.Click += new System.EventHandler(this.buttonSpUpload_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(38, 74);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(174, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Resolution: 98x64 Black and White";
            // 
            // pictureBoxSplash
            // 
            this.pictureBoxSplash.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBoxSplash.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxSplash.Location = new System.Drawing.Point(65, 5);
            this.pictureBoxSplash.Name = "pictureBoxSplash";
            this.pictureBoxSplash.Size = new System.Drawing.Size(98, 64);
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
            this.Size = new System.Drawing.Size(238, 124);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSplash)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ProgressBar progressBarSpUpload;
        private System.Windows.Forms.Button buttonSpUpload;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBoxSplash;
    }
}
