using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace Zennotia.MyLocator
{
    /// <summary>
    /// Firmware image files, signed by their .sig sidecar.
    /// </summary>
    public static class Firmware
    {
        /// <summary>
        /// Verifies the file against path.sig and writes its payload into outDir; returns the new
        /// path, or "" when the file is missing or does not verify.
        /// </summary>
        public static string DecodeFile(string path, string outDir, X509Certificate2 certificate)
        {
            if (!File.Exists(path) || !File.Exists(path + ".sig")) return "";
            byte[] data = File.ReadAllBytes(path);
            if (!Signature.IsValid(certificate, data, File.ReadAllBytes(path + ".sig"))) return "";
            string decoded = Path.Combine(outDir, Path.GetFileName(path));
            WriteFile(decoded, data);
            return decoded;
        }

        public static void WriteFile(string path, byte[] data)
        {
            File.WriteAllBytes(path, data);
        }
    }
}
