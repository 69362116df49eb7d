/*
 * Lets the user read, edit, save and factory-reset a locator's auto-off time, sound volume, unit
 * system and backlight threshold through a LANTEBEXCommandVM510. It also lets the user pick a
 * splash screen image, which is handed to an embedded SplashUpload control. Setup must be called
 * first: it stores the command object and fills the editors from the unit, but it leaves bRead
 * false, so Save and the editors stay locked until the Read button is pressed. Save and Preset
 * clear bRead again, so each save needs a fresh Read. While a device exchange runs, SetEnable
 * greys out this control and its parent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zennotia.MMSInterop;
using Zennotia.WelbeNo;

namespace Zennotia.VM510
{
    /// <summary>
    /// The VM-510's user settings (as VM8x0UserSettings): auto-off, volume, units and backlight,
    /// and its splash screen. Save and the editors are enabled only after Read.
    /// </summary>
    public class VM510UserSettings : UserControl
    {
        /// <summary>
        /// Null until Setup is given a connected unit; every button handler returns at once while
        /// it is null.
        /// </summary>
        private LANTEBEXCommandVM510 lantebex = null;
        /// <summary>
        /// Set only by the Read button. It gates Save and the editors through EnableSettings, and
        /// Setup, Save and Preset clear it.
        /// </summary>
        private bool bRead;

        public VM510UserSettings()
        {
            InitializeComponent();
            // These defaults match the designer values, so the labels set there stay correct
            // before any read.
            checkBoxAutoOff.Checked = false; trackBarAutoOff.Value = 15;
            trackBarVolume.Value = 75;

            ofdSplash.Title = "Splash Screen Image";
            ofdSplash.Filter = "Image Files (*.BMP;*.JPG;*.GIF;*.TIF;*.PNG)|*.BMP;*.JPG;*.GIF;*.TIF;*.PNG|All files (*.*)|*.*";
            ofdSplash.FileName = "";
        }

        /// <summary>
        /// first is true on the program's first call, which restores the last splash file.
        /// </summary>
        public void Setup(LANTEBEXCommandVM510 lantebex, bool first)
        {
            this.lantebex = lantebex;
            this.bRead = false;
            // Only the first call restores the saved splash path; later calls keep whatever the
            // text box holds, which Browse may have changed.
            if (first)
                textBoxSpFile.Text = Properties.Settings.Default.SplashFileName;
            // An empty path is passed as null rather than as an empty string.
            ctrlSplashUpload.Setup(lantebex, textBoxSpFile.Text.Length > 0 ? textBoxSpFile.Text : null);

            if (this.lantebex == null)
            {
                this.Enabled = false;
                // With no unit, the backlight fields are cleared so they show no values left over
                // from an earlier unit.
                labelBacklightMeasue.Text = "";
                textBoxBacklightThreshold.Text = "";
                this.EnableSettings(false);
            }
            else
            {
                this.Enabled = true;
                // Values are read here, but because bRead is false, EnableSettings still locks
                // Save and the editors.
                ReadUserSettings();
                this.EnableSettings(true);
            }
        }

        private void SetEnable(bool b)
        {
            this.Enabled = b;
            // Parent is used without a check, so the control must sit inside a container before
            // any button is used.
            this.Parent.Enabled = b;
        }

        private void EnableSettings(bool b)
        {
            // Save follows bRead alone. The editors need both b and bRead, and the auto-off slider
            // also needs the check box ticked.
            buttonSave.Enabled = bRead;
            b &= bRead;
            checkBoxAutoOff.Enabled = b;
            trackBarAutoOff.Enabled = (b && checkBoxAutoOff.Checked);
            trackBarVolume.Enabled = b;
            groupBoxUnitSystem.Enabled = b;
            groupBoxBacklightLevel.Enabled = b;
        }

        private void buttonRead_Click(object sender, EventArgs e)
        {
            if (lantebex == null)
                return;

            SetEnable(false);
            this.ReadUserSettings();
            this.bRead = true;
            this.EnableSettings(true);
            SetEnable(true);
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (lantebex == null)
                return;

            if (DialogResult.No == MessageBox.Show("Are you sure you want to save user settings?", VMxxxDef.swName, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                return;
            SetEnable(false);
            this.Refresh();

            // An unchecked Auto Off is written as 0 minutes.
            int iTemp = checkBoxAutoOff.Checked ? trackBarAutoOff.Value : 0;
            // Each value is compared with a fresh Get from the unit and is written only when it
            // differs.
            if (iTemp != lantebex.GetAutoOff())
                lantebex.SetAutoOff(iTemp);

            if (trackBarVolume.Value != lantebex.GetSoundVolume())
                lantebex.SetSoundVolume(trackBarVolume.Value);

            // Metric is sent as 0 and Imperial as 1, matching how ReadUserSettings maps 0 to
            // Metric.
            iTemp = radioButtonMetric.Checked ? 0 : 1;
            if (iTemp != lantebex.GetUnitSystem())
                lantebex.SetUnitSystem(iTemp);

            int iThreshold;
            // A threshold that does not parse as an integer, such as an empty box or "12a", is
            // skipped without a message.
            if (Int32.TryParse(textBoxBacklightThreshold.Text, out iThreshold) && iThreshold != lantebex.GetBackLightmV())
                lantebex.SetBackLightmV(iThreshold);

            MessageBox.Show("Settings are saved successfully!", VMxxxDef.swName);

            // Clearing bRead locks the editors again, so the next save needs another Read.
            this.bRead = false;
            this.EnableSettings(true);
            SetEnable(true);
        }

        private void buttonPreset_Click(object sender, EventArgs e)
        {
            if (lantebex == null)
                return;

            if (DialogResult.No == MessageBox.Show("Are you sure you want to set the locator to the factory default settings?", VMxxxDef.swName, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                return;

            SetEnable(false);
            lantebex.PresetState();
            // After the reset, the editors are refilled from the unit so they show the factory
            // values.
            this.ReadUserSettings();
            MessageBox.Show("Settings are preseted successfully!", VMxxxDef.swName);
            this.bRead = false;
            this.EnableSettings(true);
            SetEnable(true);
        }

        private void ReadUserSettings()
        {
            int iTemp = lantebex.GetAutoOff();
            // A value of 0 from the unit means auto-off is disabled; the slider then keeps its
            // previous value.
            checkBoxAutoOff.Checked = (iTemp != 0);
            if (checkBoxAutoOff.Checked)
                trackBarAutoOff.Value = Math.Max(trackBarAutoOff.Minimum, Math.Min(trackBarAutoOff.Maximum, iTemp));
            // Setting Value from code does not raise Scroll, so the handler is called directly to
            // refresh the minute label.
            trackBarAutoOff_Scroll(this, EventArgs.Empty);

            // The volume is clamped to the slider's 0 to 100 range; for example, a reported 120
            // shows as 100.
            trackBarVolume.Value = Math.Max(trackBarVolume.Minimum, Math.Min(trackBarVolume.Maximum, lantebex.GetSoundVolume()));
            trackBarVolume_Scroll(this, EventArgs.Empty);

            if (lantebex.GetUnitSystem() == 0)
                radioButtonMetric.Checked = true;
            else
                radioButtonImperial.Checked = true;

            labelBacklightMeasue.Text = lantebex.GetBackLightLevel().ToString();
            textBoxBacklightThreshold.Text = lantebex.GetBackLightmV().ToString();
            Refresh();
        }

        private void checkBoxAutoOff_CheckedChanged(object sender, EventArgs e)
        {
            // Any change of Checked, including one made by ReadUserSettings, enables the slider
            // even while bRead is false. That is why EnableSettings runs after each read.
            trackBarAutoOff.Enabled = checkBoxAutoOff.Checked;
        }

        private void trackBarAutoOff_Scroll(object sender, EventArgs e)
        {
            labelAutoOff.Text = trackBarAutoOff.Value.ToString() + " Min";
        }

        private void trackBarVolume_Scroll(object sender, EventArgs e)
        {
            labelVolume.Text = trackBarVolume.Value.ToString() + "%";
        }

        private void buttonSpBrowse_Click(object sender, EventArgs e)
        {
            if (ofdSplash.ShowDialog(this) == DialogResult.OK)
            {
                textBoxSpFile.Text = ofdSplash.FileName;
                // Saving the setting at once lets the next first-call Setup restore this path.
                Properties.Settings.Default.SplashFileName = textBoxSpFile.Text;
                Properties.Settings.Default.Save();
                ctrlSplashUpload.Setup(lantebex, textBoxSpFile.Text);
            }
        }

        #region Component Designer generated code

        private IContainer components = null;
        private GroupBox groupBoxSettings;
        private CheckBox checkBoxAutoOff;
        private TrackBar trackBarAutoOff;
        private Label labelAutoOff;
        private Label labelVolumeCaption;
        private TrackBar trackBarVolume;
        private Label labelVolume;
        private GroupBox groupBoxUnitSystem;
        private RadioButton radioButtonMetric;
        private RadioButton radioButtonImperial;
        private GroupBox groupBoxBacklightLevel;
        private Label labelMeasure;
        private Label labelBacklightMeasue;
        private Label labelThreshold;
        private TextBox textBoxBacklightThreshold;
        private Button buttonRead;
        private Button buttonSave;
        private Button buttonPreset;
        private GroupBox groupBoxSplash;
        private TextBox textBoxSpFile;
        private Button buttonSpBrowse;
        private SplashUpload ctrlSplashUpload;
        private OpenFileDialog ofdSplash;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The auto-off slider spans 5 to 60 minutes with a tick every 5, the
        /// volume slider spans 0 to 100 with a tick every 10, and the settings and splash groups
        /// sit side by side.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxSettings = new GroupBox();
            this.checkBoxAutoOff = new CheckBox();
            this.trackBarAutoOff = new TrackBar();
            this.labelAutoOff = new Label();
            this.labelVolumeCaption = new Label();
            this.trackBarVolume = new TrackBar();
            this.labelVolume = new Label();
            this.groupBoxUnitSystem = new GroupBox();
            this.radioButtonMetric = new RadioButton();
            this.radioButtonImperial = new RadioButton();
            this.groupBoxBacklightLevel = new GroupBox();
            this.labelMeasure = new Label();
            this.labelBacklightMeasue = new Label();
            this.labelThreshold = new Label();
            this.textBoxBacklightThreshold = new TextBox();
            this.buttonRead = new Button();
            this.buttonSave = new Button();
            this.buttonPreset = new Button();
            this.groupBoxSplash = new GroupBox();
            this.textBoxSpFile = new TextBox();
            this.buttonSpBrowse = new Button();
            this.ctrlSplashUpload = new SplashUpload();
            this.ofdSplash = new OpenFileDialog();
            ((ISupportInitialize)(this.trackBarAutoOff)).BeginInit();
            ((ISupportInitialize)(this.trackBarVolume)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxSettings
            // 
            this.groupBoxSettings.Controls.AddRange(new Control[] { this.checkBoxAutoOff, this.trackBarAutoOff, this.labelAutoOff,
                this.labelVolumeCaption, this.trackBarVolume, this.labelVolume, this.groupBoxUnitSystem, this.groupBoxBacklightLevel,
                this.buttonRead, this.buttonSave, this.buttonPreset });
            this.groupBoxSettings.Location = new Point(7, 6);
            this.groupBoxSettings.Name = "groupBoxSettings";
            this.groupBoxSettings.Size = new Size(380, 306);
            this.groupBoxSettings.Text = "User Settings";
            this.checkBoxAutoOff.Location = new Point(10, 28);
            this.checkBoxAutoOff.Name = "checkBoxAutoOff";
            this.checkBoxAutoOff.Size = new Size(80, 20);
            this.checkBoxAutoOff.Text = "Auto Off";
            this.checkBoxAutoOff.CheckedChanged += new EventHandler(this.checkBoxAutoOff_CheckedChanged);
            this.trackBarAutoOff.Location = new Point(96, 22);
            this.trackBarAutoOff.Maximum = 60;
            this.trackBarAutoOff.Minimum = 5;
            this.trackBarAutoOff.Name = "trackBarAutoOff";
            this.trackBarAutoOff.Size = new Size(210, 45);
            this.trackBarAutoOff.TickFrequency = 5;
            this.trackBarAutoOff.Value = 15;
            this.trackBarAutoOff.Scroll += new EventHandler(this.trackBarAutoOff_Scroll);
            this.labelAutoOff.Location = new Point(312, 28);
            this.labelAutoOff.Name = "labelAutoOff";
            this.labelAutoOff.Size = new Size(60, 20);
            this.labelAutoOff.Text = "15 Min";
            this.labelVolumeCaption.Location = new Point(10, 82);
            this.labelVolumeCaption.Name = "labelVolumeCaption";
            this.labelVolumeCaption.Size = new Size(80, 20);
            this.labelVolumeCaption.Text = "Volume:";
            this.trackBarVolume.Location = new Point(96, 76);
            this.trackBarVolume.Maximum = 100;
            this.trackBarVolume.Name = "trackBarVolume";
            this.trackBarVolume.Size = new Size(210, 45);
            this.trackBarVolume.TickFrequency = 10;
            this.trackBarVolume.Value = 75;
            this.trackBarVolume.Scroll += new EventHandler(this.trackBarVolume_Scroll);
            this.labelVolume.Location = new Point(312, 82);
            this.labelVolume.Name = "labelVolume";
            this.labelVolume.Size = new Size(60, 20);
            this.labelVolume.Text = "75%";
            // 
            // groupBoxUnitSystem
            // 
            this.groupBoxUnitSystem.Controls.Add(this.radioButtonMetric);
            this.groupBoxUnitSystem.Controls.Add(this.radioButtonImperial);
            this.groupBoxUnitSystem.Location = new Point(10, 135);
            this.groupBoxUnitSystem.Name = "groupBoxUnitSystem";
            this.groupBoxUnitSystem.Size = new Size(160, 87);
            this.groupBoxUnitSystem.Text = "Unit System";
            this.radioButtonMetric.Location = new Point(10, 24);
            this.radioButtonMetric.Name = "radioButtonMetric";
            this.radioButtonMetric.Size = new Size(120, 20);
            this.radioButtonMetric.Text = "Metric";
            this.radioButtonImperial.Location = new Point(10, 52);
            this.radioButtonImperial.Name = "radioButtonImperial";
            this.radioButtonImperial.Size = new Size(120, 20);
            this.radioButtonImperial.Text = "Imperial";
            // 
            // groupBoxBacklightLevel
            // 
            this.groupBoxBacklightLevel.Controls.AddRange(new Control[] { this.labelMeasure, this.labelBacklightMeasue, this.labelThreshold, this.textBoxBacklightThreshold });
            this.groupBoxBacklightLevel.Location = new Point(190, 135);
            this.groupBoxBacklightLevel.Name = "groupBoxBacklightLevel";
            this.groupBoxBacklightLevel.Size = new Size(180, 87);
            this.groupBoxBacklightLevel.Text = "Backlight Level (mV)";
            this.labelMeasure.Location = new Point(6, 26);
            this.labelMeasure.Name = "labelMeasure";
            this.labelMeasure.Size = new Size(70, 20);
            this.labelMeasure.Text = "Measure:";
            this.labelBacklightMeasue.Location = new Point(90, 26);
            this.labelBacklightMeasue.Name = "labelBacklightMeasue";
            this.labelBacklightMeasue.Size = new Size(70, 20);
            this.labelThreshold.Location = new Point(6, 56);
            this.labelThreshold.Name = "labelThreshold";
            this.labelThreshold.Size = new Size(70, 20);
            this.labelThreshold.Text = "Threshold:";
            this.textBoxBacklightThreshold.Location = new Point(90, 54);
            this.textBoxBacklightThreshold.Name = "textBoxBacklightThreshold";
            this.textBoxBacklightThreshold.Size = new Size(70, 20);
            this.buttonRead.Location = new Point(10, 266);
            this.buttonRead.Name = "buttonRead";
            this.buttonRead.Size = new Size(100, 28);
            this.buttonRead.Text = "&Read";
            this.buttonRead.Click += new EventHandler(this.buttonRead_Click);
            this.buttonSave.Location = new Point(140, 266);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new Size(100, 28);
            this.buttonSave.Text = "&Save";
            this.buttonSave.Click += new EventHandler(this.buttonSave_Click);
            this.buttonPreset.Location = new Point(270, 266);
            this.buttonPreset.Name = "buttonPreset";
            this.buttonPreset.Size = new Size(100, 28);
            this.buttonPreset.Text = "&Preset";
            this.buttonPreset.Click += new EventHandler(this.buttonPreset_Click);
            // 
            // groupBoxSplash
            // 
            this.groupBoxSplash.Controls.AddRange(new Control[] { this.textBoxSpFile, this.buttonSpBrowse, this.ctrlSplashUpload });
            this.groupBoxSplash.Location = new Point(393, 6);
            this.groupBoxSplash.Name = "groupBoxSplash";
            this.groupBoxSplash.Size = new Size(214, 306);
            this.groupBoxSplash.Text = "Splash Screen";
            this.textBoxSpFile.Location = new Point(8, 24);
            this.textBoxSpFile.Name = "textBoxSpFile";
            this.textBoxSpFile.Size = new Size(134, 20);
            this.buttonSpBrowse.Location = new Point(148, 22);
            this.buttonSpBrowse.Name = "buttonSpBrowse";
            this.buttonSpBrowse.Size = new Size(58, 23);
            this.buttonSpBrowse.Text = "&Browse";
            this.buttonSpBrowse.Click += new EventHandler(this.buttonSpBrowse_Click);
            this.ctrlSplashUpload.Location = new Point(10, 60);
            this.ctrlSplashUpload.Name = "ctrlSplashUpload";
            this.ctrlSplashUpload.Size = new Size(193, 185);
            // 
            // VM510UserSettings
            // 
            this.Controls.Add(this.groupBoxSettings);
            this.Controls.Add(this.groupBoxSplash);
            this.Name = "VM510UserSettings";
            this.Size = new Size(614, 320);
            ((ISupportInitialize)(this.trackBarAutoOff)).EndInit();
            ((ISupportInitialize)(this.trackBarVolume)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
