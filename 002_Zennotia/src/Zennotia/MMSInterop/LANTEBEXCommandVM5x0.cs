/*
 * Wraps one device family's command set as typed methods over the connection's ExecuteCommand.
 * Each method builds a text parameter string, sends a numeric command ID with 5 as the retry
 * count, and stores the string array reply in the shared outputParams field. It then parses
 * element 2 as an error code, throws MMSInteropException unless that code equals E_NONE, and
 * parses its result from element 3 onward. Most settings use one ID in both directions, with "0"
 * (or nothing, for contrast) to read and "1," plus the value to write. Floats are formatted and
 * parsed with m_CultureInfo, so both directions use the same number format.
 */
using System;
using System.Linq;

namespace Zennotia.MMSInterop
{
    public class LANTEBEXCommandVM5x0 : LantebexInterface
    {
        //  Constructors
        //
        /// <summary>
        /// Constructor for Command class specialized for VM5x0
        /// </summary>
        /// 
        public LANTEBEXCommandVM5x0()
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
            string inputParams = "";

            // Each call overwrites outputParams, so a caller reading it afterwards sees only the
            // latest reply.
            outputParams = connection.ExecuteCommand(1001, inputParams, commandTimeout, 5);

            // Int32.Parse throws FormatException if element 2 is not an integer, and a reply
            // shorter than three elements throws IndexOutOfRangeException before the code is ever
            // compared.
            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "GetSoftwareRev failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            // The revision sits at index 3, not 4 as in the "0"-parameter reads; UInt32.Parse
            // throws on a negative or non-numeric field rather than returning 0.
            return UInt32.Parse(outputParams[3]);
        }

        public int GetDeviceType()
        {
            int errCode;
            // Selector "0" on command 1004 returns the device type as an integer at index 4;
            // GetDeviceName sends "1" on the same command.
            string inputParams = "0";
            outputParams = connection.ExecuteCommand(1004, inputParams, commandTimeout, 5);
            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "GetDeviceType failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            return Int32.Parse(outputParams[4]);
        }

