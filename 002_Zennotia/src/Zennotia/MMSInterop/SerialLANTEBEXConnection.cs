using System;
using System.IO;
using System.IO.Ports;
using System.Text;
using Zennotia.Common;

namespace Zennotia.MMSInterop
{
    /// <summary>
    /// A unit on a serial port (115200 8N1). Commands are ASCII lines ending "\r\n": the host
    /// sends "CMD,id,params" and the unit answers "RSP,id,status[,field...]". Files go as
    /// "PUT,name,count" and the bytes (answered "RSP,PUT,status"), and come as "GET,name",
    /// answered "DAT,name,count" and the bytes.
    /// </summary>
    public class SerialLANTEBEXConnection : IMTCConnection
    {
        private const int BlockSize = 1024;
        private SerialPort port;
        private readonly object portLock = new object();

        /// <summary>The serial port's name, e.g. COM3 or /dev/ttyUSB0.</summary>
        public string SerialDevice { get; set; }

        /// <summary>Milliseconds to wait for each reply; given to the command objects.</summary>
        public int ConnectionTimeout { get; set; } = 2000;

        public MTConnectionState ConnectionState
        {
            get { return port != null && port.IsOpen ? MTConnectionState.Open : MTConnectionState.Closed; }
        }

        public FileTransferProtocol FTPProtocol { get; set; }

        public ConnectionError Open()
        {
            try
            {
                port = new SerialPort(SerialDevice, 115200, Parity.None, 8, StopBits.One);
                port.Open();
                port.DiscardInBuffer();
                return ConnectionError.NoError;
            }
            catch (Exception)
            {
                port = null;
                return ConnectionError.OpenFailed;
            }
        }

        public void Close()
        {
            if (port != null)
            {
                port.Close();
                port = null;
            }
        }

        private T Bind<T>(T command) where T : LantebexInterface
        {
            command.connection = this;
            command.commandTimeout = ConnectionTimeout;
            return command;
        }

        public LANTEBEXCommand880C CreateCommand() { return Bind(new LANTEBEXCommand880C()); }
        public LANTEBEXCommandi810 CreateCommandi810() { return Bind(new LANTEBEXCommandi810()); }
        public LANTEBEXCommandVM5x0 CreateCommandVM5x0() { return Bind(new LANTEBEXCommandVM5x0()); }
        public LANTEBEXCommandVM585 CreateCommandVM585() { return Bind(new LANTEBEXCommandVM585()); }
        public LANTEBEXCommandVM100 CreateCommandVM100() { return Bind(new LANTEBEXCommandVM100()); }
        public LANTEBEXCommandVM510 CreateCommandVM510() { return Bind(new LANTEBEXCommandVM510()); }
        public LANTEBEXCommandVM710 CreateCommandVM710() { return Bind(new LANTEBEXCommandVM710()); }

        /// <summary>
        /// Sends the command and returns the reply split on ','. Without a reply within
        /// commandTimeout the command is sent again, numRetry times, then MMSInteropException
        /// (E_TIMEOUT) is thrown.
        /// </summary>
        public string[] ExecuteCommand(ushort commandID, string inputParams, int commandTimeout, int numRetry)
        {
            lock (portLock)
            {
                for (int attempt = 0; attempt <= numRetry; attempt++)
                {
                    port.DiscardInBuffer();
                    WriteLine("CMD," + commandID + "," + inputParams);
                    DateTime deadline = DateTime.Now.AddMilliseconds(commandTimeout);
                    string line;
                    while ((line = ReadLine(deadline)) != null)
                    {
                        if (line.StartsWith("RSP," + commandID + ","))
                            return line.Split(',');
                    }
                }
                throw new MMSInteropException((int)LANTEBEXCommand880C.E_ERROR.E_TIMEOUT, "No reply to command " + commandID + ".", this);
            }
        }

        public uint vScan_ExecuteCommand(ushort commandID, string inputParams, int commandTimeout, int numRetry, out string[] outputParams)
        {
            try
            {
                outputParams = ExecuteCommand(commandID, inputParams, commandTimeout, numRetry);
                return (uint)Int32.Parse(outputParams[2]);
            }
            catch (MMSInteropException e)
            {
                outputParams = null;
                return (uint)e.ErrorCode;
            }
        }

