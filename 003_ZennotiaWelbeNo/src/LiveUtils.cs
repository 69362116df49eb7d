/*
 * Gathers local and online revision data for the software and firmware. MyLocatorCtrl owns one
 * LiveUpdateInfo and exposes it through the getter-only SwInfo. CheckMyLocator fills in the server
 * revisions and release notes from an online MyLocatorConnection. GetLatestFirmware fills in the
 * local firmware revision from signed files under VMxxxDef.AppDataDir. Both methods write into
 * that shared object, so callers read SwInfo after calling them.
 */
using System;
using Zennotia.MyLocator;
using System.Windows.Forms;
using System.Net.NetworkInformation;

namespace Zennotia.WelbeNo
{
    /// <summary>
    /// Holds local and server revisions ad well as release notes
    /// </summary>
    public class LiveUpdateInfo
    {
        /// <summary>
        /// Firmware revisions are numbers made by VMxxxDef.GetVersionNumber from a file's version
        /// string, and they stay 0 until one is found.
        /// </summary>
        public uint fwServerRev;
        public uint fwLocalRev;
        /// <summary>
        /// Stays 0.0 until CheckMyLocator finds a matching software file.
        /// </summary>
        public Version swServerRev = new Version(0,0);
        public string swReleaseNotes = "";
        public string fwReleaseNotes = "";
    }

    public class MyLocatorCtrl
    {
        private LiveUpdateInfo swInfo = new LiveUpdateInfo();
        public LiveUpdateInfo SwInfo
        {
            get { return swInfo; }
        }

        /// <summary>
        /// Checks for online firmware and software
        /// </summary>
        /// <returns>
        /// Empty string if success,
        /// or Error string on failure
        /// </returns>
        public string CheckMyLocator()
        {
            string retVal = "";
            // Returns before any connection is opened, and SwInfo keeps its earlier values.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                retVal = "No network connection";
                return retVal;
            }
            MyLocatorConnection mylocator = new MyLocatorConnection();
            mylocator.Certificate = VMxxxDef.GetCertificate();
            // The same two-pattern array is reused for the firmware query by overwriting both
            // entries.
            string[] fileExtensions = new string[2];
            fileExtensions[0] = VMxxxDef.swName + "_*";
            fileExtensions[1] = "*.exe";
            try
            {
                mylocator.Open();
                MyLocFile[] files = mylocator.GetFiles(fileExtensions);
                if (files.Length > 0)
                {
                    // Only the first returned file is used, and the Version constructor throws on
                    // a malformed string.
                    swInfo.swServerRev = new Version(files[0].Version);
                    swInfo.swReleaseNotes = files[0].Description;
                }
                fileExtensions[0] = VMxxxDef.fwName + "_*";
                fileExtensions[1] = "*.bin";
                files = mylocator.GetFiles(fileExtensions);
                if (files.Length > 0) // If online file found
                {
                    // Gets its version and release notes
                    swInfo.fwServerRev = VMxxxDef.GetVersionNumber(files[0].Version);
                    swInfo.fwReleaseNotes = files[0].Description;
                }
            }
            catch
            {
                // Any exception, including a bad version string, gives this message, and fields
                // set before the failure keep their new values.
                retVal = "No Mylocator connection";
            }
            // Runs after both success and failure, but not after the early network return.
            mylocator.Close();
            return retVal;
        }

        /// <summary>
        /// Retrieves the locally seaved VM-XXX firmware and returns its LiveUpdate file
        /// </summary>
        /// <returns>
        /// MyLocFile or null if error.
        /// </returns>
        public MyLocFile GetLatestFirmware()
        {
            string[] fileExtensions = new string[2];
            fileExtensions[0] = VMxxxDef.fwName + "_*";
            fileExtensions[1] = "*.bin";
            FileSysReader flReader = new FileSysReader();
            flReader.Certificate = VMxxxDef.GetCertificate();
            flReader.Open(VMxxxDef.AppDataDir);
            MyLocFile[] files = flReader.GetFiles(fileExtensions);
            MyLocFile retVal = flReader.GetLatest(files);
            if (retVal != null)
            {
                flReader.VerifyFile(retVal);
                // A file failing the signature check is dropped, so the caller gets null and
                // fwLocalRev keeps its old value.
                if (retVal.HasValidSignature)
                {
                    swInfo.fwLocalRev = VMxxxDef.GetVersionNumber(retVal.Version);
                }
                else
                {
                    retVal = null;
                }
            }
            return retVal;
        }
    }
}
