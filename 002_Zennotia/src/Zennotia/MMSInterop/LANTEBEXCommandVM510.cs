/*
 * Exposes one device model's numbered commands as typed calls. Every method follows the same
 * sequence. It builds a parameter string and sends it with connection.ExecuteCommand, using the
 * inherited commandTimeout. It stores the reply in the inherited outputParams array and parses
 * element 2 as a status. When the status is not zero it throws MMSInteropException with that
 * status, a message and the connection; otherwise it parses the value. For settings that have both
 * a getter and a setter, the getter sends "0" and reads element 4, and the setter sends
 * "1,<value>"; queries with no arguments send an empty string and read element 3. Each call
 * overwrites outputParams, so a reply has to be read before the next command is sent, and
 * GetHardwareRev itself sends two commands in a row.
 */
using System;

namespace Zennotia.MMSInterop
{
    public class LANTEBEXCommandVM510 : LantebexInterface
    {
        /// <summary>
        /// Command codes passed as the first argument of ExecuteCommand. Several codes serve both a
        /// getter and a setter, which differ only in the parameter string, and CMD_RESETPARAMS
        /// serves two different reset methods.
        /// </summary>
        private const int CMD_GETSWAPPVERNUM = 1001;
        private const int CMD_SERIALNUMBER = 1005;
        private const int CMD_PLATFORMID = 1006;
        private const int CMD_PRESET = 1008;
        private const int CMD_INSTALLCODE = 1010;
        private const int CMD_BOOTPAGE = 1101;
        private const int CMD_RESETPARAMS = 1400;
        private const int CMD_SYSTEMAUTOOFFMIN = 1410;
        private const int CMD_SYSTEMSOUNDVOLUME = 1411;
        private const int CMD_SYSTEMUNITS = 1412;
        private const int CMD_SYSTEMBACKLIGHTMV = 1416;
        private const int CMD_SYSTEMBACKLIGHTLEVEL = 1417;
        private const int CMD_CALMODEENABLE = 9000;
        private const int CMD_STORECALIBRATION = 9008;

