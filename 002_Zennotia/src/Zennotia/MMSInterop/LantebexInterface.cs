using System.Globalization;

namespace Zennotia.MMSInterop
{
    /// <summary>
    /// Base of every command class. The connection that creates a command object binds it to
    /// itself and gives it its timeout.
    /// </summary>
    public class LantebexInterface
    {
        protected internal IMTCConnection connection;
        protected internal int commandTimeout;
        protected string[] outputParams;
        protected CultureInfo m_CultureInfo = CultureInfo.InvariantCulture;

        /// <summary>
        /// The software revision the unit reports at reply index 3, e.g. 10589 for v1.0589.
        /// </summary>
        public virtual uint GetSoftwareRev()
        {
            outputParams = connection.ExecuteCommand(1001, "", commandTimeout, 5);
            int status = int.Parse(outputParams[2]);
            if (status != 0)
                throw new MMSInteropException(status, "GetSoftwareRev failed.", connection);
            return uint.Parse(outputParams[3]);
        }

        /// <summary>
        /// The boot page: 2 when the unit reports 1, else 1.
        /// </summary>
        public virtual uint GetBootLocation()
        {
            outputParams = connection.ExecuteCommand(1101, "", commandTimeout, 5);
            int status = int.Parse(outputParams[2]);
            if (status != 0)
                throw new MMSInteropException(status, "GetBootLocation failed.", connection);
            return uint.Parse(outputParams[3]) == 1 ? 2u : 1u;
        }

        /// <summary>
        /// Receives the unit's log into fileName.
        /// </summary>
        public virtual uint GetLog(string fileName, IMTCConnection.FileTransferProgress progressCallback)
        {
            connection.ReceiveFile(fileName, progressCallback);
            return 0;
        }

        public void UploadFirmware(string fileName, IMTCConnection.FileTransferProgress progressCallback)
        {
            connection.SendFile(fileName, progressCallback);
        }

        public void UploadSplash(string fileName, IMTCConnection.FileTransferProgress progressCallback)
        {
            connection.SendFile(fileName, progressCallback);
        }
    }
}
