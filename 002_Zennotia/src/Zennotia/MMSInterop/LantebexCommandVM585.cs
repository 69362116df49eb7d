/*
 * Exposes a second device model's numbered commands as typed calls, using the same request and
 * reply pattern as the other model. Each call sends a code and parameter string through
 * connection.ExecuteCommand and keeps the reply in the inherited outputParams array. It treats
 * element 2 as a status and throws MMSInteropException when the status is not the expected value.
 * Floating-point values are formatted and parsed with m_CultureInfo in both directions, and a
 * float reply that fails to parse is replaced by a default instead of throwing. Some operations
 * take several steps: SetCalCoefs sends a count and then two commands per coefficient with pauses
 * between them, and GetLog starts a log transfer before pulling the file with
 * connection.ReceiveFile. Every call overwrites outputParams, so each reply must be read before
 * the next command.
 */
using System;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Threading;

namespace Zennotia.MMSInterop
{
    public class LANTEBEXCommandVM585 : LantebexInterface
    {
        /// <summary>
        /// These codes apply to this model only and do not match the other command class. Here 1006
        /// resets parameters, 1400 carries generator settings, and the auto-off setting uses 9006
        /// instead of 1410.
        /// </summary>
        private const int CMD_GETSWAPPVERNUM = 1001;
        private const int CMD_SERIALNUMBER = 1005;
        private const int CMD_RESETPARAMS = 1006;
        private const int CMD_GENERATORSETTINGS = 1400;
        private const int CMD_SYSTEMUNITS = 1401;
        private const int CMD_READSENSOR = 3001;
        private const int CMD_CONTRAST = 4001;
        private const int CMD_UPDATELOG = 4102;
        private const int CMD_GENERAL_SETGAINLIMIT = 9001;
        private const int CMD_GENERAL_SETFRQUENCY = 9002;
        private const int CMD_SENSORCALIBRATOR = 9004;
        private const int CMD_SYSTEMAUTOOFF = 9006;
        private const int CMD_CRYSTALFREQUENCY = 9008;
        private const int CMD_GENERAL_SETGAIN = 9009;
        private const int CMD_ANALYSERINFO = 9010;
        private const int CMD_CALSETVALUES = 9103;
        private const int CMD_CALADDVALUE = 9104;
        private const int CMD_CALENABLE = 9109;

        public LANTEBEXCommandVM585()
            : base()
        {

        }


        #region Sensor cal for VM585;
        /// <summary>
        /// The status is parsed as an int and cast to uint, so -1 becomes 4294967295, is still
        /// non-zero, and is cast back to -1 when the exception is built.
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
        /// Sends the "0" selector and takes the serial from element 4 as an unparsed string.
        /// </summary>
        public string GetSerialString()
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "0";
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

        /// <summary>
        /// dwEn is converted by string concatenation, which uses its decimal ToString, and is sent
        /// on code 9006.
        /// </summary>
        public void SetAutoOff(int dwEn)
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "1," + dwEn;
            outputParams = connection.ExecuteCommand(CMD_SYSTEMAUTOOFF, strParams, commandTimeout, 5);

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
            outputParams = connection.ExecuteCommand(CMD_SYSTEMAUTOOFF, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "GetAutoOff failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            // Int32.Parse throws if element 4 is missing or not numeric. There is no default value
            // here, unlike the float getters below.
            return Int32.Parse(outputParams[4]);
        }
        #endregion //Sensor cal for VM585;

        /// <summary>
        /// Writes the generator setting as "1,&lt;val&gt;". GetFrequencyConfig and
        /// GetFrequencyTable both read the same command back with "0".
        /// </summary>
        public void SetFrequencyConfig(int val)
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "1," + val.ToString();
            outputParams = connection.ExecuteCommand(CMD_GENERATORSETTINGS, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "SetFrequencyConfig failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
        }
        public int GetFrequencyConfig()
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "0";
            outputParams = connection.ExecuteCommand(CMD_GENERATORSETTINGS, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "GetFrequencyConfig failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            // Returns only element 4, which is the first of the entries that GetFrequencyTable
            // collects from the same reply.
            return Int32.Parse(outputParams[4]);
        }

        #region freq setting
        public void SetCrystalFreq(float fVal)
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "1," + fVal.ToString(m_CultureInfo);
            outputParams = connection.ExecuteCommand(CMD_CRYSTALFREQUENCY, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "Set Crystal frequency failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
        }

        public float GetCrystalFreq()
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "0";
            outputParams = connection.ExecuteCommand(CMD_CRYSTALFREQUENCY, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "Get Crystal frequency failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            float retval = 0.0f;
            // float.TryParse already stores 0 on failure, and the assignment keeps that default
            // explicit. A reply without element 4 still throws IndexOutOfRangeException rather
            // than defaulting.
            if (!float.TryParse(outputParams[4], NumberStyles.Float, m_CultureInfo, out retval))
                retval = 0.0f;
            return retval;
        }

