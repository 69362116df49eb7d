/*
 * Shows a locator's user settings in a form and writes edits back through the command object
 * passed to Setup. Setup and Preset load values from the device, but editing stays locked until
 * the Read button sets bRead. EnableSettings combines bRead with VMxxxDef.runLevel to decide which
 * controls are enabled or hidden. Save and Preset clear bRead again, so each round of edits needs
 * a fresh Read first.
 */
using System;
using System.Windows.Forms;
using Zennotia.WelbeNo;
using Zennotia.MMSInterop;

namespace Zennotia.VM8x0
{
    public partial class VM8x0UserSettings : UserControl
    {
        public VM8x0UserSettings()
        {
            InitializeComponent();
            checkBoxAutoOff.Checked = false; trackBarAutoOff.Value = 15;
            trackBarVolume.Value = 75;
        }

        /// <summary>
        /// With a null command object the control is disabled and the backlight fields are blanked.
        /// Otherwise values are loaded, but because bRead was just cleared, EnableSettings(true)
        /// still leaves every group and Save disabled.
        /// </summary>
        public void Setup(LANTEBEXCommandi810 lantebex)      //Setup thought-in lantebex
        {
            this.lantebex = lantebex;
            this.bRead = false;
            if (this.lantebex == null)
            {
                this.Enabled = false;
                labelBacklightMeasue.Text = "";
                textBoxBacklightThreshold.Text = "";
                this.EnableSettings(false);
            }
            else
            {
                this.Enabled = true;
                // This must run before EnableSettings, because setting checkBoxAutoOff.Checked
                // here fires CheckedChanged. That handler can enable the trackbar, and
                // EnableSettings then resets it.
                ReadUserSettings();
                this.EnableSettings(true);
            }

        }

        /// <summary>
        /// Locks both this control and its parent while the device is being accessed, so nothing
        /// can be clicked mid-transfer.
        /// </summary>
        private void SetEnable(bool b) // enable current window and parent
        {
            this.Enabled = b;
            this.Parent.Enabled = b;
        }

        /// <summary>
        /// Save is enabled only when bRead is true, and b is ANDed with bRead. So passing true
        /// unlocks nothing until a Read has happened.
        /// </summary>
        private void EnableSettings(bool b)
        {
            buttonSave.Enabled = bRead;
            b &= bRead;
            groupBoxUnitSystem.Enabled = b;
            groupBoxBacklightLevel.Enabled = b;
            // The auto-off slider also needs the checkbox ticked, matching
            // checkBoxAutoOff_CheckedChanged.
            trackBarAutoOff.Enabled = (b && checkBoxAutoOff.Checked);
            trackBarVolume.Enabled = b;
            // At level 1 the auto-off checkbox is locked and soil compensation is hidden. Any
            // other nonzero level also hides the compass group. These Hide calls are never undone
            // here.
            switch (VMxxxDef.runLevel)
            {
                case 0:
                    checkBoxAutoOff.Enabled = b;
                    groupBoxCompassStyle.Enabled = b;
                    groupBoxFieldStrength.Enabled = b;
                    checkBoxSoilComp.Enabled = b;
                    break;
                case 1:
                    checkBoxAutoOff.Enabled = false;
                    groupBoxCompassStyle.Enabled = b;
                    checkBoxSoilComp.Hide();
                    break;
                default:
                    checkBoxAutoOff.Enabled = false;
                    groupBoxCompassStyle.Hide();
                    checkBoxSoilComp.Hide();
                    break;
            }
        }

