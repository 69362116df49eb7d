/*
 * Tracks whether a USB device with a given vendor and product ID is present and which COM port it
 * uses. It subscribes to the base class's attach and remove events and registers a window for
 * device-change notifications. UpdateStatus checks on demand. Both paths share USBDeviceConnected
 * and Comport, and raise DeviceAttached or DeviceRemoved.
 */
using System;
using System.Windows.Forms;
using USBClassLibrary;

namespace Zennotia.UnitMonitor
{
    public class UnitDetector : USBClass
    {
        /// <summary>
        /// Set to true when a lookup finds the device; while it stays true, the attach handler
        /// skips further lookups.
        /// </summary>
        public bool USBDeviceConnected;
        private DeviceProperties DP;
        private UInt32 Vid;
        private UInt32 Pid;
        public string Comport;

        public UnitDetector(Form control, UInt32 VID, UInt32 PID)
        {
            USBDeviceAttached += new USBDeviceEventHandler(USBPort_USBDeviceAttached);
            USBDeviceRemoved += new USBDeviceEventHandler(USBPort_USBDeviceRemoved);
            Pid = PID;
            Vid = VID;
            Comport = "";
            RegisterForDeviceChange(true, control);
        }

        public UnitDetector(IntPtr control, UInt32 VID, UInt32 PID)
        {
            USBDeviceAttached += new USBDeviceEventHandler(USBPort_USBDeviceAttached);
            USBDeviceRemoved += new USBDeviceEventHandler(USBPort_USBDeviceRemoved);
            Pid = PID;
            Vid = VID;
            Comport = "";
            RegisterForDeviceChange(true, control);
        }

        public void UpdateStatus()
        {
            // Unlike the attach handler, this ignores USBDeviceConnected, so each call that finds
            // the device raises DeviceAttached again; a failed lookup leaves the state unchanged.
            if (GetUSBDevice(Vid, Pid, ref DP, true))
            {
                Comport = DP.COMPort;
                USBDeviceConnected = true;
                if (DeviceAttached != null)
                {
                    DeviceAttached(this, new DeviceEventArgs(Comport));
                }
            }
        }

        public void WndProc(ref Message m)
        {
            ProcessWindowsMessage(ref m);
        }

        private void USBPort_USBDeviceAttached(object sender, USBDeviceEventArgs e)
        {
            // Because of the connected check, a second attach notification, for this or any other
            // device, neither re-reads the port nor raises DeviceAttached twice.
            if (!USBDeviceConnected && GetUSBDevice(Vid, Pid, ref DP, true))
            {
                Comport = DP.COMPort;
                USBDeviceConnected = true;
                if (DeviceAttached != null)
                {
                    DeviceAttached(this, new DeviceEventArgs(Comport));
                }
            }
        }

        private void USBPort_USBDeviceRemoved(object sender, USBDeviceEventArgs e)
        {
            // Any removal triggers a fresh lookup, and the state is cleared only if the device
            // with Vid and Pid can no longer be found, so unplugging a different device keeps this
            // one marked connected.
            if (!GetUSBDevice(Vid, Pid, ref DP, false))
            {
                Comport = "";
                USBDeviceConnected = false;
                if (DeviceRemoved != null)
                {
                    DeviceRemoved(this, new DeviceEventArgs());
                }
            }
        }

        public event DeviceEventHandler DeviceAttached;

        public event DeviceEventHandler DeviceRemoved;
        public delegate void DeviceEventHandler(Object sender, DeviceEventArgs e);

        #region Nested types

        public class DeviceEventArgs : EventArgs
        {
            public bool Cancel;
            public string Com = "";
            public bool HookQueryRemove;

            /// <summary>
            /// Used for removal, where there is no port to report, so Com stays empty.
            /// </summary>
            public DeviceEventArgs()
            {
                Cancel = false;
                HookQueryRemove = false;
                Com = "";
            }

            public DeviceEventArgs(string Comport)
            {
                Cancel = false;
                HookQueryRemove = false;
                Com = Comport;
            }
        }

        #endregion
    }
}
