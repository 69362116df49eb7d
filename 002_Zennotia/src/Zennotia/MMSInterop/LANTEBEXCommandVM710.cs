using System;

namespace Zennotia.MMSInterop
{
    /// <summary>
    /// Command set for the VM710. Several IDs here mean something else than on the VM5x0: 1006
    /// reads the name rather than doing a factory reset, 1400 resets rather than reading frequency,
    /// and 9008 saves calibration.
    /// </summary>
    public class LANTEBEXCommandVM710 : LantebexInterface
    {
        //  Constructors
        //
        /// <summary>
        /// Constructor for Command class specialized for VM710
        /// </summary>
        /// 
        public LANTEBEXCommandVM710()
        {

        }

        /// <summary>
        /// Returns the software revision in seven digit format (e.g., 2154321 = 2.15.4321).
        /// </summary>
        /// <returns>produce integer of software revision.</returns>
        /// <remarks><b>Usage:</b> <code>    uint swrev = command.GetSoftwareRev();</code></remarks>
        public uint GetSoftwareRev()
        {
            int errCode;
            string[] p;
            String surentError;
            string inputParams = "";

            p = connection.ExecuteCommand(1001, inputParams, commandTimeout, 5);
            outputParams = p;

            errCode = Int32.Parse(p[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                surentError = "GetSoftwareRev failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }

            return UInt32.Parse(outputParams[3]);
        }

        public uint GetBootLocation()
        {
            uint result;
            int errCode;
            string[] p;
            String surentError;
            string inputParams = "";

            p = connection.ExecuteCommand(1101, inputParams, commandTimeout, 5);
            outputParams = p;

            errCode = Int32.Parse(p[2]);
            // The error check is inverted compared with the other methods: success returns early,
            // and any other code falls through to the throw.
            if (errCode == (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                // The result maps the device flag to 1 or 2: a reply of 1 gives 2, and any other
                // value gives 1.
                result = 1;
                if (UInt32.Parse(outputParams[3]) == 1)
                {
                    result = 2;
                }
                return result;
            }
            surentError = "GetBootLocation.";
            throw new MMSInteropException(errCode, surentError, this.connection);
        }

        public String GetDeviceName()
        {
            int errCode;
            string inputParams = "";

            outputParams = connection.ExecuteCommand(1006, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "GetDeviceName failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }

            return outputParams[3];
        }

        public void SetLANTEBEXCode()
        {
            int errCode;
            // The same fixed code is always sent; SetSerialString calls this first so that the
            // device accepts the serial write.
            string inputParams = "5132";

            outputParams = connection.ExecuteCommand(1009, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "SetLANTEBEXCode failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }
        }

        public void SetSysType(int type)
        {
            int errCode;
            string inputParams = "1," + type;

            outputParams = connection.ExecuteCommand(1004, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "SetSysType failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }
        }

        public int GetSysType()
        {
            int errCode;
            string inputParams = "0";

            outputParams = connection.ExecuteCommand(1004, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "GetSysType failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }

            return Int32.Parse(outputParams[4]);
        }

        public int GetHardwareRev()
        {
            int errCode;
            string inputParams = "";

            outputParams = connection.ExecuteCommand(1010, inputParams, commandTimeout, 5);

            // When field 1 is 9999 the call reports 0 before the error field is checked, so a
            // device without this command is not treated as a failure.
            if (Int32.Parse(outputParams[1]) == 9999)
                return 0;

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "GetHardwareRev failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }

            return Int32.Parse(outputParams[3]);
        }

        public void SetSysOptions(int val)
        {
            int errCode;
            string inputParams = "1," + val;

            outputParams = connection.ExecuteCommand(1402, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "SetSysOptions failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }
        }

        public int GetSysOptions()
        {
            int errCode;
            string inputParams = "0";

            outputParams = connection.ExecuteCommand(1402, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "GetSysOptions failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }

            return Int32.Parse(outputParams[4]);
        }

        public String GetSerialString()
        {
            int errCode;
            string inputParams = "0";

            outputParams = connection.ExecuteCommand(1005, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "GetSerialString failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }

            return outputParams[4];
        }

        /// <summary>
        /// Sets serial number to instrument.
        /// </summary>
        /// <param name="sn">string of serial.</param>
        public void SetSerialString(String sn)
        {
            int errCode;
            // Must come before the 1005 write; if SetLANTEBEXCode throws, the serial is never sent.
            SetLANTEBEXCode();
            string inputParams = "1," + sn;

            outputParams = connection.ExecuteCommand(1005, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "SetSerialNumber failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }
        }

        public void SetAutoOff(int time)
        {
            int errCode;
            string inputParams = "1," + time;

            outputParams = connection.ExecuteCommand(1410, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "SetAutoOff failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }
        }

        public int GetAutoOff()
        {
            int errCode;
            string inputParams = "0";

            outputParams = connection.ExecuteCommand(1410, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "GetAutoOff failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }

            return Int32.Parse(outputParams[4]);
        }

        public void SetSoundVolume(int volume)
        {
            int errCode;
            string inputParams = "1," + volume;

            outputParams = connection.ExecuteCommand(1411, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "SetSoundVolume failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }
        }

        public int GetSoundVolume()
        {
            int errCode;
            string inputParams = "0";

            outputParams = connection.ExecuteCommand(1411, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "GetSoundVolume failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }

            return Int32.Parse(outputParams[4]);
        }

        public void SetUnitSystem(int val)
        {
            int errCode;
            string inputParams = "1," + val;
            outputParams = connection.ExecuteCommand(1412, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "SetUnitSystem failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }
        }

        public int GetUnitSystem()
        {
            int errCode;
            string inputParams = "0";

            outputParams = connection.ExecuteCommand(1412, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "GetUnitSystem failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }

            return Int32.Parse(outputParams[4]);
        }

        public void SetBackLightmV(int val)
        {
            int errCode;
            string inputParams = "1," + val;
            outputParams = connection.ExecuteCommand(1416, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "SetBackLightmV failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }
        }

        public int GetBackLightmV()
        {
            int errCode;
            string inputParams = "0";

            outputParams = connection.ExecuteCommand(1416, inputParams, commandTimeout, 5);
            errCode = Int32.Parse(outputParams[2]);

            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "GetBackLightmV failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }

            return Int32.Parse(outputParams[4]);
        }

        public int GetBackLightLevel()
        {
            int errCode;
            string inputParams = "";

            outputParams = connection.ExecuteCommand(1417, inputParams, commandTimeout, 5);
            errCode = Int32.Parse(outputParams[2]);

            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "GetBackLightLevel failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }
            return Int32.Parse(outputParams[3]);
        }

        public void ResetSystem()
        {
            int errCode;
            string inputParams = "2";

            // 1400 with "2" resets the system and with "1" resets calibration; both take no value
            // and return nothing read.
            outputParams = connection.ExecuteCommand(1400, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "ResetSystem failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }
        }

        public void ResetCalibration()
        {
            int errCode;
            string inputParams = "1";

            outputParams = connection.ExecuteCommand(1400, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "ResetCalibration failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }
        }

        public void PresetState()
        {
            int errCode;
            string inputParams = "";

            outputParams = connection.ExecuteCommand(1008, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "PresetState failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }
        }

        public void SetCalMode(int val)
        {
            int errCode;
            string inputParams = "1," + val;

            outputParams = connection.ExecuteCommand(9000, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "SetCalMode failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }
        }

        public void SaveCalData()
        {
            int errCode;
            string inputParams = "";

            // An empty parameter string makes 9008 a save command on this device rather than the
            // crystal frequency access used on the VM5x0.
            outputParams = connection.ExecuteCommand(9008, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String surentError = "SaveCalData failed.";
                throw new MMSInteropException(errCode, surentError, this.connection);
            }
        }
    }
}