        /// <summary>
        /// Does nothing beyond the base construction. Every method uses connection, outputParams
        /// and commandTimeout without setting them, so connection has to be assigned before any
        /// command method runs.
        /// </summary>
        public LANTEBEXCommandVM510()
            : base()
        {

        }
        /// <summary>
        /// The status is parsed as a signed int and then cast to uint. A negative status such as -1
        /// becomes 4294967295, still counts as a failure, and is cast back to -1 for the exception.
        /// The revision at element 3 is parsed with UInt32.Parse, which throws on a negative or
        /// non-numeric reply.
        /// </summary>
        public override uint GetSoftwareRev()
        {
            uint dwRet;

            // Send commands and read outputs
            string strParams = "";
            outputParams = connection.ExecuteCommand(CMD_GETSWAPPVERNUM, strParams, commandTimeout, 5);

            dwRet = (uint)Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "GetSoftwareRev failed.";
                throw new MMSInteropException((int)dwRet, message, this.connection);
            }
            return UInt32.Parse(outputParams[3]);
        }
        /// <summary>
        /// Translates the reply at element 3 instead of returning it as is. A reported 1 gives 2,
        /// and any other unsigned value, for example 0 or 5, gives 1. A value that does not parse
        /// as UInt32 throws before the mapping.
        /// </summary>
        public override uint GetBootLocation()
        {
            uint dwRet;
            // Send commands and read outputs
            string strParams = "";
            outputParams = connection.ExecuteCommand(CMD_BOOTPAGE, strParams, commandTimeout, 5);

            dwRet = (uint)Int32.Parse(outputParams[2]);
            string message;
            if (dwRet == 0)
            {
                uint dwValue = 1;
                if (UInt32.Parse(outputParams[3]) == 1)
                {
                    dwValue = 2;
                }
                else
                {
                    dwValue = 1;
                }
                return dwValue;
            }
            else
            {
                message = "GetBootLocation.";
                throw new MMSInteropException((int)dwRet, message, this.connection);
            }
        }
        /// <summary>
        /// Returns the raw string at element 3 without parsing it, so whatever text the device
        /// sends, including an empty string, is passed through unchanged.
        /// </summary>
        public string GetDeviceName()
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "";
            outputParams = connection.ExecuteCommand(CMD_PLATFORMID, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "GetDeviceName failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            return outputParams[3];
        }
        public int GetHardwareRev()
        {
            // Below a software revision of 11330 (11 * 1000 + 33 * 10) the method returns 0 and
            // never sends CMD_INSTALLCODE. For example, 11329 returns 0 while 11330 goes on to
            // query. Every call therefore costs an extra round trip first, and a failure inside
            // GetSoftwareRev propagates before the second command is sent.
            if (GetSoftwareRev() < (11 * 1000 + 33 * 10))
            {
                return 0;
            }

            int dwRet;

            // Send commands and read outputs
            string strParams = "";
            outputParams = connection.ExecuteCommand(CMD_INSTALLCODE, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "GetHardwareRev failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            // Reads element 3, like the other queries in this class that send an empty parameter
            // string.
            return Int32.Parse(outputParams[3]);
        }
        public string GetSerialString()
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "0";
            // The "0" selector moves the value to element 4 of the reply, which is why the serial
            // is read there rather than at element 3.
            outputParams = connection.ExecuteCommand(CMD_SERIALNUMBER, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "GetSerialString failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            return outputParams[4];

        }
        public void SetSerialString(string sn)
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "1," + sn;
            outputParams = connection.ExecuteCommand(CMD_SERIALNUMBER, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "SetSerialNumber failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
        }
        public void SetAutoOff(int time)
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "1," + time.ToString();
            outputParams = connection.ExecuteCommand(CMD_SYSTEMAUTOOFFMIN, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "SetAutoOff failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }

        }

        public int GetAutoOff()
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "0";
            outputParams = connection.ExecuteCommand(CMD_SYSTEMAUTOOFFMIN, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "GetAutoOff failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            // Int32.Parse throws FormatException if element 4 is not numeric, and indexing throws
            // IndexOutOfRangeException if the reply has fewer than five elements.
            return Int32.Parse(outputParams[4]);
        }

        public void SetSoundVolume(int volume)
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "1," + volume.ToString();
            outputParams = connection.ExecuteCommand(CMD_SYSTEMSOUNDVOLUME, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "SetSoundVolume failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
        }
        public int GetSoundVolume()
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "0";
            outputParams = connection.ExecuteCommand(CMD_SYSTEMSOUNDVOLUME, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "GetSoundVolume failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            // Reads element 4 because the request carried the "0" selector.
            return Int32.Parse(outputParams[4]);
        }
        public void SetUnitSystem(int val)
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "1," + val.ToString();
            outputParams = connection.ExecuteCommand(CMD_SYSTEMUNITS, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "SetUnitSystem failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
        }

        public int GetUnitSystem()
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "0";
            outputParams = connection.ExecuteCommand(CMD_SYSTEMUNITS, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "GetUnitSystem failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            return Int32.Parse(outputParams[4]);
        }

        public void SetBackLightmV(int val)
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "1," + val.ToString();
            // Uses the same "1,<value>" form as the other setters. GetBackLightmV reads the value
            // back through the same code.
            outputParams = connection.ExecuteCommand(CMD_SYSTEMBACKLIGHTMV, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "SetBackLightmV failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
        }

        public int GetBackLightmV()
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "0";
            outputParams = connection.ExecuteCommand(CMD_SYSTEMBACKLIGHTMV, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "GetBackLightmV failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            return Int32.Parse(outputParams[4]);
        }

        /// <summary>
        /// Unlike GetBackLightmV, this query sends no selector and reads its value from element 3.
        /// </summary>
        public int GetBackLightLevel()
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "";
            outputParams = connection.ExecuteCommand(CMD_SYSTEMBACKLIGHTLEVEL, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "GetBackLightLevel failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            return Int32.Parse(outputParams[3]);
        }

        public void ResetSystem()
        {
            int dwRet;

            // ResetSystem and ResetCalibration share CMD_RESETPARAMS and differ only in this
            // argument: "2" here and "1" in ResetCalibration.
            string strParams = "2";
            outputParams = connection.ExecuteCommand(CMD_RESETPARAMS, strParams, commandTimeout, 5);
            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "ResetSystem failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
        }

        public void ResetCalibration()
        {
            int dwRet;

            // "1" selects the calibration reset on the shared CMD_RESETPARAMS code. Only the
            // status is checked.
            string strParams = "1";
            outputParams = connection.ExecuteCommand(CMD_RESETPARAMS, strParams, commandTimeout, 5);
            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "ResetCalibration failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
        }


        public void PresetState()
        {
            int dwRet;
            // CMD_PRESET takes no arguments. Nothing in the reply is read beyond the status.
            string strParams = "";
            outputParams = connection.ExecuteCommand(CMD_PRESET, strParams, commandTimeout, 5);
            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "PresetState failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
        }

        public void SetCalMode(int val)
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "1," + val.ToString();
            outputParams = connection.ExecuteCommand(CMD_CALMODEENABLE, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "SetCalMode failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
        }

        public void SaveCalData()
        {
            int dwRet;
            string strParams = "";
            // No other method in this class sends CMD_STORECALIBRATION, so the data is stored only
            // when this method is called directly.
            outputParams = connection.ExecuteCommand(CMD_STORECALIBRATION, strParams, commandTimeout, 5);
            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "SaveCalData failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
        }

    }
}