        private void buttonRead_Click(object sender, EventArgs e)
        {
            if (lantebex == null)
                return;

            // On return bRead is true, so EnableSettings unlocks the groups and Save.
            SetEnable(false);
            this.ReadUserSettings();
            this.bRead = true;
            this.EnableSettings(true);
            SetEnable(true);
            return;
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (lantebex == null)
                return;

            if (DialogResult.No == MessageBox.Show("Are you sure you want to save user settings?", VMxxxDef.swName, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                return;
            }
            SetEnable(false);
            this.Refresh();

            //update AutoOff
            int iTemp = 0;
            if (checkBoxAutoOff.Checked)
                iTemp = trackBarAutoOff.Value;
            if (iTemp != lantebex.GetAutoOff())
                lantebex.SetAutoOff(iTemp);

            //Update Sound Volume
            float fTemp = trackBarVolume.Value / 100.0f;
            if (Math.Abs(fTemp - lantebex.GetSoundVolume()) > 0.01f)
                lantebex.SetSoundVolume(fTemp);

            //Update UnitSystem
            iTemp = 1;
            if (radioButtonMetric.Checked)
            {
                iTemp = 0;
            }
            if (iTemp != lantebex.GetUnitSystem())
                lantebex.SetUnitSystem(iTemp);

            //Update CompassStyle (0=diamond 1=arrow 2=off)
            iTemp = 1;
            if (radioButtonDiamond.Checked)
            {
                iTemp = 0;
            }
            else if (radioButtonOff.Checked)
            {
                iTemp = 2;
            }

            if (iTemp != lantebex.GetCompassStyle())
                lantebex.SetCompassStyle(iTemp);

            //Update FSMapping (0=dB 1=classic)
            iTemp = 0;
            if (radioButtonClassic.Checked)
            {
                iTemp = 1;
            }

            if (iTemp != lantebex.GetFSMapping())
                lantebex.SetFSMapping(iTemp);

            //Update Backlight enable
            int iThreshold;

            // Text that does not parse as an integer is skipped silently, leaving the device
            // threshold unchanged.
            if (Int32.TryParse(textBoxBacklightThreshold.Text, out iThreshold) && iThreshold != lantebex.GetBackLightmV())
            {
                lantebex.SetBackLightmV(iThreshold);
            }

            // Update Soil Compensation
            int iSoil = 0;
            if (checkBoxSoilComp.Checked)
            {
                iSoil = 1;
            }
            if (iSoil != lantebex.GetSoilComp())
                lantebex.SetSoilComp(iSoil);


            MessageBox.Show("Settings are saved successfully!", VMxxxDef.swName);

            // Clearing bRead locks editing again until the next Read.
            this.bRead = false;
            this.EnableSettings(true);
            SetEnable(true);
            return;
        }

        private void buttonPreset_Click(object sender, EventArgs e)
        {
            if (lantebex == null)
                return;

            if (DialogResult.No == MessageBox.Show("Are you sure you want to set the locator to the factory default settings?", VMxxxDef.swName, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                return;
            }

            SetEnable(false);
            // After the device resets to defaults, the form is reloaded so it shows the new
            // values.
            lantebex.PresetState();
            this.ReadUserSettings();
            MessageBox.Show("Settings are preseted successfully!", VMxxxDef.swName);
            this.bRead = false;
            this.EnableSettings(true);
            SetEnable(true);
            return;
        }


        #region Private implementation
        /// <summary>
        /// Stays null until Setup is given a command object. Every handler returns early while it
        /// is null.
        /// </summary>
        LANTEBEXCommandi810 lantebex = null;
        /// <summary>
        /// True only between a Read click and the next Setup, Save or Preset. It gates Save and all
        /// editing.
        /// </summary>
        bool bRead;

        private void ReadUserSettings()
        {
            int iTemp;

            // Auto off
            iTemp = (int)lantebex.GetAutoOff();
            // When the device reports 0, the box is unchecked and the slider keeps its previous
            // value.
            checkBoxAutoOff.Checked = !(iTemp == 0);
            if (checkBoxAutoOff.Checked)
            {
                // Values are clamped into the slider range, e.g. 90 → 60 and 2 → 5, so assigning
                // Value cannot throw.
                if (iTemp > trackBarAutoOff.Maximum)
                    iTemp = trackBarAutoOff.Maximum;
                if (iTemp < trackBarAutoOff.Minimum)
                    iTemp = trackBarAutoOff.Minimum;
                trackBarAutoOff.Value = iTemp;
            }
            // Setting Value in code does not raise Scroll, so the handler is called directly to
            // refresh the label.
            trackBarAutoOff_Scroll(this, new EventArgs());

            //Sound Volume
            iTemp = (int)(lantebex.GetSoundVolume() * 100.0f);
            if (iTemp > trackBarVolume.Maximum)
                iTemp = trackBarVolume.Maximum;
            if (iTemp < trackBarVolume.Minimum)
                iTemp = trackBarVolume.Minimum;
            trackBarVolume.Value = iTemp;
            trackBarVolume_Scroll(this, new EventArgs());

            //Unit System
            if (lantebex.GetUnitSystem() == 0)
                radioButtonMetric.Checked = true;
            else
                radioButtonImperial.Checked = true;

            //Compass Style
            int iCPStyle = lantebex.GetCompassStyle(); // 0=diamond 1=arrow 2=off
            // A value other than 0–2 leaves the previous radio selection in place.
            switch (iCPStyle)
            {
                case 0:
                    radioButtonDiamond.Checked = true;
                    break;
                case 1:
                    radioButtonArrow.Checked = true;
                    break;
                case 2:
                    radioButtonOff.Checked = true;
                    break;
                default:
                    break;
            }
            //Field Strength
            if (lantebex.GetFSMapping() == 0)
                radioButtondBScale.Checked = true;
            else
                radioButtonClassic.Checked = true;

            //Backlight
            this.labelBacklightMeasue.Text = lantebex.GetBackLightLevel().ToString();
            textBoxBacklightThreshold.Text = lantebex.GetBackLightmV().ToString();

            //Soil Compensation
            iTemp = lantebex.GetSoilComp();
            checkBoxSoilComp.Checked = !(iTemp == 0);

            Refresh();
        }



        #endregion

        /// <summary>
        /// This handler does not check bRead, so it can enable the slider while editing is locked.
        /// EnableSettings later overrides it.
        /// </summary>
        private void checkBoxAutoOff_CheckedChanged(object sender, EventArgs e)
        {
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

        /// <summary>
        /// Opens the splash upload dialog modally with the same command object. Nothing happens if
        /// Setup has not supplied one.
        /// </summary>
        private void buttonSplash_Click(object sender, EventArgs e)
        {
            if (lantebex != null)
            {
                frmSplashUpload frm = new frmSplashUpload();
                frm.Setup(lantebex);
                frm.ShowDialog();
            }
        }
    }
}
