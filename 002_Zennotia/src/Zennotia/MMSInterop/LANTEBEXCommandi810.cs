/*
 * Wraps numbered device commands for an i810 unit: each public method builds a parameter string
 * and sends it through the inherited connection with a command code, a timeout and a fixed count
 * of 5. It then parses the string array that comes back. Every reply is handled the same way: it
 * is stored in the inherited outputParams, element 2 is parsed as a status, and any non-zero
 * status raises MMSInteropException carrying that status and the connection. Most settings share
 * one code for get and set; "0" asks for the value and "1,value" writes it. Replies read values
 * from element 3, 4 or 5 depending on the command.
 */
using System;
using System.Threading;

namespace Zennotia.MMSInterop
{
	public class LANTEBEXCommandi810 :LantebexInterface
	{		

#region Interface Commands

		/// <summary>
		/// Returns the unsigned integer in reply element 3; Int32.Parse on element 2 and
		/// UInt32.Parse on element 3 both throw FormatException if the reply text is not numeric.
		/// </summary>
		public UInt32 GetSoftwareRev()
		{
			int Status;
			String CommandParam=""; 
			
			// Assigning to outputParams before the status check means the raw reply of the last
			// command stays readable after a failure as well as after a success.
			String[] responseVariables = connection.ExecuteCommand(1001,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "GetSoftwareRev failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
			return UInt32.Parse(outputParams[3]);
		}

		/// <summary>
		/// Collapses the device's answer into two values: a reply field of exactly 1 returns 2, and
		/// every other number (for example 0 or 5) returns 1.
		/// </summary>
		public UInt32 GetBootLocation()
		{
 			UInt32 val;
			int Status;
			String CommandParam="";
			String[] responseVariables = connection.ExecuteCommand(1101, CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status = Int32.Parse(responseVariables[2]);
			if (Status == 0)
			{
				val = 1;
				if (UInt32.Parse(outputParams[3]) == 1)
				{
					val = 2;
				}
				return val;
			}
			else
			{
				String ErrStr;
				ErrStr = "GetBootLocation.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
		}

		/// <summary>
		/// Returns reply element 3 as text, unparsed, so whatever the device sends there reaches
		/// the caller unchanged.
		/// </summary>
		public string GetDeviceName()
		{
			int Status;
			String CommandParam="";
			
			String[] responseVariables = connection.ExecuteCommand(1006,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "GetDeviceName failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
			return outputParams[3];
		}


		/// <summary>
		/// Sends "0" to the shared code 1004 to read the type; the answer sits in element 4, one
		/// slot later than commands that take no parameter.
		/// </summary>
		public Int32 GetDeviceType()
		{
			int Status;
			String CommandParam="0";
			
			String[] responseVariables = connection.ExecuteCommand(1004,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "GetDeviceType failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
			return Int32.Parse(outputParams[4]);
		}

		/// <summary>
		/// Uses the same code as GetDeviceType with "1," prefixed, so type 7 becomes the parameter
		/// "1,7"; the returned element 4 is passed back to the caller unchanged.
		/// </summary>
		public Int32 SetDeviceType(Int32 type)
		{
			int Status;
			String CommandParam="1," + type;
			
			String[] responseVariables = connection.ExecuteCommand(1004,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SetDeviceType failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
			return Int32.Parse(outputParams[4]); 
		}

		/// <summary>
		/// Reads the serial text from element 4 of code 1005 and returns it as a string, without
		/// numeric parsing.
		/// </summary>
		public string GetSerialString()
		{
			int Status;
			String CommandParam="0";
			
			String[] responseVariables = connection.ExecuteCommand(1005,CommandParam,commandTimeout,5);
			outputParams = responseVariables; 
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "GetSerialString failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
			return outputParams[4];
		}

		/// <summary>
		/// Appends the caller's text directly after "1,", so "AB12" is sent as "1,AB12"; the reply
		/// is only checked for status.
		/// </summary>
		public void SetSerialString( string sn)
		{
			int Status;
			String CommandParam="1," + sn;
			
			String[] responseVariables = connection.ExecuteCommand(1005,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SetSerialNumber failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
 		}

		/// <summary>
		/// Parses element 4 with m_CultureInfo so the decimal separator matches the format used
		/// when writing the volume; a value that fails to parse is returned as 0 rather than
		/// throwing.
		/// </summary>
		public float GetSoundVolume()
		{
			float Float_val;
			int Status;
			String CommandParam="";
			
			String[] responseVariables = connection.ExecuteCommand(1411,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
   			Status =Int32.Parse(responseVariables[2]);
			if (Status != 0)
			{
				String ErrStr;
				ErrStr = "GetSoundVolume failed.";
				throw new MMSInteropException(Status,  ErrStr, connection);
			}
			Float_val = 0;
			if (!Single.TryParse(outputParams[4],System.Globalization.NumberStyles.Float,m_CultureInfo, out Float_val))
				Float_val = 0;		
			return Float_val;
		}
		
		/// <summary>
		/// Formats the float with m_CultureInfo before sending, so a volume of 2.5 is sent with
		/// that culture's separator; the returned float is the parsed element 4, or 0 if it does
		/// not parse.
		/// </summary>
		public float SetSoundVolume( float volume)
		{
			float Float_val;
			int Status;
			String CommandParam="1," + volume.ToString(m_CultureInfo);
			
			String[] responseVariables = connection.ExecuteCommand(1411,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
   			Status =Int32.Parse(responseVariables[2]);
			if (Status != 0)
			{
				String ErrStr;
				ErrStr = "SetSoundVolume failed.";
				throw new MMSInteropException(Status,  ErrStr, connection);
			}
			Float_val = 0;
			if (!Single.TryParse(outputParams[4],System.Globalization.NumberStyles.Float,m_CultureInfo, out Float_val))
				Float_val = 0;		
			return Float_val;
		}
		
		/// <summary>
		/// Formats the integer with the current thread culture via ToString(), unlike the float
		/// setters that use m_CultureInfo.
		/// </summary>
		public void SetAutoOff( Int32 time)
		{
			int Status;
			String CommandParam="1," + time.ToString();
			
			String[] responseVariables = connection.ExecuteCommand(1410,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SetAutoOff failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
		}

		/// <summary>
		/// Reads the stored value from element 4 with Int32.Parse, which throws on non-numeric
		/// text, unlike the TryParse used for float replies.
		/// </summary>
		public Int32 GetAutoOff()
		{
			int Status;
			String CommandParam="0";
			
			String[] responseVariables = connection.ExecuteCommand(1410,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "GetAutoOff failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
			return Int32.Parse(outputParams[4]);
		}

		/// <summary>
		/// Writes through code 1412 with the "1,value" form; nothing is returned, and success means
		/// only that the status was 0.
		/// </summary>
		public void SetUnitSystem( Int32 val)
		{
			int Status;
			String CommandParam="1," + val.ToString();
			
			String[] responseVariables = connection.ExecuteCommand(1412,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SetUnitSystem failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
		}

		/// <summary>
		/// Counterpart of SetUnitSystem on the same code, sending "0" and returning element 4.
		/// </summary>
		public Int32 GetUnitSystem()
		{
			int Status;
			String CommandParam="0";
			
			String[] responseVariables = connection.ExecuteCommand(1412,CommandParam,commandTimeout,5);
			outputParams = responseVariables;   
 			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "GetUnitSystem failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
			return Int32.Parse(outputParams[4]);
		}

		/// <summary>
		/// Same "1,value" write pattern as the other settings, on code 1413.
		/// </summary>
		public void SetCompassStyle(Int32 val)
		{
			int Status;
			String CommandParam="1," + val.ToString();
			
			String[] responseVariables = connection.ExecuteCommand(1413,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SetCompassStyle failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
		}

		/// <summary>
		/// Reads code 1413 with "0"; element 4 holds the value.
		/// </summary>
		public Int32 GetCompassStyle()
		{
			int Status;
			String CommandParam="0";
			
			String[] responseVariables = connection.ExecuteCommand(1413,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "GetCompassStyle failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
			return Int32.Parse(outputParams[4]);
		}

		/// <summary>
		/// Write half of the code 1414 pair; the value is sent as given, with no range check on
		/// this side.
		/// </summary>
		public void SetFSMapping( Int32 val)
		{
			int Status;
			String CommandParam="1," + val.ToString();
			
			String[] responseVariables = connection.ExecuteCommand(1414,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SetFSMapping failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
		}

		/// <summary>
		/// Read half of the code 1414 pair, returning element 4.
		/// </summary>
		public Int32 GetFSMapping()
		{
			int Status;
			String CommandParam="0";
			
			String[] responseVariables = connection.ExecuteCommand(1414,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "GetFSMapping failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
			return Int32.Parse(outputParams[4]);
		}

		/// <summary>
		/// Writes the integer to code 1415 with the "1,value" form.
		/// </summary>
		public void SetSoilComp( Int32 val)
		{
			int Status;
			String CommandParam="1," + val.ToString();
			
			String[] responseVariables = connection.ExecuteCommand(1415,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SetSoilComp failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
		}

		/// <summary>
		/// Reads code 1415 with "0" and returns element 4.
		/// </summary>
		public Int32 GetSoilComp()
		{
			int Status;
			String CommandParam="0";
			
			String[] responseVariables = connection.ExecuteCommand(1415,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "GetSoilComp failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
			return Int32.Parse(outputParams[4]);
		}

		/// <summary>
		/// Sends the integer unscaled, so 3300 is sent as "1,3300".
		/// </summary>
		public void SetBackLightmV( Int32 val)
		{
			int Status;
			String CommandParam="1," + val.ToString();
			
			String[] responseVariables = connection.ExecuteCommand(1416,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SetBackLightmV failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
		}

		/// <summary>
		/// Reads code 1416 back with "0"; element 4 holds the stored number.
		/// </summary>
		public Int32 GetBackLightmV()
		{
			int Status;
			String CommandParam="0";
			
			String[] responseVariables = connection.ExecuteCommand(1416,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "GetBackLightmV failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
			return Int32.Parse(outputParams[4]);
		}

		/// <summary>
		/// Takes no parameter and so reads its value from element 3 rather than 4, like the other
		/// parameterless queries.
		/// </summary>
		public Int32 GetBackLightLevel()
		{
			int Status;
			String CommandParam="";
			
			String[] responseVariables = connection.ExecuteCommand(1417,CommandParam,commandTimeout,5);
			outputParams = responseVariables;   
 			Status =Int32.Parse( responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "GetBackLightLevel failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
			return  Int32.Parse(outputParams[3]);
		}

		/// <summary>
		/// Sends code 1008 with an empty parameter and returns nothing; FactoryReset below sends
		/// the identical command.
		/// </summary>
		public void PresetState()
		{
			int Status;
			String CommandParam="";
			
			String[] responseVariables = connection.ExecuteCommand(1008,CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "PresetState failed.";
				throw new MMSInteropException(Status, ErrStr, connection);
			}
		}
#endregion
#region i810 Specific

		/// <summary>
		/// Uses a fixed 10000 timeout instead of commandTimeout, and reads four consecutive floats
		/// from reply elements 3 to 6 into a new array.
		/// </summary>
		public float[] GetChannelData()
		{
			int Status;
			float[] val = new float[4];
			String CommandParam="";
			
			String[] responseVariables = connection.ExecuteCommand(3003, CommandParam,10000,5);
			outputParams = responseVariables;
 			Status =Int32.Parse( responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "GeChannelData failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
			// Each slot is parsed on its own, so one unparsable field becomes 0 without affecting
			// the others; a reply shorter than seven elements throws IndexOutOfRangeException.
			for (int i=0; i<4; i++)
			{
				if (!Single.TryParse(outputParams[i+3],System.Globalization.NumberStyles.Float,m_CultureInfo,out val[i]))
					val[i]=0;
			}
			return val;
		}

		/// <summary>
		/// Returns element 4 as an integer, or 0 when it is not a valid integer, so a genuine 0 and
		/// a parse failure look the same to the caller.
		/// </summary>
		public int SetCalMode(int val)
		{
			int Status;
			int ret_val;
			String CommandParam="1," + val;
			
			String[] responseVariables = connection.ExecuteCommand(9000, CommandParam,commandTimeout,5);
			outputParams = responseVariables;   
 			Status = Int32.Parse(responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SetCalMode failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
			ret_val = 0;
			if (Int32.TryParse(outputParams[4],out ret_val ))		
				return ret_val;
			else
				return 0;					
		}

		/// <summary>
		/// Sends code 9009 with no parameter; only the status is checked.
		/// </summary>
		public void  SaveCalData()
		{
			int Status;
			String CommandParam="";
			
			String[] responseVariables = connection.ExecuteCommand(9009, CommandParam,commandTimeout,5);
			outputParams = responseVariables;
 			Status =Int32.Parse( responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SaveCalData failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
		}

		/// <summary>
		/// Unlike the other setters, the value is sent bare, without the "1," prefix, so 2 is sent
		/// as "2", and the answer is read from element 3.
		/// </summary>
		public int SelectAnts( int val)
		{
			int Status;
			int ret_val;
			String CommandParam="" + val;
			
			String[] responseVariables = connection.ExecuteCommand(9001, CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse( responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SelectAnts failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
			ret_val=0;
			if (Int32.TryParse(outputParams[3],out ret_val ))		
				return ret_val;
			else
				return 0;					
		}

		/// <summary>
		/// Formats and parses with m_CultureInfo so the same separator is used in both directions;
		/// the return is the device's echoed element 4, or 0 if unparsable.
		/// </summary>
		public float SetFrequency( float val)
		{
		
			int Status;
			float val_ret = 0;
			String CommandParam="1," + val.ToString(m_CultureInfo);
			
			String[] responseVariables = connection.ExecuteCommand(9002, CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse( responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SetFrequency failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
			val_ret=0;
			if (!Single.TryParse(outputParams[4],System.Globalization.NumberStyles.Float,m_CultureInfo,out val_ret ))	
				val_ret=0;		
			return val_ret;
		}

		/// <summary>
		/// Returns the integer in element 4, falling back to 0 if it does not parse.
		/// </summary>
		public Int32 SetTrackingChannel( Int32 val)
		{
			int Status;
			int ret_val;
			String CommandParam="1," + val;
			
			String[] responseVariables = connection.ExecuteCommand(9003, CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse( responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SetTrackingChannel failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
			ret_val=0;
			if (Int32.TryParse( outputParams[4] ,out ret_val))		
				return ret_val;
			else
				return 0;			
		}

		/// <summary>
		/// Blocks the calling thread for 3000 ms after a successful reply before returning; on a
		/// non-zero status the exception is thrown first and no wait occurs.
		/// </summary>
		public Int32 SetAGCCode( Int32 val)
		{
			int Status;
			int ret_val;
			String CommandParam="1," + val;
			
			String[] responseVariables = connection.ExecuteCommand(9004, CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse( responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SetAGCCode failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
			ret_val=0;
			if (!Int32.TryParse( outputParams[4] ,out ret_val))					
				ret_val = 0;
			// Placed after parsing, so the returned value is already fixed; callers on a UI thread
			// will freeze for these three seconds.
			Thread.Sleep(3000);
			return ret_val;			
		}

		/// <summary>
		/// Same float round trip as SetFrequency on code 9005, returning the echoed element 4 or 0.
		/// </summary>
		public float SetAverageTime( float val)
		{
 			int Status;
			float val_ret = 0;
			String CommandParam="1," + val.ToString(m_CultureInfo);
			
			String[] responseVariables = connection.ExecuteCommand(9005, CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse( responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SetAverageTime failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
			val_ret=0;
			if (!Single.TryParse( outputParams[4],System.Globalization.NumberStyles.Float,m_CultureInfo,out val_ret ))			
				val_ret=0;
			return val_ret;
		}

		/// <summary>
		/// Mirrors GetChannelData on code 9006: fixed 10000 timeout, four floats from elements 3 to
		/// 6, each defaulting to 0 if unparsable.
		/// </summary>
		public float[] GetSensorData()
		{
			int Status;
			float[] val = new float[4];
			String CommandParam="";
			
			String[] responseVariables = connection.ExecuteCommand(9006, CommandParam,10000,5);
			outputParams = responseVariables;
			Status =Int32.Parse( responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "GetSensorData failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
			for (int i=0; i<4; i++)
			{
				if (!Single.TryParse(outputParams[i+3],System.Globalization.NumberStyles.Float,m_CultureInfo,out val[i]))
					val[i]=0;
			}
			return val;
		}

		/// <summary>
		/// Writes the calibration with "1,value" on code 9010; GetFreqCal reads the same code with
		/// an empty parameter rather than "0".
		/// </summary>
		public float SetFreqCal( float val)
		{
			int Status;
			float val_ret;
			String CommandParam="1," + val.ToString(m_CultureInfo);
			
			String[] responseVariables = connection.ExecuteCommand(9010, CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(  responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SetFreqCal failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
			val_ret=0;
			if (!Single.TryParse(outputParams[4],System.Globalization.NumberStyles.Float,m_CultureInfo,out val_ret ))		
				val_ret=0;		
			return val_ret;
		}

		/// <summary>
		/// Sends an empty parameter yet still reads element 4, the slot used by the "0"/"1" style
		/// commands.
		/// </summary>
		public float GetFreqCal()
		{
			int Status;
			float val_ret;
			String CommandParam="";
			
			String[] responseVariables = connection.ExecuteCommand(9010, CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse( responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "GetFreqCal failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
			val_ret=0;
			if (!Single.TryParse(outputParams[4],System.Globalization.NumberStyles.Float,m_CultureInfo,out val_ret ))		
				val_ret=0;		
			return val_ret;
		}

		/// <summary>
		/// Writes code 9011 using the same "1,value" form and culture as the other float setters.
		/// </summary>
		public float SetAntSenCal( float val)
		{
			int Status;
			float val_ret;
			String CommandParam="1," + val.ToString(m_CultureInfo);
			
			String[] responseVariables = connection.ExecuteCommand(9011, CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(  responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SetAntSenCal failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
			val_ret=0;
			if (!Single.TryParse(outputParams[4],System.Globalization.NumberStyles.Float,m_CultureInfo,out val_ret ))		
				val_ret=0;		
			return val_ret;
		}

		/// <summary>
		/// Reads code 9011 with an empty parameter, returning element 4 parsed with m_CultureInfo
		/// or 0.
		/// </summary>
		public float GetAntSenCal()
		{
			int Status;
			float val_ret;
			String CommandParam="";
			
			String[] responseVariables = connection.ExecuteCommand(9011, CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(  responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "GetAntSenCal failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
			val_ret=0;
			if (!Single.TryParse(outputParams[4],System.Globalization.NumberStyles.Float,m_CultureInfo,out val_ret ))		
				val_ret=0;		
			return val_ret;
		}

		/// <summary>
		/// Float write on code 9020; the returned value is whatever the device echoes in element 4.
		/// </summary>
		public float SetCurrentCal( float val)
		{
			int Status;
			float val_ret;
			String CommandParam="1," + val.ToString(m_CultureInfo);
			
			String[] responseVariables = connection.ExecuteCommand(9020, CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(  responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "SetCurrentCal failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
			val_ret=0;
			if (!Single.TryParse(outputParams[4],System.Globalization.NumberStyles.Float,m_CultureInfo,out val_ret ))		
				val_ret=0;		
			return val_ret;
		}

		/// <summary>
		/// Read counterpart on code 9020 with an empty parameter; a parse failure yields 0.
		/// </summary>
		public float GetCurrentCal()
		{
			int Status;
			float val_ret;
			String CommandParam="";
			
			String[] responseVariables = connection.ExecuteCommand(9020, CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(  responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "GetCurrentCal failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
			val_ret=0;
			if (!Single.TryParse(outputParams[4],System.Globalization.NumberStyles.Float,m_CultureInfo,out val_ret ))		
				val_ret=0;		
			return val_ret;
		}
		
		/// <summary>
		/// Selects the command code from the sensor index: nSensor 0 to 5 maps to codes 9012 to
		/// 9017, so nSensor 3 sends code 9015 with "0," plus agc.
		/// </summary>
		public float GetSensorCal( int nSensor, int agc )
		{
			int Status;
			float val_ret = 0;
			String CommandParam="0," + agc;
			// Out-of-range indexes send nothing and return 0, which is indistinguishable from a
			// stored 0.
			if ((nSensor >=0) && (nSensor <= 5))
			{
				String[] responseVariables = connection.ExecuteCommand((UInt16)(9012 + nSensor), CommandParam,commandTimeout,5);
				outputParams = responseVariables;
				Status =Int32.Parse(  responseVariables[2]);
				if (Status!=0)
				{
					String ErrStr;
					ErrStr = "GetSensorCal failed.";
					throw new MMSInteropException(Status,ErrStr, connection);
				}
				val_ret=0;
				// This reply carries the value in element 5, one slot later because the agc
				// argument adds a field.
				if (!Single.TryParse(outputParams[5],System.Globalization.NumberStyles.Float,m_CultureInfo,out val_ret ))		
					val_ret=0;		
			}
			return val_ret;
		}
		
		/// <summary>
		/// Builds "1,agc,value", so agc 2 and 1.5 become "1,2,1.5" in the m_CultureInfo format,
		/// sent to code 9012 plus nSensor.
		/// </summary>
		public float SetSensorCal( int nSensor, int  agc, float val)
		{
			int Status;
			float val_ret =0;
			String CommandParam="1," + agc + "," + val.ToString(m_CultureInfo);
			// An nSensor outside 0 to 5 skips the call silently and returns 0 without any
			// exception.
			if ((nSensor >=0) && (nSensor <= 5))
			{				
				String[] responseVariables = connection.ExecuteCommand((UInt16)(9012 + nSensor), CommandParam,commandTimeout,5);
				outputParams = responseVariables;
				Status =Int32.Parse(  responseVariables[2]);
				if (Status!=0)
				{
					String ErrStr;
					ErrStr = "SetSensorCal failed.";
					throw new MMSInteropException(Status,ErrStr, connection);
				}
				val_ret=0;
				// Returns element 5, parsed with m_CultureInfo, or 0 if it does not parse.
				if (!Single.TryParse(outputParams[5],System.Globalization.NumberStyles.Float,m_CultureInfo,out val_ret ))		
					val_ret=0;					
			}
			return val_ret;
		}
#endregion
#region Restore System		
		/// <summary>
		/// Shares code 1400 with ResetCalibration; only the parameter differs, "2" here and "1"
		/// there.
		/// </summary>
		public void ResetSystem()
		{
			int Status;
			String CommandParam="2";
			
			String[] responseVariables = connection.ExecuteCommand(1400, CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(  responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "ResetSystem failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
		}
		
		/// <summary>
		/// Sends "1" on code 1400; changing this digit would select the other reset action.
		/// </summary>
		public void ResetCalibration()
		{
			int Status;
			String CommandParam="1";
			
			String[] responseVariables = connection.ExecuteCommand(1400, CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(  responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "ResetCalibration failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
		}
		
		/// <summary>
		/// Sends exactly the same code 1008 with an empty parameter as PresetState, so both methods
		/// have identical effect from this side.
		/// </summary>
		public void FactoryReset()
		{
			int Status;
			String CommandParam="";
			
			String[] responseVariables = connection.ExecuteCommand(1008, CommandParam,commandTimeout,5);
			outputParams = responseVariables;
			Status =Int32.Parse(  responseVariables[2]);
			if (Status!=0)
			{
				String ErrStr;
				ErrStr = "FactoryReset failed.";
				throw new MMSInteropException(Status,ErrStr, connection);
			}
		}
#endregion		
	}
}