        public String GetDeviceName()
        {
            int errCode;
            // Selector "1" on the same 1004 command returns text at index 4, which is passed back
            // unparsed.
            string inputParams = "1";

            outputParams = connection.ExecuteCommand(1004, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "GetDeviceName failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            return outputParams[4];
        }

        public String GetSerialString()
        {
            int errCode;
            string inputParams = "0";

            // The serial is read with "0" on 1005 and returned as text from index 4;
            // SetSerialString writes through the same ID.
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
            int errCode;
            // sn is appended as given, so "ABC123" is sent as "1,ABC123", and a null sn appends
            // nothing and sends "1,".
            string inputParams = "1," + sn;

            outputParams = connection.ExecuteCommand(1005, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "SetSerialNumber failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }

        public void SetAutoOff(int dwEn)
        {
            int errCode;
            // dwEn goes out as decimal text on 9006, so 30 gives "1,30"; GetAutoOff reads the same
            // ID back with "0".
            string inputParams = "1," + dwEn;

            outputParams = connection.ExecuteCommand(9006, inputParams, commandTimeout, 5);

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

            outputParams = connection.ExecuteCommand(9006, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "GetAutoOff failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            return Int32.Parse(outputParams[4]);
        }

        public void SetFrequencyConfig(int val)
        {
            int errCode;
            string inputParams = "1," + val;

            // val is sent as decimal text, so 2 becomes "1,2"; no range check is done here, and a
            // non-E_NONE code from the device throws.
            outputParams = connection.ExecuteCommand(1400, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "SetFrequencyConfig failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }

        public int GetFrequencyConfig()
        {
            int errCode;
            string inputParams = "0";

            // GetFrequencyConfig reads 1400 with "0" and keeps only the integer at index 4.
            outputParams = connection.ExecuteCommand(1400, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "GetFrequencyConfig failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            return Int32.Parse(outputParams[4]);
        }

        public void SetCrystalFreq(float fVal)
        {
            int errCode;
            // With a culture whose decimal mark is a period, 12.5 is sent as "1,12.5";
            // GetCrystalFreq parses with the same culture.
            string inputParams = "1," + fVal.ToString(m_CultureInfo);

            // 9008 with "1," writes the crystal frequency, and GetCrystalFreq sends "0" on the
            // same ID.
            outputParams = connection.ExecuteCommand(9008, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "Set Crystal frequency failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }

        public float GetCrystalFreq()
        {
            float result;
            int errCode;
            string[] p;
            String errorMessage;
            string inputParams = "0";

            // The reply goes into both p and the shared outputParams, so later reads of
            // outputParams see this array.
            p = connection.ExecuteCommand(9008, inputParams, commandTimeout, 5);
            outputParams = p;

            errCode = Int32.Parse(p[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                errorMessage = "Get Crystal frequency failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            result = 0;
            // TryParse writes 0 on failure anyway, so an unparsable field returns 0; the explicit
            // assignments only make that visible.
            if (!float.TryParse(outputParams[4], System.Globalization.NumberStyles.Float, m_CultureInfo, out result))
            {
                result = 0;
            }
            return result;
        }

        public float[] GetFrequencyTable()
        {
            int i;
            float[] freq;
            String[] p;
            int errCode;
            String errorMessage;
            string inputParams = "0";

            // Sends the same "0" read of 1400 as GetFrequencyConfig, but keeps every field from
            // index 4 onward as a float.
            p = connection.ExecuteCommand(1400, inputParams, commandTimeout, 5);
            outputParams = p;

            // One slot for each field after the first four: a reply of 7 elements gives 3
            // frequencies, taken from indices 4, 5 and 6.
            freq = new float[p.Length - 4];
            errCode = Int32.Parse(p[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                errorMessage = "GetFrequencytable failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            i = 0;
            // With exactly four elements the loop is skipped and an empty array is returned.
            if (4 < outputParams.Length)
            {
                do
                {
                    // A field that fails to parse becomes 0 in its slot, and the rest of the table
                    // is still read.
                    if (!float.TryParse(outputParams[4 + i], System.Globalization.NumberStyles.Float, m_CultureInfo, out freq[i]))
                    {
                        freq[i] = 0;
                    }
                    ++i;
                }
                while ((4 + i) < outputParams.Length);
            }
            return freq;
        }

        public void SetUnitSystem(int val)
        {
            int errCode;
            string inputParams = "1," + val;

            // Unit system uses command 1401 here, while the VM710 class's SetUnitSystem sends
            // 1412, so IDs are specific to each class.
            outputParams = connection.ExecuteCommand(1401, inputParams, commandTimeout, 5);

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

            outputParams = connection.ExecuteCommand(1401, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "GetUnitSystem failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            return Int32.Parse(outputParams[4]);
        }

        public int GetLNAHwRev()
        {
            int errCode;
            string inputParams = "0";
            outputParams = connection.ExecuteCommand(9010, inputParams, commandTimeout, 5);
            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "GetLNAHwRev failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            return Int32.Parse(outputParams[4]);
        }

        public void SetLNAHwRev(int val)
        {
            // Writes the value through 9010, the same command GetLNAHwRev reads with "0".
            var inputParams = "1," + val;
            outputParams = connection.ExecuteCommand(9010, inputParams, commandTimeout, 5);
            int errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "SetLNAHwRev failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }

        public void SetContrast(ushort value)
        {
            int errCode;
            string inputParams = "1," + value;

            // The ushort is appended as decimal text, so the type alone limits it to 0 to 65535.
            outputParams = connection.ExecuteCommand(4001, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "SetContrast failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }

        public ushort GetContrast()
        {
            int errCode;
            // Reads contrast with an empty parameter string rather than "0", yet still takes the
            // value from index 4.
            string inputParams = "";

            outputParams = connection.ExecuteCommand(4001, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "GetContrast failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            // The field is parsed as an int and then narrowed to ushort, so only values from 0 to
            // 65535 come back unchanged.
            return (ushort)Int32.Parse(outputParams[4]);
        }

        public float SetFrequency(float val)
        {
            int errCode;
            string inputParams = "1," +val.ToString(m_CultureInfo);
            string[] p;
            float result;
            String errorMessage;

            p = connection.ExecuteCommand(9002, inputParams, commandTimeout, 5);
            outputParams = p;

            errCode = Int32.Parse(p[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                errorMessage = "SetFrequency failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            // Returns what the device reports at index 4 rather than echoing val; an unparsable
            // field gives 0.
            result = 0;
            if (!float.TryParse(outputParams[4], System.Globalization.NumberStyles.Float, m_CultureInfo, out result))
            {
                result = 0;
            }
            return result;
        }

        public float setGain(float val)
        {
            float result;
            int errCode;
            string[] p;
            String errorMessage;
            // The requested gain is formatted with m_CultureInfo, the same culture used to parse
            // the reply.
            string inputParams = "1,"+val.ToString(m_CultureInfo);

            p = connection.ExecuteCommand(9009, inputParams, commandTimeout, 5);
            outputParams = p;

            errCode = Int32.Parse(p[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                errorMessage = "SetGain failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            // Unlike the other float reads, an unparsable field falls back to 1, not 0: TryParse
            // first writes 0, then the branch replaces it with 1.
            result = 1;
            if (!float.TryParse(outputParams[4], System.Globalization.NumberStyles.Float, m_CultureInfo, out result))
            {
                result = 1;
            }
            return result;
        }

        public float setGainLimit(float val)
        {
            float result;
            int errCode;
            string[] p;
            String errorMessage;
            string inputParams = "1," + val.ToString(m_CultureInfo);

            p = connection.ExecuteCommand(9001, inputParams, commandTimeout, 5);
            outputParams = p;

            errCode = Int32.Parse(p[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                errorMessage = "SetGainLimit failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            // Same fallback of 1 as setGain; the value returned is the one the device reports for
            // command 9001.
            result = 1;
            if (!float.TryParse(outputParams[4], System.Globalization.NumberStyles.Float, m_CultureInfo, out result))
            {
                result = 1;
            }
            return result;
        }

        //
        // Returns capacitance data from the sensor.
        //
        public int[] GetSensorData()
        {
            int i;
            int[] result;
            string[] p;
            int errCode;
            String errorMessage;
            string inputParams = "";

            // Uses a fixed 10000 timeout instead of commandTimeout, still with 5 as the retry
            // count.
            p = connection.ExecuteCommand(3001, inputParams, 10000, 5);
            outputParams = p;

            errCode = Int32.Parse(p[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                errorMessage = "GetSensorData failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            // Exactly four integers are read from indices 3 to 6, and int.TryParse leaves 0 in any
            // slot whose field fails to parse, so fields "12","x","7","9" yield {12, 0, 7, 9}.
            result = new int[4];
            i = 0;
            do
            {
                int.TryParse(outputParams[3 + i], out result[i]);
                ++i;
            }
            while (i < 4);
            return result;
        }

        //
        // Gets the sensor calibration data of the instrument.
        //
        public float GetSensorCal()
        {
            float result;
            int errCode;
            string[] p;
            String errorMessage;
            string inputParams = "0";

            p = connection.ExecuteCommand(9004, inputParams, commandTimeout, 5);
            outputParams = p;

            errCode = Int32.Parse(p[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                errorMessage = "GetSensorCal failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }

            // GetSensorCal and SetSensorCal share 9004; an unparsable field returns 0.
            if (!float.TryParse(outputParams[4], System.Globalization.NumberStyles.Float, m_CultureInfo, out result))
            {
                result = 0;
            }
            return result;
        }

        //
        // Sets the sensor calibration data of the instrument.
        //
        public void SetSensorCal(float val)
        {
            int errCode;
            string[] p;
            String errorMessage;
            // The calibration value is formatted with m_CultureInfo, the culture GetSensorCal
            // parses with.
            string inputParams = "1," + val.ToString(m_CultureInfo);

            p = connection.ExecuteCommand(9004, inputParams, commandTimeout, 5);
            outputParams = p;

            errCode = Int32.Parse(p[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                errorMessage = "SetSensorCal failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }

        public void FactoryReset()
        {
            int errCode;
            string inputParams = "";

            // Sends 1006 with no parameters; in the VM710 class the same ID is sent by
            // GetDeviceName, so the number means something different there.
            outputParams = connection.ExecuteCommand(1006, inputParams, commandTimeout, 5);

            errCode = Int32.Parse(outputParams[2]);
            if (errCode != (int)(LANTEBEXCommand880C.E_ERROR.E_NONE))
            {
                String errorMessage = "FactoryReset failed.";
                throw new MMSInteropException(errCode, errorMessage, this.connection);
            }
        }
    }
}