        /// <summary>
        /// Collects every reply element from index 4 onward. A 7-element reply yields a 3-entry
        /// array built from elements 4, 5 and 6, and any entry that does not parse becomes 0.0.
        /// </summary>
        public float[] GetFrequencyTable()
        {
            // Send commands and read outputs
            string strParams = "0";
            outputParams = connection.ExecuteCommand(CMD_GENERATORSETTINGS, strParams, commandTimeout, 5);
            // The array is sized from the reply length minus the four leading elements, before the
            // status is checked.
            float[] retval = new float[outputParams.Length - 4];
            int dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "GetFrequencytable failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            // And convert the return values ...
            for (int i = 0; i + 4 < outputParams.Length; i++)
            {
                if (!float.TryParse(outputParams[i + 4], NumberStyles.Float, m_CultureInfo, out retval[i]))
                    retval[i] = 0.0f;
            }

            return retval;
        }
        #endregion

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
            // Reads element 4, which follows the "0" selector sent in the request.
            return Int32.Parse(outputParams[4]);
        }

        #region LNA setup
        /// <summary>
        /// Reads element 4 of CMD_ANALYSERINFO using the "0" selector. SetLNAHwRev writes the same
        /// command with "1,&lt;val&gt;".
        /// </summary>
        public int GetLNAHwRev()
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "0";
            outputParams = connection.ExecuteCommand(CMD_ANALYSERINFO, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "GetLNAHwRev failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            return Int32.Parse(outputParams[4]);
        }
        public void SetLNAHwRev(int val)
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "1," + val.ToString();
            outputParams = connection.ExecuteCommand(CMD_ANALYSERINFO, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "SetLNAHwRev failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
        }
        /// <summary>
        /// value is a UInt16, so the number sent after "1," always lies between 0 and 65535.
        /// </summary>
        public void SetContrast(UInt16 value)
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "1," + value;
            outputParams = connection.ExecuteCommand(CMD_CONTRAST, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "SetContrast failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
        }

        public UInt16 GetContrast()
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "";
            // Sends an empty parameter string but still reads its value from element 4.
            outputParams = connection.ExecuteCommand(CMD_CONTRAST, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "GetContrast failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            // The reply is parsed as Int32 and then narrowed to UInt16. In an unchecked context an
            // out-of-range reply keeps only its low 16 bits, so 65536 becomes 0.
            return (UInt16)Int32.Parse(outputParams[4]);
        }
        #endregion

        /// <summary>
        /// Returns element 4 of the reply rather than echoing val. An unparsable reply yields 0.0.
        /// </summary>
        public float SetFrequency(float val)
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "1," + val.ToString(m_CultureInfo);
            outputParams = connection.ExecuteCommand(CMD_GENERAL_SETFRQUENCY, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "SetFrequency failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            float retval = 0.0f;
            if (!float.TryParse(outputParams[4], NumberStyles.Float, m_CultureInfo, out retval))
                retval = 0.0f;
            return retval;
        }

        public float setGain(float val)
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "1," + val.ToString(m_CultureInfo);
            outputParams = connection.ExecuteCommand(CMD_GENERAL_SETGAIN, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "SetGain failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            // The default is 1.0, not 0.0. float.TryParse writes 0 into retval on failure, so the
            // reassignment inside the if is what makes an unparsable gain come back as 1.0.
            float retval = 1.0f;
            if (!float.TryParse(outputParams[4], NumberStyles.Float, m_CultureInfo, out retval))
                retval = 1.0f;
            return retval;
        }

        public float setGainLimit(float val)
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "1," + val.ToString(m_CultureInfo);
            outputParams = connection.ExecuteCommand(CMD_GENERAL_SETGAINLIMIT, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "SetGainLimit failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }

            // Same fallback as setGain: a failed parse leaves 0 in retval, and the if block
            // replaces it with 1.0.
            float retval = 1.0f;
            if (!float.TryParse(outputParams[4], NumberStyles.Float, m_CultureInfo, out retval))
            {
                retval = 1.0f;
            }
            return retval;
        }

        public int[] GetSensorData()
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "";
            // Uses a fixed 10000 timeout instead of commandTimeout.
            outputParams = connection.ExecuteCommand(CMD_READSENSOR, strParams, 10000, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "GetSensorData failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }

            // Fills four ints from elements 3 to 6. int.TryParse stores 0 for an entry that does
            // not parse and its result is ignored, so a bad entry reads as 0. A reply shorter than
            // seven elements throws IndexOutOfRangeException.
            int[] ret = new int[4];
            // And convert the return values ...
            for (int i = 0; i < 4; i++)
                int.TryParse(outputParams[i + 3], out ret[i]);
            return ret;
        }

