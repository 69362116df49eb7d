using System.Linq;
using Zennotia.Common;

namespace Zennotia.MMSInterop
{
    /// <summary>
    /// Connection to a single instrument. The command classes issue every request through
    /// ExecuteCommand.
    /// </summary>
    public interface IMTCConnection
    {
        #region Delegates
        public delegate void FileTransferProgress(int totalBytes, int currentByteCount);
        public delegate void CalibrationProgress(int[] dataPoints);
        public delegate void SoftwareStatusUpdate(int Status);
        #endregion

        #region Properties

        int ConnectionTimeout
        {
            get;
            set;
        }

        MTConnectionState ConnectionState
        {
            get;
        }

        FileTransferProtocol FTPProtocol
        {
            get;
            set;
        }
        #endregion

        // All instances must implement the Open function
        #region Functions

        ConnectionError Open();
        /// <summary>
        /// Pair every successful Open with Close.
        /// </summary>
        void Close();

        ///<summary>
        ///To return a LANTEBEXCommand880C instance to the caller by connection instance
        ///</summary>
        LANTEBEXCommand880C CreateCommand();

        ///<summary>
        ///To return a LANTEBEXCommandi810 instance to the caller by connection instance
        ///</summary>
        LANTEBEXCommandi810 CreateCommandi810();

        ///<summary>
        ///To return a LANTEBEXCommandVM5x0 instance to the caller by connection instance
        ///</summary>
        LANTEBEXCommandVM5x0 CreateCommandVM5x0();

        ///<summary>
        ///To return a LANTEBEXCommandVM585 instance to the caller by connection instance
        ///</summary>
        LANTEBEXCommandVM585 CreateCommandVM585();

        ///<summary>
        ///To return a LANTEBEXCommandVM100 instance to the caller by connection instance
        ///</summary>
        LANTEBEXCommandVM100 CreateCommandVM100();

        ///<summary>
        ///To return a LANTEBEXCommandVM510 instance to the caller by connection instance
        ///</summary>
        LANTEBEXCommandVM510 CreateCommandVM510();

        ///<summary>
        ///To return a LANTEBEXCommandVM710 instance to the caller by connection instance
        ///</summary>
        LANTEBEXCommandVM710 CreateCommandVM710();

        ///<summary>
        ///To return a string[] to the caller by connection instance and command ID.
        ///</summary>
        string[] ExecuteCommand(ushort commandID, string inputParams, int commandTimeout, int numRetry);

        /// <summary>
        /// Returns a status code and passes the reply out, instead of returning the reply as
        /// ExecuteCommand does.
        /// </summary>
        uint vScan_ExecuteCommand(ushort commandID, string inputParams, int commandTimeout, int numRetry, out string[] outputParams);

        void SendFile(string fileName, FileTransferProgress progressCallback);

        /// <summary>
        /// To send a file to Product by specified file name.
        /// </summary>
        /// <param name="fileName">The specified file name.</param>
        /// <param name="progressCallback">The callback function to the caller.</param>
        /// <returns></returns>
        uint vScan_SendFile(string fileName, FileTransferProgress progressCallback);

        void ReceiveFile(string fileName, FileTransferProgress progressCallback);

        /// <summary>
        /// To receive a file from Product by specified file name.
        /// </summary>
        /// <param name="fileName">The specified file name.</param>
        /// <param name="progressCallback">The callback function to the caller.</param>
        /// <returns></returns>
        uint vScan_ReceiveFile(string fileName, FileTransferProgress progressCallback);

        #endregion
    }
}
