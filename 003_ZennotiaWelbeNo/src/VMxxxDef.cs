using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace Zennotia.WelbeNo
{
    /// <summary>
    /// What the running program is: set by its main form, read by the shared controls.
    /// </summary>
    public static class VMxxxDef
    {
        public static string swName = "";
        public static string swDescription = "";
        public static string fwName = "";
        public static string dirName = "";
        public static int maxFirmwareSize;
        public static int maxSplashSize;
        /// <summary>0 gives every control, higher levels lock or hide some.</summary>
        public static int runLevel;
        public static Version swVersion = new Version(0, 0);

        /// <summary>Per-user application data/Zennotia/dirName/, ending with a separator.</summary>
        public static string AppDataDir = "";
        /// <summary>temp/dirName/, ending with a separator.</summary>
        public static string TempDir = "";

        public static void SetAppRev(Version version)
        {
            swVersion = version;
        }

        /// <summary>Sets and creates AppDataDir and TempDir for dirName.</summary>
        public static void Init()
        {
            AppDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Zennotia", dirName) + Path.DirectorySeparatorChar;
            TempDir = Path.Combine(Path.GetTempPath(), dirName) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(AppDataDir);
            Directory.CreateDirectory(TempDir);
        }

        public static void EmptyTempDir()
        {
            if (!Directory.Exists(TempDir)) return;
            foreach (string file in Directory.GetFiles(TempDir))
                File.Delete(file);
        }

        /// <summary>The update-signing certificate, MyLocator.cer beside the program.</summary>
        public static X509Certificate2 GetCertificate()
        {
            return new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MyLocator.cer"));
        }

        /// <summary>"1.0589" gives 10589.</summary>
        public static uint GetVersionNumber(string version)
        {
            string[] parts = version.Split('.');
            return UInt32.Parse(parts[0]) * 10000 + UInt32.Parse(parts[1]);
        }

        /// <summary>10589 gives "1.0589".</summary>
        public static string GetVersionString(uint version)
        {
            return (version / 10000) + "." + (version % 10000).ToString("D4");
        }
    }
}
