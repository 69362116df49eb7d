namespace Zennotia.VM8x0
{
    partial class VM8x0UserSettings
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
            this.groupBoxSettings = new System.Windows.Forms.GroupBox();
            this.checkBoxSoilComp = new System.Windows.Forms.CheckBox();
            this.buttonSplash = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.labelVolume = new System.Windows.Forms.Label();
            this.labelAutoOff = new System.Windows.Forms.Label();
            this.buttonPreset = new System.Windows.Forms.Button();
            this.groupBoxBacklightLevel = new System.Windows.Forms.GroupBox();
            this.labelBacklightMeasue = new System.Windows.Forms.Label();
            this.textBoxBacklightThreshold = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonRead = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBoxFieldStrength = new System.Windows.Forms.GroupBox();
            this.radioButtonClassic = new System.Windows.Forms.RadioButton();
            this.radioButtondBScale = new System.Windows.Forms.RadioButton();
            this.trackBarAutoOff = new System.Windows.Forms.TrackBar();
            this.trackBarVolume = new System.Windows.Forms.TrackBar();
            this.groupBoxCompassStyle = new System.Windows.Forms.GroupBox();
            this.radioButtonOff = new System.Windows.Forms.RadioButton();
            this.radioButtonDiamond = new System.Windows.Forms.RadioButton();
            this.radioButtonArrow = new System.Windows.Forms.RadioButton();
            this.checkBoxAutoOff = new System.Windows.Forms.CheckBox();
            this.groupBoxUnitSystem = new System.Windows.Forms.GroupBox();
            this.radioButtonMetric = new System.Windows.Forms.RadioButton();
            this.radioButtonImperial = new System.Windows.Forms.RadioButton();
            this.groupBoxSettings.SuspendLayout();
            this.groupBoxBacklightLevel.SuspendLayout();
            this.groupBoxFieldStrength.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarAutoOff)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarVolume)).BeginInit();
            this.groupBoxCompassStyle.SuspendLayout();
            this.groupBoxUnitSystem.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxSettings
            // 
            this.groupBoxSettings.Controls.Add(this.checkBoxSoilComp);
            this.groupBoxSettings.Controls.Add(this.buttonSplash);
            this.groupBoxSettings.Controls.Add(this.label1);
            this.groupBoxSettings.Controls.Add(this.labelVolume);
            this.groupBoxSettings.Controls.Add(this.labelAutoOff);
            this.groupBoxSettings.Controls.Add(this.buttonPreset);
            this.groupBoxSettings.Controls.Add(this.groupBoxBacklightLevel);
            this.groupBoxSettings.Controls.Add(this.buttonSave);
            this.groupBoxSettings.Controls.Add(this.buttonRead);
            this.groupBoxSettings.Controls.Add(this.label5);
            this.groupBoxSettings.Controls.Add(this.groupBoxFieldStrength);
            this.groupBoxSettings.Controls.Add(this.trackBarAutoOff);
            this.groupBoxSettings.Controls.Add(this.trackBarVolume);
            this.groupBoxSettings.Controls.Add(this.groupBoxCompassStyle);
            this.groupBoxSettings.Controls.Add(this.checkBoxAutoOff);
            this.groupBoxSettings.Controls.Add(this.groupBoxUnitSystem);
            this.groupBoxSettings.Location = new System.Drawing.Point(7, 6);
            this.groupBoxSettings.Name = "groupBoxSettings";
            this.groupBoxSettings.Size = new System.Drawing.Size(600, 306);
            this.groupBoxSettings.TabIndex = 0;
            this.groupBoxSettings.TabStop = false;
            this.groupBoxSettings.Text = "User Settings";
            // 
            // checkBoxSoilComp
            // 
            this.checkBoxSoilComp.AutoSize = true;
            this.checkBoxSoilComp.Location = new System.Drawing.Point(471, 238);
            this.checkBoxSoilComp.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxSoilComp.Name = "checkBoxSoilComp";
            this.checkBoxSoilComp.Size = new System.Drawing.Size(113, 17);
            this.checkBoxSoilComp.TabIndex = 11;
            this.checkBoxSoilComp.Text = "Soil Compensation";
            this.checkBoxSoilComp.UseVisualStyleBackColor = true;
            // 
            // buttonSplash
            // 
            this.buttonSplash.Location = new System.Drawing.Point(485, 270);
            this.buttonSplash.Margin = new System.Windows.Forms.Padding(4);
            this.buttonSplash.Name = "buttonSplash";
            this.buttonSplash.Size = new System.Drawing.Size(100, 28);
            this.buttonSplash.TabIndex = 15;
            this.buttonSplash.Text = "Sp&lash...";
            this.buttonSplash.UseVisualStyleBackColor = true;
            this.buttonSplash.Click += new System.EventHandler(this.buttonSplash_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(92, 36);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Timeout:";
            // 
            // labelVolume
            // 
            this.labelVolume.AutoSize = true;
            this.labelVolume.Location = new System.Drawing.Point(536, 91);
            this.labelVolume.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelVolume.Name = "labelVolume";
            this.labelVolume.Size = new System.Drawing.Size(27, 13);
            this.labelVolume.TabIndex = 6;
            this.labelVolume.Text = "75%";
            // 
            // labelAutoOff
            // 
            this.labelAutoOff.AutoSize = true;
            this.labelAutoOff.Location = new System.Drawing.Point(536, 36);
            this.labelAutoOff.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelAutoOff.Name = "labelAutoOff";
            this.labelAutoOff.Size = new System.Drawing.Size(39, 13);
            this.labelAutoOff.TabIndex = 3;
            this.labelAutoOff.Text = "15 Min";
            // 
            // buttonPreset
            // 
            this.buttonPreset.Location = new System.Drawing.Point(122, 270);
            this.buttonPreset.Margin = new System.Windows.Forms.Padding(4);
            this.buttonPreset.Name = "buttonPreset";
            this.buttonPreset.Size = new System.Drawing.Size(100, 28);
            this.buttonPreset.TabIndex = 13;
            this.buttonPreset.Text = "&Preset";
            this.buttonPreset.UseVisualStyleBackColor = true;
            this.buttonPreset.Click += new System.EventHandler(this.buttonPreset_Click);
            // 
            // groupBoxBacklightLevel
            // 
            this.groupBoxBacklightLevel.Controls.Add(this.labelBacklightMeasue);
            this.groupBoxBacklightLevel.Controls.Add(this.textBoxBacklightThreshold);
            this.groupBoxBacklightLevel.Controls.Add(this.label13);
            this.groupBoxBacklightLevel.Controls.Add(this.label12);
            this.groupBoxBacklightLevel.Location = new System.Drawing.Point(142, 143);
            this.groupBoxBacklightLevel.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxBacklightLevel.Name = "groupBoxBacklightLevel";
            this.groupBoxBacklightLevel.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxBacklightLevel.Size = new System.Drawing.Size(163, 87);
            this.groupBoxBacklightLevel.TabIndex = 8;
            this.groupBoxBacklightLevel.TabStop = false;
            this.groupBoxBacklightLevel.Text = "Backlight Level (mV)";
            // 
            // labelBacklightMeasue
            // 
            this.labelBacklightMeasue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelBacklightMeasue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelBacklightMeasue.Location = new System.Drawing.Point(81, 25);
            this.labelBacklightMeasue.Name = "labelBacklightMeasue";
            this.labelBacklightMeasue.Size = new System.Drawing.Size(61, 20);
            this.labelBacklightMeasue.TabIndex = 1;
            // 
            // textBoxBacklightThreshold
            // 
            this.textBoxBacklightThreshold.Location = new System.Drawing.Point(81, 54);
            this.textBoxBacklightThreshold.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxBacklightThreshold.Name = "textBoxBacklightThreshold";
            this.textBoxBacklightThreshold.Size = new System.Drawing.Size(61, 20);
            this.textBoxBacklightThreshold.TabIndex = 3;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(6, 56);
            this.label13.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(57, 13);
            this.label13.TabIndex = 2;
            this.label13.Text = "Threshold:";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(6, 26);
            this.label12.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(51, 13);
            this.label12.TabIndex = 0;
            this.label12.Text = "Measure:";
            // 
            // buttonSave
            // 
            this.buttonSave.Enabled = false;
            this.buttonSave.Location = new System.Drawing.Point(233, 270);
            this.buttonSave.Margin = new System.Windows.Forms.Padding(4);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(100, 28);
            this.buttonSave.TabIndex = 14;
            this.buttonSave.Text = "&Save";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonRead
            // 
            this.buttonRead.Location = new System.Drawing.Point(11, 270);
            this.buttonRead.Margin = new System.Windows.Forms.Padding(4);
            this.buttonRead.Name = "buttonRead";
            this.buttonRead.Size = new System.Drawing.Size(100, 28);
            this.buttonRead.TabIndex = 12;
            this.buttonRead.Tag = "";
            this.buttonRead.Text = "&Read";
            this.buttonRead.UseVisualStyleBackColor = true;
            this.buttonRead.Click += new System.EventHandler(this.buttonRead_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(61, 91);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(79, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "Sound Volume:";
            // 
            // groupBoxFieldStrength
            // 
            this.groupBoxFieldStrength.Controls.Add(this.radioButtonClassic);
            this.groupBoxFieldStrength.Controls.Add(this.radioButtondBScale);
            this.groupBoxFieldStrength.Location = new System.Drawing.Point(463, 143);
            this.groupBoxFieldStrength.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxFieldStrength.Name = "groupBoxFieldStrength";
            this.groupBoxFieldStrength.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxFieldStrength.Size = new System.Drawing.Size(122, 87);
            this.groupBoxFieldStrength.TabIndex = 9;
            this.groupBoxFieldStrength.TabStop = false;
            this.groupBoxFieldStrength.Text = "Field Strength";
            // 
            // radioButtonClassic
            // 
            this.radioButtonClassic.AutoSize = true;
            this.radioButtonClassic.Location = new System.Drawing.Point(8, 54);
            this.radioButtonClassic.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonClassic.Name = "radioButtonClassic";
            this.radioButtonClassic.Size = new System.Drawing.Size(58, 17);
            this.radioButtonClassic.TabIndex = 1;
            this.radioButtonClassic.Text = "Classic";
            this.radioButtonClassic.UseVisualStyleBackColor = true;
            // 
            // radioButtondBScale
            // 
            this.radioButtondBScale.AutoSize = true;
            this.radioButtondBScale.Checked = true;
            this.radioButtondBScale.Location = new System.Drawing.Point(8, 24);
            this.radioButtondBScale.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtondBScale.Name = "radioButtondBScale";
            this.radioButtondBScale.Size = new System.Drawing.Size(68, 17);
            this.radioButtondBScale.TabIndex = 0;
            this.radioButtondBScale.TabStop = true;
            this.radioButtondBScale.Text = "dB Scale";
            this.radioButtondBScale.UseVisualStyleBackColor = true;
            // 
            // trackBarAutoOff
            // 
            this.trackBarAutoOff.AutoSize = false;
            this.trackBarAutoOff.Location = new System.Drawing.Point(144, 33);
            this.trackBarAutoOff.Margin = new System.Windows.Forms.Padding(4);
            this.trackBarAutoOff.Maximum = 60;
            this.trackBarAutoOff.Minimum = 5;
            this.trackBarAutoOff.Name = "trackBarAutoOff";
            this.trackBarAutoOff.Size = new System.Drawing.Size(387, 32);
            this.trackBarAutoOff.TabIndex = 2;
            this.trackBarAutoOff.TickFrequency = 5;
            this.trackBarAutoOff.Value = 15;
            this.trackBarAutoOff.Scroll += new System.EventHandler(this.trackBarAutoOff_Scroll);
            // 
            // trackBarVolume
            // 
            this.trackBarVolume.LargeChange = 10;
            this.trackBarVolume.Location = new System.Drawing.Point(144, 89);
            this.trackBarVolume.Margin = new System.Windows.Forms.Padding(4);
            this.trackBarVolume.Maximum = 100;
            this.trackBarVolume.Name = "trackBarVolume";
            this.trackBarVolume.Size = new System.Drawing.Size(387, 45);
            this.trackBarVolume.SmallChange = 5;
            this.trackBarVolume.TabIndex = 5;
            this.trackBarVolume.TickFrequency = 5;
            this.trackBarVolume.Value = 75;
            this.trackBarVolume.Scroll += new System.EventHandler(this.trackBarVolume_Scroll);
            // 
            // groupBoxCompassStyle
            // 
            this.groupBoxCompassStyle.Controls.Add(this.radioButtonOff);
            this.groupBoxCompassStyle.Controls.Add(this.radioButtonDiamond);
            this.groupBoxCompassStyle.Controls.Add(this.radioButtonArrow);
            this.groupBoxCompassStyle.Location = new System.Drawing.Point(322, 143);
            this.groupBoxCompassStyle.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxCompassStyle.Name = "groupBoxCompassStyle";
            this.groupBoxCompassStyle.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxCompassStyle.Size = new System.Drawing.Size(124, 114);
            this.groupBoxCompassStyle.TabIndex = 10;
            this.groupBoxCompassStyle.TabStop = false;
            this.groupBoxCompassStyle.Text = "Compass Style";
            // 
            // radioButtonOff
            // 
            this.radioButtonOff.AutoSize = true;
            this.radioButtonOff.Location = new System.Drawing.Point(8, 83);
            this.radioButtonOff.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonOff.Name = "radioButtonOff";
            this.radioButtonOff.Size = new System.Drawing.Size(39, 17);
            this.radioButtonOff.TabIndex = 2;
            this.radioButtonOff.Text = "Off";
            this.radioButtonOff.UseVisualStyleBackColor = true;
            // 
            // radioButtonDiamond
            // 
            this.radioButtonDiamond.AutoSize = true;
            this.radioButtonDiamond.Location = new System.Drawing.Point(8, 24);
            this.radioButtonDiamond.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonDiamond.Name = "radioButtonDiamond";
            this.radioButtonDiamond.Size = new System.Drawing.Size(67, 17);
            this.radioButtonDiamond.TabIndex = 0;
            this.radioButtonDiamond.Text = "Diamond";
            this.radioButtonDiamond.UseVisualStyleBackColor = true;
            // 
            // radioButtonArrow
            // 
            this.radioButtonArrow.AutoSize = true;
            this.radioButtonArrow.Checked = true;
            this.radioButtonArrow.Location = new System.Drawing.Point(8, 54);
            this.radioButtonArrow.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonArrow.Name = "radioButtonArrow";
            this.radioButtonArrow.Size = new System.Drawing.Size(52, 17);
            this.radioButtonArrow.TabIndex = 1;
            this.radioButtonArrow.TabStop = true;
            this.radioButtonArrow.Text = "Arrow";
            this.radioButtonArrow.UseVisualStyleBackColor = true;
            // 
            // checkBoxAutoOff
            // 
            this.checkBoxAutoOff.AutoSize = true;
            this.checkBoxAutoOff.Location = new System.Drawing.Point(11, 34);
            this.checkBoxAutoOff.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxAutoOff.Name = "checkBoxAutoOff";
            this.checkBoxAutoOff.Size = new System.Drawing.Size(65, 17);
            this.checkBoxAutoOff.TabIndex = 0;
            this.checkBoxAutoOff.Text = "Auto Off";
            this.checkBoxAutoOff.UseVisualStyleBackColor = true;
            this.checkBoxAutoOff.CheckedChanged += new System.EventHandler(this.checkBoxAutoOff_CheckedChanged);
            // 
            // groupBoxUnitSystem
            // 
            this.groupBoxUnitSystem.Controls.Add(this.radioButtonMetric);
            this.groupBoxUnitSystem.Controls.Add(this.radioButtonImperial);
            this.groupBoxUnitSystem.Location = new System.Drawing.Point(11, 143);
            this.groupBoxUnitSystem.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxUnitSystem.Name = "groupBoxUnitSystem";
            this.groupBoxUnitSystem.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxUnitSystem.Size = new System.Drawing.Size(114, 87);
            this.groupBoxUnitSystem.TabIndex = 7;
            this.groupBoxUnitSystem.TabStop = false;
            this.groupBoxUnitSystem.Text = "Unit System";
            // 
            // radioButtonMetric
            // 
            this.radioButtonMetric.AutoSize = true;
            this.radioButtonMetric.Location = new System.Drawing.Point(8, 24);
            this.radioButtonMetric.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonMetric.Name = "radioButtonMetric";
            this.radioButtonMetric.Size = new System.Drawing.Size(54, 17);
            this.radioButtonMetric.TabIndex = 0;
            this.radioButtonMetric.Text = "Metric";
            this.radioButtonMetric.UseVisualStyleBackColor = true;
            // 
            // radioButtonImperial
            // 
            this.radioButtonImperial.AutoSize = true;
            this.radioButtonImperial.Checked = true;
            this.radioButtonImperial.Location = new System.Drawing.Point(8, 54);
            this.radioButtonImperial.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonImperial.Name = "radioButtonImperial";
            this.radioButtonImperial.Size = new System.Drawing.Size(61, 17);
            this.radioButtonImperial.TabIndex = 1;
            this.radioButtonImperial.TabStop = true;
            this.radioButtonImperial.Text = "Imperial";
            this.radioButtonImperial.UseVisualStyleBackColor = true;
            // 
            // VM8x0UserSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxSettings);
            this.Name = "VM8x0UserSettings";
            this.Size = new System.Drawing.Size(614, 320);
            this.groupBoxSettings.ResumeLayout(false);
            this.groupBoxSettings.PerformLayout();
            this.groupBoxBacklightLevel.ResumeLayout(false);
            this.groupBoxBacklightLevel.PerformLayout();
            this.groupBoxFieldStrength.ResumeLayout(false);
            this.groupBoxFieldStrength.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarAutoOff)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarVolume)).EndInit();
            this.groupBoxCompassStyle.ResumeLayout(false);
            this.groupBoxCompassStyle.PerformLayout();
            this.groupBoxUnitSystem.ResumeLayout(false);
            this.groupBoxUnitSystem.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxSettings;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelVolume;
        private System.Windows.Forms.Label labelAutoOff;
        private System.Windows.Forms.Button buttonPreset;
        private System.Windows.Forms.GroupBox groupBoxBacklightLevel;
        private System.Windows.Forms.Label labelBacklightMeasue;
        private System.Windows.Forms.TextBox textBoxBacklightThreshold;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonRead;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBoxFieldStrength;
        private System.Windows.Forms.RadioButton radioButtonClassic;
        private System.Windows.Forms.RadioButton radioButtondBScale;
        private System.Windows.Forms.TrackBar trackBarAutoOff;
        private System.Windows.Forms.TrackBar trackBarVolume;
        private System.Windows.Forms.GroupBox groupBoxCompassStyle;
        private System.Windows.Forms.RadioButton radioButtonOff;
        private System.Windows.Forms.RadioButton radioButtonDiamond;
        private System.Windows.Forms.RadioButton radioButtonArrow;
        private System.Windows.Forms.CheckBox checkBoxAutoOff;
        private System.Windows.Forms.GroupBox groupBoxUnitSystem;
        private System.Windows.Forms.RadioButton radioButtonMetric;
        private System.Windows.Forms.RadioButton radioButtonImperial;
        private System.Windows.Forms.Button buttonSplash;
        private System.Windows.Forms.CheckBox checkBoxSoilComp;
    }
}
