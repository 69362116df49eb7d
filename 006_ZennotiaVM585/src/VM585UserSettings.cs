/*
 * A WinForms panel shows and edits a unit's settings through the LANTEBEXCommandVM585 passed to
 * Setup, which also loads the controls from the unit. Read loads them again and sets bRead, the
 * flag that EnableSettings uses to unlock Save and the editors. Save and Preset both clear bRead,
 * so each save needs a fresh Read first. Save sends only the values that differ from what the unit
 * currently reports.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Zennotia.MMSInterop;
using Zennotia.WelbeNo;

namespace Zennotia.VM585
{
    /// <summary>
    /// The VM-585's user settings (as VM8x0UserSettings): auto-off, units, contrast and the
    /// frequency chosen from the unit's table; Preset is the factory reset. Save and the editors
    /// are enabled only after Read.
    /// </summary>
    public class VM585UserSettings : UserControl
    {
        /// <summary>
        /// Stays null until Setup is given a command object; every button handler returns early
        /// while it is null.
        /// </summary>
        private LANTEBEXCommandVM585 lantebex = null;
        /// <summary>
        /// True only from a Read click until the next Save or Preset.
        /// </summary>
        private bool bRead;

        public VM585UserSettings()
        {
            InitializeComponent();
        }

        public void Setup(LANTEBEXCommandVM585 lantebex)
        {
            this.lantebex = lantebex;
            this.bRead = false;
            if (this.lantebex == null)
            {
                this.Enabled = false;
                comboBoxFrequency.Items.Clear();
                this.EnableSettings(false);
            }
            else
            {
                this.Enabled = true;
                // The controls now show the unit's values, but bRead is still false, so Save and
                // the editors stay disabled until Read is clicked.
                ReadUserSettings();
                this.EnableSettings(true);
            }
        }

        /// <summary>
        /// Greys out this panel and its container while the unit is busy; Parent is dereferenced,
        /// so the panel must already be inside a container.
        /// </summary>
        private void SetEnable(bool b)
        {
            this.Enabled = b;
            this.Parent.Enabled = b;
        }

        private void EnableSettings(bool b)
        {
            // Save depends on bRead alone, while the editors need both b and bRead. For example,
            // after a Save, EnableSettings(true) with bRead false disables Save and every editor.
            buttonSave.Enabled = bRead;
            b &= bRead;
            checkBoxAutoOff.Enabled = b;
            groupBoxUnitSystem.Enabled = b;
            numericUpDownContrast.Enabled = b;
            comboBoxFrequency.Enabled = b;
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
            // Repaints now so the disabled look shows before the blocking calls to the unit.
            this.Refresh();

            // Each setting is checked against a fresh Get from the unit and written only if it
            // differs, so unchanged settings cost a read but no write.
            int iTemp = checkBoxAutoOff.Checked ? 1 : 0;
            if (iTemp != lantebex.GetAutoOff())
                lantebex.SetAutoOff(iTemp);

            // Metric is 0 and Imperial is 1, the same mapping ReadUserSettings uses.
            iTemp = radioButtonMetric.Checked ? 0 : 1;
            if (iTemp != lantebex.GetUnitSystem())
                lantebex.SetUnitSystem(iTemp);

            // The control's range is 0 to 100 (default Minimum, Maximum 100), so the ushort cast
            // keeps the value.
            if ((ushort)numericUpDownContrast.Value != lantebex.GetContrast())
                lantebex.SetContrast((ushort)numericUpDownContrast.Value);

            // SelectedItem is null when the table was empty or did not contain the configured
            // value; the frequency is then left unchanged.
            if (comboBoxFrequency.SelectedItem != null && (int)comboBoxFrequency.SelectedItem != lantebex.GetFrequencyConfig())
                lantebex.SetFrequencyConfig((int)comboBoxFrequency.SelectedItem);

            MessageBox.Show("Settings are saved successfully!", VMxxxDef.swName);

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
            lantebex.FactoryReset();
            // Reloads the controls with the values the unit now holds after the reset.
            this.ReadUserSettings();
            MessageBox.Show("Settings are preseted successfully!", VMxxxDef.swName);
            this.bRead = false;
            this.EnableSettings(true);
            SetEnable(true);
        }

        /// <summary>
        /// The frequency list is the unit's table in ascending order, with the configured one
        /// selected.
        /// </summary>
        private void ReadUserSettings()
        {
            checkBoxAutoOff.Checked = (lantebex.GetAutoOff() != 0);

            if (lantebex.GetUnitSystem() == 0)
                radioButtonMetric.Checked = true;
            else
                radioButtonImperial.Checked = true;

            // NumericUpDown.Value throws outside Minimum..Maximum, so the unit's value is clamped
            // first; for example, 150 becomes 100.
            numericUpDownContrast.Value = Math.Max(numericUpDownContrast.Minimum, Math.Min(numericUpDownContrast.Maximum, lantebex.GetContrast()));

            comboBoxFrequency.Items.Clear();
            // Table entries are cast to int, duplicates dropped and the rest sorted. For example,
            // {400, 100, 400} lists as 100, 400.
            foreach (int frequency in lantebex.GetFrequencyTable().Select(f => (int)f).Distinct().OrderBy(f => f))
                comboBoxFrequency.Items.Add(frequency);
            // Clear left nothing selected, and a value that is not in the list leaves it that way.
            comboBoxFrequency.SelectedItem = lantebex.GetFrequencyConfig();
            Refresh();
        }

        private void buttonSplash_Click(object sender, EventArgs e)
        {
            // Opens the modal splash upload dialog, which shares this panel's command object.
            if (lantebex != null)
            {
                frmSplashUpload frm = new frmSplashUpload();
                frm.Setup(lantebex);
                frm.ShowDialog();
            }
        }

        #region Component Designer generated code

        private IContainer components = null;
        private GroupBox groupBoxSettings;
        private CheckBox checkBoxAutoOff;
        private GroupBox groupBoxUnitSystem;
        private RadioButton radioButtonMetric;
        private RadioButton radioButtonImperial;
        private Label labelContrast;
        private NumericUpDown numericUpDownContrast;
        private Label labelFrequency;
        private ComboBox comboBoxFrequency;
        private Button buttonRead;
        private Button buttonSave;
        private Button buttonPreset;
        private Button buttonSplash;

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
            this.groupBoxSettings = new GroupBox();
            this.checkBoxAutoOff = new CheckBox();
            this.groupBoxUnitSystem = new GroupBox();
            this.radioButtonMetric = new RadioButton();
            this.radioButtonImperial = new RadioButton();
            this.labelContrast = new Label();
            this.numericUpDownContrast = new NumericUpDown();
            this.labelFrequency = new Label();
            this.comboBoxFrequency = new ComboBox();
            this.buttonRead = new Button();
            this.buttonSave = new Button();
            this.buttonPreset = new Button();
            this.buttonSplash = new Button();
            ((ISupportInitialize)(this.numericUpDownContrast)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxSettings
            // 
            this.groupBoxSettings.Controls.AddRange(new Control[] { this.checkBoxAutoOff, this.groupBoxUnitSystem, this.labelContrast,
                this.numericUpDownContrast, this.labelFrequency, this.comboBoxFrequency, this.buttonRead, this.buttonSave,
                this.buttonPreset, this.buttonSplash });
            this.groupBoxSettings.Location = new Point(7, 6);
            this.groupBoxSettings.Name = "groupBoxSettings";
            this.groupBoxSettings.Size = new Size(600, 176);
            this.groupBoxSettings.Text = "User Settings";
            this.checkBoxAutoOff.Location = new Point(14, 28);
            this.checkBoxAutoOff.Name = "checkBoxAutoOff";
            this.checkBoxAutoOff.Size = new Size(100, 20);
            this.checkBoxAutoOff.Text = "Auto Off";
            this.groupBoxUnitSystem.Controls.Add(this.radioButtonMetric);
            this.groupBoxUnitSystem.Controls.Add(this.radioButtonImperial);
            this.groupBoxUnitSystem.Location = new Point(14, 58);
            this.groupBoxUnitSystem.Name = "groupBoxUnitSystem";
            this.groupBoxUnitSystem.Size = new Size(160, 72);
            this.groupBoxUnitSystem.Text = "Unit System";
            this.radioButtonMetric.Location = new Point(10, 20);
            this.radioButtonMetric.Name = "radioButtonMetric";
            this.radioButtonMetric.Size = new Size(120, 20);
            this.radioButtonMetric.Text = "Metric";
            this.radioButtonImperial.Location = new Point(10, 44);
            this.radioButtonImperial.Name = "radioButtonImperial";
            this.radioButtonImperial.Size = new Size(120, 20);
            this.radioButtonImperial.Text = "Imperial";
            this.labelContrast.Location = new Point(200, 30);
            this.labelContrast.Name = "labelContrast";
            this.labelContrast.Size = new Size(80, 20);
            this.labelContrast.Text = "Contrast:";
            this.numericUpDownContrast.Location = new Point(290, 28);
            this.numericUpDownContrast.Maximum = 100;
            this.numericUpDownContrast.Name = "numericUpDownContrast";
            this.numericUpDownContrast.Size = new Size(70, 20);
            this.labelFrequency.Location = new Point(200, 70);
            this.labelFrequency.Name = "labelFrequency";
            this.labelFrequency.Size = new Size(80, 20);
            this.labelFrequency.Text = "Frequency (Hz):";
            this.comboBoxFrequency.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxFrequency.Location = new Point(290, 68);
            this.comboBoxFrequency.Name = "comboBoxFrequency";
            this.comboBoxFrequency.Size = new Size(100, 21);
            this.buttonRead.Location = new Point(14, 140);
            this.buttonRead.Name = "buttonRead";
            this.buttonRead.Size = new Size(100, 28);
            this.buttonRead.Text = "&Read";
            this.buttonRead.Click += new EventHandler(this.buttonRead_Click);
            this.buttonSave.Location = new Point(125, 140);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new Size(100, 28);
            this.buttonSave.Text = "&Save";
            this.buttonSave.Click += new EventHandler(this.buttonSave_Click);
            this.buttonPreset.Location = new Point(236, 140);
            this.buttonPreset.Name = "buttonPreset";
            this.buttonPreset.Size = new Size(100, 28);
            this.buttonPreset.Text = "&Preset";
            this.buttonPreset.Click += new EventHandler(this.buttonPreset_Click);
            this.buttonSplash.Location = new Point(485, 140);
            this.buttonSplash.Name = "buttonSplash";
            this.buttonSplash.Size = new Size(100, 28);
            this.buttonSplash.Text = "Sp&lash...";
            this.buttonSplash.Click += new EventHandler(this.buttonSplash_Click);
            // 
            // VM585UserSettings
            // 
            this.Controls.Add(this.groupBoxSettings);
            this.Name = "VM585UserSettings";
            this.Size = new Size(614, 187);
            ((ISupportInitialize)(this.numericUpDownContrast)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
