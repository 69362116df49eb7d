/*
 * Main window: sets the shared VMxxxDef values for this receiver, then keeps the firmware panel in
 * step with the MyLocator service and the USB-connected unit. On load it fetches the latest
 * firmware, starts a UnitDetector for the unit's USB IDs and starts a background thread that
 * checks the MyLocator server. Attach and remove events both go through ConnectVM880, which closes
 * an open connection or opens a new serial one, then passes the current firmware and command
 * object to the firmware panel's Setup. Calls from the background thread reach controls through
 * Invoke wrappers.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Threading;

using Zennotia.WelbeNo;
using Zennotia.MyLocator;
using Zennotia.UnitMonitor;
using Zennotia.Common;
using Zennotia.MMSInterop;


namespace Zennotia.VM880
{
	public partial class frmAppMain : Form
	{
        /// <summary>
        /// COM port name of the unit; filled from the detector's event, or from the registry when
        /// that is empty.
        /// </summary>
        public string com880 = "";
        private UnitDetector unitDetector;
        public SerialLANTEBEXConnection MtCon;
        public LANTEBEXCommand880C lantebex;
        /// <summary>
        /// True when the connected unit reports a revision below 10100; it keeps the Splash button
        /// disabled.
        /// </summary>
        private bool bEFboot;

        private MyLocFile latestFirmware;
        /// <summary>
        /// Starts as an empty info object so SetupLiveUpdate has a value even before any firmware
        /// or server answer arrives.
        /// </summary>
        private LiveUpdateInfo swInfo = new LiveUpdateInfo();
        private MyLocatorCtrl myLocCtrl;
        private Thread threadCheckMylocator;

		public frmAppMain()
		{
            InitializeComponent();

            VMxxxDef.swName = "VM880App";
            VMxxxDef.swDescription = "VM-880 Receiver Utility";
            VMxxxDef.fwName = "VM880";
            VMxxxDef.dirName = "VM-880";
            // The firmware panel rejects images larger than this 300 KiB limit.
            VMxxxDef.maxFirmwareSize = 300*1024;
            VMxxxDef.maxSplashSize = 2*1024;

            VMxxxDef.runLevel = 2;
            VMxxxDef.Init();

            myLocCtrl = new MyLocatorCtrl();
        }

        private void frmAppMain_Load(object sender, EventArgs e)
        {
            this.Text = VMxxxDef.swName + " (v" + VMxxxDef.swVersion.ToString() + ") - " + VMxxxDef.swDescription; // must call after InitializeComponent

            ctrlSyncMyLocator.SetConnectionName("",false);
            // The sync control can trigger a new firmware check through this callback.
            ctrlSyncMyLocator.callBack = this.CheckFirmware;
            buttonSplash.Enabled = false;
 
            // The firmware check runs before the detector exists, so the first Setup sees no
            // connection.
            CheckFirmware();

            // These vendor and product IDs match the registry key read in ConnectVM880.
            unitDetector = new UnitDetector(this, 0x1E84, 0x0111);
            unitDetector.DeviceAttached += new UnitDetector.DeviceEventHandler(this.DeviceAttached);
            unitDetector.DeviceRemoved += new UnitDetector.DeviceEventHandler(this.DeviceRemoved);
            unitDetector.UpdateStatus();

            // The server check runs off the UI thread at below-normal priority; its results come
            // back through SetServerStatus and SetupLiveUpdate.
            threadCheckMylocator = new Thread(this.CheckMyLocator);
            threadCheckMylocator.Priority = ThreadPriority.BelowNormal;
            threadCheckMylocator.Start();
        }

        /// <summary>
        /// Closes the serial connection, aborts both worker threads and empties TempDir, where
        /// decoded firmware images are written.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            lantebex_Close();
            ctrlFirmwareUpdate.AbortThreads();

            if (threadCheckMylocator != null)
            {
                threadCheckMylocator.Abort();
            }

            VMxxxDef.EmptyTempDir();
        }

        public delegate void SetupLiveUpdateCallback(LiveUpdateInfo info);
        public void CheckFirmware()
        {
            // When no firmware is returned, swInfo keeps its previous value, but Setup still
            // receives null and shows N/A.
            latestFirmware = myLocCtrl.GetLatestFirmware();
            if (latestFirmware != null)
                swInfo = myLocCtrl.SwInfo;

            ctrlFirmwareUpdate.Setup(latestFirmware, lantebex);
            SetupLiveUpdate(swInfo);
        }

        private void SetupLiveUpdate(LiveUpdateInfo info)
        {
            // Also reached from the background thread through CheckMyLocator, hence the Invoke.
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
            {
                ctrlSyncMyLocator.SetServerStatus(str);
            }
        }

        public void CheckMyLocator()
        {
            string strMessage = myLocCtrl.CheckMyLocator();
            SetServerStatus(strMessage);

            // An empty message is taken as success, and only then is swInfo refreshed.
            if (strMessage.Length == 0)
            {
                swInfo = myLocCtrl.SwInfo;
                SetupLiveUpdate(swInfo);
            }
            return;
        }

        protected override void WndProc(ref Message m)
        {
            // Every window message goes to the detector after default handling; the null check
            // covers messages that arrive before Load creates it.
            base.WndProc(ref m);
            if (unitDetector != null)
                unitDetector.WndProc(ref m);
        }

        private void DeviceAttached(object sender, UnitDetector.DeviceEventArgs e)
        {
            // Attach connects only when nothing is connected, and removal acts only when
            // connected, so ConnectVM880 opens in the first case and closes in the second.
            if (lantebex == null)
            {
                com880 = e.Com;
                ConnectVM880();
            }
        }

        private void DeviceRemoved(object sender, UnitDetector.DeviceEventArgs e)
        {
            if (lantebex != null)
            {
                com880 = e.Com;
                ConnectVM880();
            }
        }
        
        private void ConnectVM880()
        {
            // Toggles: an open connection is closed, otherwise a new one is tried.
            bEFboot = false;

            if (lantebex != null)
            {
                lantebex_Close();
                ctrlSyncMyLocator.SetConnectionName("", false);
            }
            else
            {
                // Blocks the UI thread for one second before the registry lookup.
                Thread.Sleep(1000);
                Microsoft.Win32.RegistryKey vidPid = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\USB\\Vid_1e84&Pid_0111");

                if (vidPid != null)
                {
                    string[] vidPidName = vidPid.GetSubKeyNames();
                    // The first device instance under the USB key gives the port only when the
                    // detector reported none: it may be a stale one from another USB port.
                    if (com880 == "")
                        using (Microsoft.Win32.RegistryKey parameters = vidPid.OpenSubKey(vidPidName[0] + "\\Device Parameters"))
                            com880 = parameters.GetValue("PortName").ToString();
                    vidPid.Close();

                    MtCon = new SerialLANTEBEXConnection();
                    MtCon.SerialDevice = com880;
                    // If Open fails, lantebex stays null and the Setup call below disables the
                    // firmware panel.
                    if (MtCon.Open() == ConnectionError.NoError)
                    {
                        lantebex = MtCon.CreateCommand();
                        ctrlSyncMyLocator.SetConnectionName("VM-880 at " + com880, false);

                        // The same threshold at which the firmware panel shows Emergency boot;
                        // such a unit gets no Splash upload.
                        if (lantebex.GetSoftwareRev() < 10100)
                        {
                            bEFboot = true;
                        }
                    }
                }
            }

            // Runs after both connect and disconnect, so the panel and the Splash button reflect
            // the new state.
            ctrlFirmwareUpdate.Setup(latestFirmware, lantebex);
            buttonSplash.Enabled = !bEFboot && lantebex != null;
        }

        private void lantebex_Close()
        {
            if (lantebex != null)
            {
                // lantebex is cleared before MtCon is closed, so the null checks elsewhere treat
                // the unit as gone.
                lantebex = null;
                MtCon.Close();
            }
        }

        private void buttonSplash_Click(object sender, EventArgs e)
        {
            if (lantebex != null)
            {
                // The dialog gets the current command object and runs modally.
                frmSplashUpload frm = new frmSplashUpload();
                frm.Setup(lantebex);
                frm.ShowDialog();
            }
         }
    }
}
