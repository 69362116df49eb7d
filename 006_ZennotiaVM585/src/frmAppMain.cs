/*
 * Main window of the VM-585 utility, tying USB detection, the serial connection and three child
 * controls together. The constructor fills VMxxxDef before Init. Load sets up the controls with no
 * connection, starts a UnitDetector for one vendor and product ID, and starts a background thread
 * that queries MyLocator. Device attach and removal both go through ConnectVM585, which opens or
 * closes the serial link depending on whether lantebex is set. It then hands the current lantebex,
 * or null, to the firmware and settings controls. A non-null lantebex means a connection is open.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;

using Zennotia.MyLocator;
using Zennotia.UnitMonitor;
using Zennotia.MMSInterop;
using Zennotia.WelbeNo;

namespace Zennotia.VM585
{
    public class frmAppMain : Form
    {
        private UnitDetector unitDetector;
        private SerialLANTEBEXConnection MtCon;
        private LANTEBEXCommandVM585 lantebex;
        /// <summary>
        /// Set when the connected unit reports a software revision below 10100. The settings
        /// control then gets null while the firmware control still gets the connection.
        /// </summary>
        private bool bEFboot;

        private MyLocFile latestFirmware;
        private MyLocatorCtrl myLocCtrl;

        private Thread threadCheckMylocator;

        public frmAppMain()
        {
            InitializeComponent();

            // These values are assigned before VMxxxDef.Init is called. maxSplashSize 0x0800 (2048
            // bytes) is the limit SplashUpload checks its converted file against.
            VMxxxDef.swName = "VM585App";
            VMxxxDef.swDescription = "VM-585 Receiver Utility";
            VMxxxDef.fwName = "VM585";
            VMxxxDef.dirName = "VM-585";
            VMxxxDef.maxFirmwareSize = 0x90000;
            VMxxxDef.maxSplashSize = 0x0800;
            VMxxxDef.runLevel = 2;

            VMxxxDef.Init();
            myLocCtrl = new MyLocatorCtrl();
        }

        private void frmAppMain_Load(object sender, EventArgs e)
        {
            this.Text = VMxxxDef.swName + " (v" + VMxxxDef.swVersion.ToString() + ") - " + VMxxxDef.swDescription;

            // Starts with an empty connection name, because no device is connected yet.
            ctrlSyncMyLocator.SetConnectionName("", false);

            // Runs before any device is detected, so the firmware control is first set up with a
            // null lantebex.
            CheckFirmware();

            // swInfo is the default LiveUpdateInfo here unless CheckFirmware found firmware and
            // replaced it.
            SetupLiveUpdate(swInfo);

            // Lets the MyLocator control re-run the firmware lookup after a sync.
            ctrlSyncMyLocator.callBack = new ParentCallback(CheckFirmware);

            // bEFboot is still false here and lantebex is null, so the settings control starts without
            // a connection.
            ctrlVM585UserSettings.Setup(bEFboot ? null : lantebex);

            // The detector watches vendor 0x1e84 and product 0x0115, the same pair as the registry
            // key ConnectVM585 reads.
            unitDetector = new UnitDetector(this, 0x1e84, 0x0115);
            unitDetector.DeviceAttached += new UnitDetector.DeviceEventHandler(DeviceAttached);
            unitDetector.DeviceRemoved += new UnitDetector.DeviceEventHandler(DeviceRemoved);
            unitDetector.UpdateStatus();

            // The MyLocator query runs off the UI thread at lower priority; its results reach the
            // controls through the Invoke-based setters.
            threadCheckMylocator = new Thread(CheckMyLocator);
            threadCheckMylocator.Priority = ThreadPriority.BelowNormal;
            threadCheckMylocator.Start();
        }

        private void frmAppMain_FormClosing(object sender, FormClosingEventArgs e)
        {
 
            // The connection is closed first, then worker threads are stopped. The temp directory,
            // which holds SplashUpload's Splash.bmp, is emptied last.
            lantebex_Close();

            ctrlFirmwareUpdate.AbortThreads();

            if (threadCheckMylocator != null)
                threadCheckMylocator.Abort();

            VMxxxDef.EmptyTempDir();
        }

        public void CheckFirmware()
        {
            // latestFirmware can be null, and swInfo is replaced only when firmware was found. The
            // firmware control is set up either way.
            latestFirmware = myLocCtrl.GetLatestFirmware();

            if (latestFirmware != null)
            {
                swInfo = myLocCtrl.SwInfo;
            }

            ctrlFirmwareUpdate.Setup(latestFirmware, lantebex);
        }

        public delegate void SetupLiveUpdateCallback(LiveUpdateInfo info);
        private void SetupLiveUpdate(LiveUpdateInfo info)
        {
            // Needed because CheckMyLocator calls this from the background thread.
            if (this.InvokeRequired)
            {
                SetupLiveUpdateCallback d = new SetupLiveUpdateCallback(SetupLiveUpdate);
                this.Invoke(d, new object[] { info });
            }
            else
            {
                ctrlSyncMyLocator.SetupLiveUpdate(info);
            }
        }

        public delegate void SetServerStatusCallback(string str);
        private void SetServerStatus(string str)
        {
            if (this.InvokeRequired)
            {
                SetServerStatusCallback d = new SetServerStatusCallback(SetServerStatus);
                this.Invoke(d, new object[] { str });
            }
            else
                ctrlSyncMyLocator.SetServerStatus(str);
        }

        public void CheckMyLocator()
        {
            // An empty message counts as success. The message is shown as the server status either
            // way, and only on success is swInfo refreshed and pushed to the control.
            string errorMsg = myLocCtrl.CheckMyLocator();
            SetServerStatus(errorMsg);

            if (errorMsg.Length == 0)
            {
                swInfo = myLocCtrl.SwInfo;
                SetupLiveUpdate(swInfo);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // The base handler runs first, then every message is also handed to the detector.
            base.WndProc(ref m);

            if (unitDetector != null)
                unitDetector.WndProc(ref m);
        }

        /// <summary>
        /// Port name from the last device event; an empty string makes ConnectVM585 read the port
        /// from the registry.
        /// </summary>
        private string com585 = "";
        private LiveUpdateInfo swInfo = new LiveUpdateInfo();

        private void DeviceAttached(object sender, UnitDetector.DeviceEventArgs e)
        {
            // An attach while a connection is open is ignored.
            if (lantebex == null)
            {
                com585 = e.Com;
                ConnectVM585();
            }
        }

        private void DeviceRemoved(object sender, UnitDetector.DeviceEventArgs e)
        {
            // With lantebex set, ConnectVM585 takes its close branch, so any removal drops the open
            // connection.
            if (lantebex != null)
            {
                com585 = e.Com;
                ConnectVM585();
            }
        }

        private void ConnectVM585()
        {
            // Cleared on every call, so a close or a failed open leaves the settings control with
            // the real lantebex value, which is null.
            bEFboot = false;

            if (lantebex != null)
            {
                lantebex_Close();

                ctrlSyncMyLocator.SetConnectionName("", false);
            }
            else
            {
                Thread.Sleep(1000);
                // If the key is missing, no connection is made and both controls are set up with
                // null below.
                RegistryKey vidPid = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB\Vid_1e84&Pid_0115");
                if (vidPid != null)
                {
                    string[] vidPidName = vidPid.GetSubKeyNames();
                    // The first instance under the VID/PID key gives the port name only when the
                    // detector reported none: it may be a stale one from another USB port.
                    if (com585 == "")
                        using (RegistryKey parameters = vidPid.OpenSubKey(vidPidName[0] + @"\Device Parameters"))
                            com585 = parameters.GetValue("PortName").ToString();
                    vidPid.Close();
                    // A new connection object is made on each connect. lantebex is set only when
                    // Open reports NoError.
                    MtCon = new SerialLANTEBEXConnection();
                    MtCon.SerialDevice = com585;
                    if (MtCon.Open() == Zennotia.Common.ConnectionError.NoError)
                        lantebex = MtCon.CreateCommandVM585();

                    if (lantebex != null)
                    {
                        ctrlSyncMyLocator.SetConnectionName("VM-585RX at " + com585, false);

                        // Example: revision 10099 sets bEFboot, so the settings control receives
                        // null. Revision 10100 leaves it false.
                        if (lantebex.GetSoftwareRev() < 10100)
                            bEFboot = true;
                    }
                }
            }

            // Both controls are set up again after either branch, so they see the null lantebex after a
            // close.
            ctrlFirmwareUpdate.Setup(latestFirmware, lantebex);

            ctrlVM585UserSettings.Setup(bEFboot ? null : lantebex);
        }

        private void lantebex_Close()
        {
            if (lantebex != null)
            {
                // lantebex is cleared first, so DeviceAttached treats the unit as disconnected.
                // MtCon is closed only when a command object existed.
                lantebex = null;
                MtCon.Close();
            }
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private Zennotia.WelbeNo.SyncMyLocator ctrlSyncMyLocator;
        private FirmwareUpdate ctrlFirmwareUpdate;
        private VM585UserSettings ctrlVM585UserSettings;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAppMain));

            this.ctrlSyncMyLocator = new Zennotia.WelbeNo.SyncMyLocator();
            this.ctrlFirmwareUpdate = new Zennotia.VM585.FirmwareUpdate();
            this.ctrlVM585UserSettings = new Zennotia.VM585.VM585UserSettings();

            this.SuspendLayout();
            // 
            // ctrlSyncMyLocator
            // 
            this.ctrlSyncMyLocator.Location = new System.Drawing.Point(3, 3);
            this.ctrlSyncMyLocator.Name = "ctrlSyncMyLocator";
            this.ctrlSyncMyLocator.Size = new System.Drawing.Size(614, 68);           
            
            this.ctrlSyncMyLocator.TabIndex = 2;
            // 
            // ctrlFirmwareUpdate
            // 

            this.ctrlFirmwareUpdate.Location = new System.Drawing.Point(3, 76);
            this.ctrlFirmwareUpdate.Name = "ctrlFirmwareUpdate";
            this.ctrlFirmwareUpdate.Size = new System.Drawing.Size(613, 139);
            this.ctrlFirmwareUpdate.TabIndex = 3;

            this.ctrlVM585UserSettings.Location = new System.Drawing.Point(2, 220);
            this.ctrlVM585UserSettings.Name = "ctrlVM585UserSettings";
            this.ctrlVM585UserSettings.Size = new System.Drawing.Size(614, 187);
            this.ctrlVM585UserSettings.TabIndex = 4;

            // 
            // frmAppMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(620, 411);
            this.Controls.Add(this.ctrlVM585UserSettings);
            this.Controls.Add(this.ctrlSyncMyLocator);
            this.Controls.Add(this.ctrlFirmwareUpdate);

            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));

            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAppMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "VM585App";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAppMain_FormClosing);
            this.Load += new System.EventHandler(this.frmAppMain_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
