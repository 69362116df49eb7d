/*
 * Typed commands for another device family over the same connection and reply layout. Each method
 * sends a command ID with a text parameter, stores the reply in outputParams and throws
 * MMSInteropException unless element 2 equals E_NONE; GetHardwareRev may return 0 before that
 * check. The value is then parsed from element 3 or 4. Command IDs differ from the VM5x0 class for
 * same-named operations, for example 1412 here and 1401 there for the unit system. SetSerialString
 * is the one method that chains calls: it runs SetLANTEBEXCode before writing the serial.
 */
using System;

namespace Zennotia.MMSInterop
{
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
            String errorMessage;
            string inputParams = "";

            // The reply goes into the local p as well as outputParams, and the revision is read
            // from index 3.
            p = connection.ExecuteCommand(1001, inputParams, commandTimeout, 5);
            outputParams = p;

            errCode = Int32.Parse(p[2]);
            // Int32.Parse on element 2 throws for a non-numeric code or a reply shorter than three
            // elements, before any comparison with E_NONE.
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                errorMessage = "GetSoftwareRev failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            return UInt32.Parse(outputParams[3]);
        }

        public uint GetBootLocation()
        {
            uint result;
            int errCode;
            string[] p;
            String errorMessage;
            string inputParams = "";

            // 1101 takes no parameter, and index 3 of its reply is mapped to a location number
            // below.
            p = connection.ExecuteCommand(1101, inputParams, commandTimeout, 5);
            outputParams = p;

            errCode = Int32.Parse(p[2]);
            // Success is tested first here, so the throw at the end runs only for a code other
            // than E_NONE.
            if (errCode == (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                result = 1;
                // Index 3 equal to 1 maps to 2 and any other number maps to 1, so "0" gives 1, "1"
                // gives 2 and "7" gives 1; a non-numeric field throws from UInt32.Parse.
                if (UInt32.Parse(outputParams[3]) == 1)
                {
                    result = 2;
                }
                return result;
            }
            errorMessage = "GetBootLocation.";
            throw new MMSInteropException(errCode, errorMessage, this.connection);
        }

        public String GetDeviceName()
        {
            int errCode;
            string inputParams = "";

            // 1006 with no parameters returns the name at index 3, not at index 4 as in the VM5x0
            // class's selector-based read.
            outputParams = connection.ExecuteCommand(1006, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "GetDeviceName failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            return outputParams[3];
        }

        public void SetLANTEBEXCode()
        {
            int errCode;
            // The parameter is a fixed string and the method takes no arguments; it is sent as is
            // on command 1009.
            string inputParams = "5132";

            outputParams = connection.ExecuteCommand(1009, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "SetLANTEBEXCode failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }

        public void SetSysType(int type)
        {
            int errCode;
            // SetSysType writes through 1004, the ID GetSysType reads with "0", so type 3 is sent
            // as "1,3".
            string inputParams = "1," + type;

            outputParams = connection.ExecuteCommand(1004, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "SetSysType failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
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
                String errorMessage = "GetSysType failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            return Int32.Parse(outputParams[4]);
        }

        public int GetHardwareRev()
        {
            int errCode;
            string inputParams = "";

            outputParams = connection.ExecuteCommand(1010, inputParams, commandTimeout, 5);

            // When element 1 is 9999 the method returns 0 at once without looking at the error
            // code in element 2; Int32.Parse still throws if element 1 is not numeric.
            if (Int32.Parse(outputParams[1]) == 9999)
                return 0;

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "GetHardwareRev failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            // Otherwise the hardware revision is parsed from index 3.
            return Int32.Parse(outputParams[3]);
        }

        public void SetSysOptions(int val)
        {
            int errCode;
            // The options value goes out as decimal text on 1402, with no range check here.
            string inputParams = "1," + val;

            outputParams = connection.ExecuteCommand(1402, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "SetSysOptions failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }

        public int GetSysOptions()
        {
            int errCode;
            string inputParams = "0";

            // Options are read with "0" on 1402 and parsed from index 4.
            outputParams = connection.ExecuteCommand(1402, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "GetSysOptions failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            return Int32.Parse(outputParams[4]);
        }

        public String GetSerialString()
        {
            int errCode;
            string inputParams = "0";

            // The serial is read with "0" on 1005 and returned as text from index 4.
            outputParams = connection.ExecuteCommand(1005, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "GetSerialString failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            return outputParams[4];
        }

        /// <summary>
        /// Sets serial number to instrument.
        /// </summary>
        /// <param name="sn">string of serial.</param>
        public void SetSerialString(String sn)
        {
            // The 1005 write reuses GetSerialString's ID with "1," in front of sn, so "A1" is sent
            // as "1,A1".
            int errCode;
            // Must come before the 1005 write; if SetLANTEBEXCode throws, the serial is never sent.
            SetLANTEBEXCode();
            string inputParams = "1," + sn;

            // Each command call replaces outputParams, so after this method it holds the 1005
            // reply, not the one from SetLANTEBEXCode.
            outputParams = connection.ExecuteCommand(1005, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "SetSerialNumber failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }

        public void SetAutoOff(int time)
        {
            int errCode;
            // Nothing here scales time; 60 is sent as "1,60" on command 1410.
            string inputParams = "1," + time;

            outputParams = connection.ExecuteCommand(1410, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "SetAutoOff failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }

        public int GetAutoOff()
        {
            int errCode;
            string inputParams = "0";

            // AutoOff is 1410 here, not the 9006 used by the VM5x0 class.
            outputParams = connection.ExecuteCommand(1410, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "GetAutoOff failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            return Int32.Parse(outputParams[4]);
        }

        public void SetSoundVolume(int volume)
        {
            int errCode;
            // The volume is sent on 1411 without clamping, and a device error code other than
            // E_NONE throws.
            string inputParams = "1," + volume;

            outputParams = connection.ExecuteCommand(1411, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "SetSoundVolume failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }

        public int GetSoundVolume()
        {
            int errCode;
            string inputParams = "0";

            // The volume is read back from index 4 after sending "0" on 1411.
            outputParams = connection.ExecuteCommand(1411, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "GetSoundVolume failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            return Int32.Parse(outputParams[4]);
        }

        public void SetUnitSystem(int val)
        {
            int errCode;
            string inputParams = "1," + val;
            // Unit system lives on 1412 for this class, with "0" to read and "1," to write.
            outputParams = connection.ExecuteCommand(1412, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "SetUnitSystem failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }

        public int GetUnitSystem()
        {
            int errCode;
            string inputParams = "0";

            // Reads the unit system with "0" and returns the integer at index 4 as is.
            outputParams = connection.ExecuteCommand(1412, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "GetUnitSystem failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            return Int32.Parse(outputParams[4]);
        }

        public void SetBackLightmV(int val)
        {
            int errCode;
            string inputParams = "1," + val;
            // The backlight value is written on 1416 and read back by GetBackLightmV with "0" from
            // index 4.
            outputParams = connection.ExecuteCommand(1416, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "SetBackLightmV failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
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
                String errorMessage = "GetBackLightmV failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            return Int32.Parse(outputParams[4]);
        }

        public int GetBackLightLevel()
        {
            int errCode;
            string inputParams = "";

            // 1417 takes no parameter and returns the level at index 3, unlike GetBackLightmV,
            // which reads index 4.
            outputParams = connection.ExecuteCommand(1417, inputParams, commandTimeout, 5);
            errCode = Int32.Parse(outputParams[2]);

            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "GetBackLightLevel failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
            return Int32.Parse(outputParams[3]);
        }

        public void ResetSystem()
        {
            int errCode;
            // ResetSystem and ResetCalibration share command 1400 and differ only in the
            // parameter, "2" here and "1" there; this class has no separate read of that ID.
            string inputParams = "2";

            outputParams = connection.ExecuteCommand(1400, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "ResetSystem failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }

        public void ResetCalibration()
        {
            int errCode;
            // Parameter "1" on 1400 selects the calibration reset; swapping it with "2" would run
            // the same command as ResetSystem.
            string inputParams = "1";

            outputParams = connection.ExecuteCommand(1400, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "ResetCalibration failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }

        public void PresetState()
        {
            int errCode;
            string inputParams = "";

            // 1008 is sent with no parameters, and nothing is read back beyond the error code.
            outputParams = connection.ExecuteCommand(1008, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "PresetState failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }

        public void SetCalMode(int val)
        {
            int errCode;
            // Calibration mode is written on 9000, and this class has no matching read.
            string inputParams = "1," + val;

            outputParams = connection.ExecuteCommand(9000, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "SetCalMode failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }

        public void SaveCalData()
        {
            int errCode;
            string inputParams = "";

            // Sends 9008 with an empty parameter string; in the VM5x0 class 9008 reads and writes
            // the crystal frequency instead, so the ID must not be shared between the classes.
            outputParams = connection.ExecuteCommand(9008, inputParams, commandTimeout, 5);

            // As in every method, a code other than E_NONE throws MMSInteropException carrying the
            // code and this.connection.
            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "SaveCalData failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }
    }
}
