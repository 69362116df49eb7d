/*
 * Shows the locator connection and the MyLocator server status, and opens Live Update.
 * InitServerStatus clears the connected flag and SetServerStatus with an empty string sets it.
 * SetupLiveUpdate compares revisions only while that flag is set, so the server status must be
 * reported first. The update dialog calls back into UpdateServerStatus, which resets the status
 * and notifies the parent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zennotia.WelbeNo
{
	public partial class SyncMyLocator : UserControl
	{
		public ParentCallback callBack;
		/// <summary>
		/// Set only by SetServerStatus with an empty string; read by SetupLiveUpdate.
		/// </summary>
		bool connected = false;
        LiveUpdateInfo swInfo = new LiveUpdateInfo();

		public SyncMyLocator()
		{
			InitializeComponent();
		}

		public void SetConnectionName(string str, bool bMiniBoard = false)
		{
			if (str.Length == 0)
			{
				if (bMiniBoard)
				{
					this.labelHW.Text = "Please connect MiniBoard first!";
				}
				else
				{
					this.labelHW.Text = "Please connect a locator.";
				}
				this.labelHW.ForeColor = Color.Red;
			}
			else
			{
				this.labelHW.Text = str;
				this.labelHW.ForeColor = Color.Green;
			}

		}

		public void InitServerStatus()
		{
			connected = false;
			this.labelServerStatus.Text = "Checking MyLocator...";
			this.labelServerStatus.ForeColor = Color.Black;
			this.buttonLiveUpdate.Enabled = false;
		}

		/// <summary>
		/// An empty string means success; any other text is shown in red and clears connected.
		/// </summary>
		public void SetServerStatus(string str)
		{
			if (str.Length == 0)
			{
				connected = true;
				this.labelServerStatus.Text = "Connected to MyLocator";
				this.labelServerStatus.ForeColor = Color.Green;
			}
			else
			{
				connected = false;
				this.labelServerStatus.Text = str;
				this.labelServerStatus.ForeColor = Color.Red;
			}
		}

        public void SetupLiveUpdate(LiveUpdateInfo info)
        {
            swInfo = info;

            // check update
            String strNewSw = "";
            bool bUpdate = false;
            if (connected)
            {
                if (swInfo.swServerRev > VMxxxDef.swVersion)
                {
                    strNewSw += "A newer software (v" + swInfo.swServerRev.ToString() + ") is available.";
                    bUpdate = true;
                }
                // When both checks pass, the two sentences are joined by a newline, so a newer
                // software and a newer firmware give a two-line message.
                if (swInfo.fwServerRev > swInfo.fwLocalRev)
                {
					if (bUpdate)
					{
						strNewSw += "\n";
					}
                    strNewSw += "A newer firmware (v" + VMxxxDef.GetVersionString(swInfo.fwServerRev) + ") is available.";
                    bUpdate = true;
                }
            }
            if (bUpdate)
            {
                // The message is non-empty, so this also clears connected and shows the text in
                // red.
                SetServerStatus(strNewSw);
                this.buttonLiveUpdate.Enabled = true;
            }
        }

		private void buttonAbout_Click(object sender, EventArgs e)
		{
			frmAbout about = new frmAbout();
			about.appName = VMxxxDef.swName;
			about.appDescription = VMxxxDef.swDescription;
			about.appVersion = VMxxxDef.swVersion.ToString();
			about.ShowDialog();
        }

        private void UpdateServerStatus()
        {
			this.buttonLiveUpdate.Enabled = false;
			SetServerStatus("");
			if (callBack != null)
			{
				callBack();
			}
        }
		private void buttonLiveUpdate_Click(object sender, EventArgs e)
		{
			frmLiveUpdate upd = new frmLiveUpdate();
			upd.swInfo = this.swInfo;
			upd.callBack = UpdateServerStatus;
			upd.ShowDialog();
			// Takes the firmware revision held by the dialog after it closes, so later revision
			// comparisons use it.
			swInfo.fwLocalRev = upd.swInfo.fwLocalRev;
		}

	}
}