        /// <summary>
        /// Sends the file in blocks, reporting progress(total, sent) after each, then waits for the
        /// unit's status.
        /// </summary>
        public void SendFile(string fileName, IMTCConnection.FileTransferProgress progressCallback)
        {
            byte[] data = File.ReadAllBytes(fileName);
            lock (portLock)
            {
                port.DiscardInBuffer();
                WriteLine("PUT," + Path.GetFileName(fileName) + "," + data.Length);
                for (int sent = 0; sent < data.Length; )
                {
                    int count = Math.Min(BlockSize, data.Length - sent);
                    port.Write(data, sent, count);
                    sent += count;
                    if (progressCallback != null) progressCallback(data.Length, sent);
                }
                string[] reply = ReadReply("RSP,PUT,", "SendFile");
                int status = Int32.Parse(reply[2]);
                if (status != 0)
                    throw new MMSInteropException(status, "SendFile failed.", this);
            }
        }

        public uint vScan_SendFile(string fileName, IMTCConnection.FileTransferProgress progressCallback)
        {
            try
            {
                SendFile(fileName, progressCallback);
                return 0;
            }
            catch (MMSInteropException e)
            {
                return (uint)e.ErrorCode;
            }
        }

        /// <summary>
        /// Asks the unit for the file of that name and writes it to fileName, reporting
        /// progress(total, received) after each block.
        /// </summary>
        public void ReceiveFile(string fileName, IMTCConnection.FileTransferProgress progressCallback)
        {
            lock (portLock)
            {
                port.DiscardInBuffer();
                WriteLine("GET," + Path.GetFileName(fileName));
                string[] reply = ReadReply("DAT,", "ReceiveFile");
                int total = Int32.Parse(reply[2]);
                byte[] data = new byte[total];
                // Each block must arrive within the timeout.
                port.ReadTimeout = ConnectionTimeout;
                for (int received = 0; received < total; )
                {
                    received += port.Read(data, received, Math.Min(BlockSize, total - received));
                    if (progressCallback != null) progressCallback(total, received);
                }
                File.WriteAllBytes(fileName, data);
            }
        }

        public uint vScan_ReceiveFile(string fileName, IMTCConnection.FileTransferProgress progressCallback)
        {
            try
            {
                ReceiveFile(fileName, progressCallback);
                return 0;
            }
            catch (MMSInteropException e)
            {
                return (uint)e.ErrorCode;
            }
            catch (TimeoutException)
            {
                return (uint)LANTEBEXCommand880C.E_ERROR.E_TIMEOUT;
            }
        }

        /// <summary>
        /// Waits for a line starting with prefix; a unit that cannot serve the transfer answers
        /// "RSP,GET,status" or "RSP,PUT,status" instead, which is thrown with its status.
        /// </summary>
        private string[] ReadReply(string prefix, string what)
        {
            DateTime deadline = DateTime.Now.AddMilliseconds(ConnectionTimeout);
            string line;
            while ((line = ReadLine(deadline)) != null)
            {
                string[] fields = line.Split(',');
                if (line.StartsWith(prefix))
                    return fields;
                if (fields.Length > 2 && fields[0] == "RSP")
                    throw new MMSInteropException(Int32.Parse(fields[2]), what + " failed.", this);
            }
            throw new MMSInteropException((int)LANTEBEXCommand880C.E_ERROR.E_TIMEOUT, what + ": no reply.", this);
        }

        private void WriteLine(string line)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(line + "\r\n");
            port.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Reads one line byte by byte, so that the bytes after it stay unread; null when the
        /// deadline passes first.
        /// </summary>
        private string ReadLine(DateTime deadline)
        {
            StringBuilder line = new StringBuilder();
            while (true)
            {
                int wait = (int)(deadline - DateTime.Now).TotalMilliseconds;
                if (wait <= 0) return null;
                port.ReadTimeout = wait;
                int b;
                try
                {
                    b = port.ReadByte();
                }
                catch (TimeoutException)
                {
                    return null;
                }
                if (b == '\n')
                    return line.ToString().TrimEnd('\r');
                line.Append((char)b);
            }
        }
    }
}
