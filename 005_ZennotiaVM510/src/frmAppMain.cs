/*
 * Main window of the receiver utility: it fills the shared VMxxxDef settings, hosts the sync,
 * firmware update and user settings controls, and keeps one serial connection to an attached unit.
 * On load it asks MyLocatorCtrl for the latest firmware, starts a background CheckMyLocator thread
 * and starts a USB detector. The detector's attach and remove events drive ConnectVM510, which
 * toggles the connection: it closes an open one, or opens a new one and checks the device name.
 * After each change the firmware and settings controls are set up again with the current
 * connection, which is null when no unit is connected. Closing the form closes the connection and
 * stops the worker threads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;
using Zennotia.Common;
using Zennotia.MyLocator;
using Zennotia.MMSInterop;
using Zennotia.UnitMonitor;
using Zennotia.WelbeNo;
using Zennotia.VM510;


namespace Zennotia.VM510
{
    public class frmAppMain : Form
    {
        /// <summary>
        /// Null until Load runs; WndProc checks for that because window messages arrive before
        /// Load.
        /// </summary>
        UnitDetector unitDetector;

        public delegate void SetupLiveUpdateCallback(LiveUpdateInfo info);
        public delegate void SetServerStatusCallback(String str);

        /// <summary>
        /// Serial link that the command object is created from; it is closed only through
        /// lantebex_Close.
        /// </summary>
        SerialLANTEBEXConnection MtCon;
        /// <summary>
        /// Serves as the connection flag: non-null means a unit is open and accepted, null means
        /// none.
        /// </summary>
        LANTEBEXCommandVM510 lantebex;
        MyLocFile latestFirmware;
        /// <summary>
        /// Port name taken from the latest detector event, or read from the registry when the event
        /// gave an empty name.
        /// </summary>
        string com510 = "";

        private MyLocatorCtrl myLocCtrl;

        /// <summary>
        /// Replaced by myLocCtrl.SwInfo when firmware is found or the background check succeeds, so
        /// it can be written from the worker thread.
        /// </summary>
        LiveUpdateInfo swInfo = new LiveUpdateInfo();

        private Thread threadCheckMylocator;

        private IContainer components = null;

        private FirmwareUpdate ctrlFirmwareUpdate;
        private VM510UserSettings ctrlVM510UserSettings;
        private SyncMyLocator ctrlSyncMyLocator;

        public frmAppMain()
        {
            InitializeComponent();
            VMxxxDef.swName = "VM510App";
            VMxxxDef.swDescription = "VM-510 Receiver Utility";
            VMxxxDef.fwName = "VM510RX";
            VMxxxDef.dirName = "VM-510";
            VMxxxDef.maxFirmwareSize = 327672;
            VMxxxDef.maxSplashSize = 4 * 1024;
            VMxxxDef.runLevel = 2;
            VMxxxDef.Init();

            myLocCtrl = new MyLocatorCtrl();
        }

        private void frmAppMain_Load(object sender, EventArgs e)
        {
            this.Text = VMxxxDef.swName + " (v" + VMxxxDef.swVersion + ") - " + VMxxxDef.swDescription;

            ctrlSyncMyLocator.SetConnectionName("", false);

            CheckFirmware();
            SetupLiveUpdate(swInfo);
            
            // The sync control can trigger CheckFirmware again later, which hands the firmware
            // control the newest file with the current connection.
            ctrlSyncMyLocator.callBack = new ParentCallback(CheckFirmware);
            
            // lantebex is still null here, so the settings control starts with no unit connected.
            ctrlVM510UserSettings.Setup(lantebex, true);

            // Handlers are attached before UpdateStatus, so any event it raises reaches
            // DeviceAttached or DeviceRemoved.
            unitDetector = new UnitDetector(this, 7812, 278);
            unitDetector.DeviceAttached += new UnitDetector.DeviceEventHandler(DeviceAttached);
            unitDetector.DeviceRemoved += new UnitDetector.DeviceEventHandler(DeviceRemoved);
            unitDetector.UpdateStatus();


            threadCheckMylocator = new Thread(CheckMyLocator);
            threadCheckMylocator.Priority = ThreadPriority.BelowNormal;
            threadCheckMylocator.Start();
        }

        private void frmAppMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            lantebex_Close();
            // Worker threads are stopped here so none keep running, or touch disposed controls,
            // after the form closes.
            ctrlFirmwareUpdate.AbortThreads();

            if (threadCheckMylocator != null) {
                threadCheckMylocator.Abort();
            }
        }

        private void CheckFirmware()
        {
            // A null result leaves swInfo as it was, and the firmware control is still set up with
            // null.
            latestFirmware = myLocCtrl.GetLatestFirmware();

            if (latestFirmware != null)
            {
                swInfo = myLocCtrl.SwInfo;
            }
            ctrlFirmwareUpdate.Setup(latestFirmware, lantebex);
        }

        private void SetupLiveUpdate(LiveUpdateInfo info)
        {
            // Called both from Load on the UI thread and from the CheckMyLocator thread; Invoke
            // marshals the second case and blocks until it runs.
            if (this.InvokeRequired)
            {
                SetupLiveUpdateCallback d = new SetupLiveUpdateCallback(SetupLiveUpdate);
                this.Invoke(d, new object[] { info });
            }
            else {
                ctrlSyncMyLocator.SetupLiveUpdate(info);
            }
        }

        private void SetServerStatus(String str)
        {
            if (this.InvokeRequired)
            {
                SetServerStatusCallback d = new SetServerStatusCallback(SetServerStatus);
                this.Invoke(d, new object[] { str });
            }
            else {
                ctrlSyncMyLocator.SetServerStatus(str);
            }
        }

        #region Thread for myLocator checker
        public void CheckMyLocator()
        {
            string result;

            result = myLocCtrl.CheckMyLocator();
            SetServerStatus(result);
           
            // An empty result means the check succeeded; any other text is only shown as the
            // server status.
            if (result.Length == 0)
            {
                swInfo = myLocCtrl.SwInfo;
                SetupLiveUpdate(swInfo);
            }

            
        }
        #endregion

        #region USB detect

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            if (unitDetector != null) {
                unitDetector.WndProc(ref m);
            }
        }

        private void DeviceAttached(object sender, UnitDetector.DeviceEventArgs e)
        {
            // Attach events are ignored while a unit is connected, so a second unit does not
            // replace the first.
            if (lantebex == null) {
                com510 = e.Com;
                ConnectVM510();
            }
        }

        private void DeviceRemoved(object sender, UnitDetector.DeviceEventArgs e)
        {
            // ConnectVM510 closes the connection when lantebex is set, so a remove event disconnects.
            if (lantebex != null)
            {
                com510 = e.Com;
                ConnectVM510();
            }
        }

        #endregion

        #region VM-510 connection

        private void ConnectVM510()
        {
            string stDeviceName = "";
            int hwRev;
            string stUnitType;

            if (lantebex != null)
            {
                lantebex_Close();
                ctrlSyncMyLocator.SetConnectionName("", false);
            }
            else
            {
                // Blocks the UI thread for one second on every connect attempt.
                Thread.Sleep(1000);
                // Null when no device with this Vid/Pid is listed; then no connection is made, and
                // both controls are set up with null below.
                RegistryKey vidPid = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\USB\\Vid_1e84&Pid_0116");
                if (vidPid != null)
                {
                    string[] vidPidName = vidPid.GetSubKeyNames();
                    // The first enumerated instance under this Vid/Pid gives the port only when the
                    // detector reported none: it may be a stale one from another USB port.
                    if (com510 == "")
                        using (RegistryKey parameters = vidPid.OpenSubKey(vidPidName[0] + "\\Device Parameters"))
                            com510 = parameters.GetValue("PortName").ToString();
                    vidPid.Close();

                    MtCon = new SerialLANTEBEXConnection();
                    MtCon.SerialDevice = com510;
                    // Any error other than NoError leaves lantebex null, so the name check and the
                    // connection label are skipped.
                    if (MtCon.Open() == ConnectionError.NoError)
                    {
                        lantebex = MtCon.CreateCommandVM510();
                    }

                    if (lantebex != null)
                    {
                        stDeviceName = lantebex.GetDeviceName();
                        // Example: a name containing "510RX" with hardware revision 1 is labelled
                        // "VM-510FFL+"; a revision other than 0, 1 or 2 keeps "VM-510RX".
                        if (stDeviceName.Contains("510RX"))
                        {
                            hwRev = lantebex.GetHardwareRev();
                            stUnitType = "VM-510RX";
                            switch (hwRev)
                            {
                                case 0: stUnitType = "VM-510FFL"; break;
                                case 1: stUnitType = "VM-510FFL+"; break;
                                case 2: stUnitType = "AF-600"; break;
                            }
                            ctrlSyncMyLocator.SetConnectionName(stUnitType + " at " + com510, false);
                        }
                        else
                        {
                            MessageBox.Show("It is not a VM-510 system!", VMxxxDef.swName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            // Rejecting the device clears lantebex, so the controls below are set
                            // up as disconnected.
                            lantebex_Close();
                        }

                       
                    }

                }
            }
            

            // Both controls are set up again on connect and on disconnect, so they receive a null
            // lantebex after a disconnect.
            ctrlFirmwareUpdate.Setup(latestFirmware, lantebex);
            ctrlVM510UserSettings.Setup(lantebex, false);
        }

     

        private void lantebex_Close()
        {
            if (lantebex != null)
            {
                // Closing is keyed on lantebex, so MtCon is closed only when a command object was
                // created from it.
                lantebex = null;
                MtCon.Close();
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Stacks the sync, firmware and settings controls vertically in a fixed-size window that
        /// can't be maximised or minimised.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAppMain));
            this.ctrlSyncMyLocator = new Zennotia.WelbeNo.SyncMyLocator();
            this.ctrlVM510UserSettings = new Zennotia.VM510.VM510UserSettings();
            this.ctrlFirmwareUpdate = new Zennotia.VM510.FirmwareUpdate();
            this.SuspendLayout();
            // 
            // ctrlSyncMyLocator
            // 
            this.ctrlSyncMyLocator.Location = new System.Drawing.Point(4, 12);
            this.ctrlSyncMyLocator.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.ctrlSyncMyLocator.Name = "ctrlSyncMyLocator";
            this.ctrlSyncMyLocator.Size = new System.Drawing.Size(614, 68);
            this.ctrlSyncMyLocator.TabIndex = 13;
            // 
            // ctrlVM510UserSettings
            // 
            this.ctrlVM510UserSettings.Location = new System.Drawing.Point(4, 217);
            this.ctrlVM510UserSettings.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.ctrlVM510UserSettings.Name = "ctrlVM510UserSettings";
            this.ctrlVM510UserSettings.Size = new System.Drawing.Size(614, 320);
            this.ctrlVM510UserSettings.TabIndex = 12;
            // 
            // ctrlFirmwareUpdate
            // 
            this.ctrlFirmwareUpdate.Location = new System.Drawing.Point(4, 76);
            this.ctrlFirmwareUpdate.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.ctrlFirmwareUpdate.Name = "ctrlFirmwareUpdate";
            this.ctrlFirmwareUpdate.Size = new System.Drawing.Size(613, 139);
            this.ctrlFirmwareUpdate.TabIndex = 10;
            // 
            // frmAppMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(621, 540);
            this.Controls.Add(this.ctrlSyncMyLocator);
            this.Controls.Add(this.ctrlVM510UserSettings);
            this.Controls.Add(this.ctrlFirmwareUpdate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAppMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "VM510App - VM-510 Receiver App";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAppMain_FormClosing);
            this.Load += new System.EventHandler(this.frmAppMain_Load);
            this.ResumeLayout(false);
        }
    }
}