        public float GetSensorCal()
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "0";
            outputParams = connection.ExecuteCommand(CMD_SENSORCALIBRATOR, strParams, commandTimeout, 5);

            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "GetSensorCal failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            float fValue = 0.0f;
            // A reply that does not parse in m_CultureInfo returns 0.0 instead of throwing.
            if (!float.TryParse(outputParams[4], NumberStyles.Float, m_CultureInfo, out fValue))
            {
                fValue = 0.0f;
            }
            return fValue;
        }

        public void SetSensorCal(float val)
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "1," + val.ToString(m_CultureInfo);
            outputParams = connection.ExecuteCommand(CMD_SENSORCALIBRATOR, strParams, commandTimeout, 5);
            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "SetSensorCal failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
        }

        #region Reset and cal functions
        public void FactoryReset()
        {
            int dwRet;

            // CMD_RESETPARAMS is 1006 in this class and is sent with no arguments. Only the status
            // is checked.
            string strParams = "";
            outputParams = connection.ExecuteCommand(CMD_RESETPARAMS, strParams, commandTimeout, 5);
            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "FactoryReset failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
        }
        /// <summary>
        /// Success here is a status of 1, not 0: any other status, including 0, throws before
        /// ReceiveFile runs. The request uses a fixed 10000 timeout, and the file is then received
        /// into fileName with progressCallback reporting progress. The method returns 0 whenever it
        /// does not throw.
        /// </summary>
        public override uint GetLog(string fileName, IMTCConnection.FileTransferProgress progressCallback)
        {
            uint dwRet;

            // Send commands and read outputs
            string strParams = "1";
            outputParams = connection.ExecuteCommand(CMD_UPDATELOG, strParams, 10000, 5);
            dwRet = (uint)Int32.Parse(outputParams[2]);
            if (dwRet != 1)
            {
                string message = "Get log failed.";
                throw new MMSInteropException((int)dwRet, message, this.connection);
            }
            connection.ReceiveFile(fileName, progressCallback);
            return 0;
        }
        /// <summary>
        /// Sends the coefficient count, then two CMD_CALSETVALUES commands per coefficient, all
        /// with a 500 timeout. For dwValues {a, b, c} the sequence is "1,3", then "1,0,0,0" and
        /// "1,1,0,a", "1,0,1,1" and "1,1,1,b", "1,0,2,0" and "1,1,2,c". A failing status throws
        /// mid-loop, leaving earlier coefficients already sent. An empty array sends only "1,0",
        /// and the return is always 0 when nothing throws.
        /// </summary>
        public uint SetCalCoefs(double[] dwValues)
        {
            uint dwRet;
            string strParams = "1,";
            strParams += dwValues.Length;
            // Send commands and read outputs
            outputParams = connection.ExecuteCommand(CMD_CALADDVALUE, strParams, 500, 5);
            dwRet = (uint)Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "Setting cal order failed.";
                throw new MMSInteropException((int)dwRet, message, connection);
            }

            for (int i = 0; i < dwValues.Length; i++)
            {
                strParams = "1,0,";
                strParams += i;
                // Only index 1 gets 1 as the fourth field of its first command. Every other index
                // gets 0.
                if (i == 1) strParams += ",1";
                else strParams += ",0";

                outputParams = connection.ExecuteCommand(CMD_CALSETVALUES, strParams, 500, 5);
                // Pauses 100 ms after each command, before its status is checked. Each coefficient
                // therefore adds at least 200 ms, and the pause happens even when the command
                // failed.
                Thread.Sleep(100);
                dwRet = (uint)Int32.Parse(outputParams[2]);
                if (dwRet != 0)
                {
                    string message = "Setting cal coefficient top failed.";
                    throw new MMSInteropException((int)dwRet, message, connection);
                }
                // The second command of each pair is "1,1,<i>,<value>". The double is formatted
                // with m_CultureInfo, so the device always sees one decimal separator.
                strParams = "1,1,";
                strParams += i;
                strParams += ",";
                strParams += dwValues[i].ToString(m_CultureInfo);

                outputParams = connection.ExecuteCommand(CMD_CALSETVALUES, strParams, 500, 5);
                Thread.Sleep(100);
                dwRet = (uint)Int32.Parse(outputParams[2]);
                if (dwRet != 0)
                {
                    string message = "Setting cal coefficient bottom failed.";
                    throw new MMSInteropException((int)dwRet, message, connection);
                }
            }
            return 0;
        }

        /// <summary>
        /// MarshalAs U1 passes the bool as a single byte to unmanaged callers. enable becomes "1,1"
        /// and false becomes "1,0".
        /// </summary>
        public void SetCalMode([MarshalAs(UnmanagedType.U1)] bool enable)
        {
            int dwRet;
            // Send commands and read outputs
            string strParams;
            if (enable)
                strParams = "1,1";
            else strParams = "1,0";
            outputParams = connection.ExecuteCommand(CMD_CALENABLE, strParams, commandTimeout, 5);
            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "SetCalMode failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
        }

        /// <summary>
        /// The empty query is answered at element 4. Any non-zero integer there gives true and 0
        /// gives false, and the result is marshalled back as one byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetCalMode()
        {
            int dwRet;

            // Send commands and read outputs
            string strParams = "";
            outputParams = connection.ExecuteCommand(CMD_CALENABLE, strParams, commandTimeout, 5);
            dwRet = Int32.Parse(outputParams[2]);
            if (dwRet != 0)
            {
                string message = "GetCalMode failed.";
                throw new MMSInteropException(dwRet, message, this.connection);
            }
            byte bRet;

            if (Int32.Parse(outputParams[4]) == 0)
                bRet = 0;
            else bRet = 1;

            return (bRet != 0);
        }
        #endregion
    }
}
