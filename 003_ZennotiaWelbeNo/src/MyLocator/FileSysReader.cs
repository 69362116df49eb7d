/*
 * Reads update files from a folder chosen by Open: GetFiles loads each file whose name matches all
 * patterns, with its .sig and .txt sidecars when present, GetLatest picks the highest version, and
 * VerifyFile checks a file against Certificate, which must be set first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Zennotia.MyLocator
{
    /// <summary>
    /// Update files kept in a local folder.
    /// </summary>
    public class FileSysReader
    {
        public X509Certificate2 Certificate;
        private string directory;

        public void Open(string directory)
        {
            this.directory = directory;
        }

        /// <summary>The files whose names match every pattern, with their sidecars.</summary>
        public MyLocFile[] GetFiles(string[] patterns)
        {
            List<MyLocFile> files = new List<MyLocFile>();
            // A folder that does not exist, or one never given to Open, yields an empty array.
            if (!Directory.Exists(directory)) return files.ToArray();
            foreach (string path in Directory.GetFiles(directory))
            {
                string name = Path.GetFileName(path);
                if (!Signature.MatchesAll(name, patterns)) continue;
                MyLocFile file = new MyLocFile(name);
                file.Data = File.ReadAllBytes(path);
                if (File.Exists(path + ".sig")) file.Signature = File.ReadAllBytes(path + ".sig");
                if (File.Exists(path + ".txt")) file.Description = File.ReadAllText(path + ".txt");
                files.Add(file);
            }
            return files.ToArray();
        }

        /// <summary>The file of the highest version, or null for none.</summary>
        public MyLocFile GetLatest(MyLocFile[] files)
        {
            // Versions compare as System.Version, so "1.0600" (1.600) beats "1.0589" (1.589);
            // unparseable ones count as 0.0, and an empty array gives null.
            return files.OrderByDescending(f => f.ParsedVersion).FirstOrDefault();
        }

        public void VerifyFile(MyLocFile file)
        {
            file.HasValidSignature = Signature.IsValid(Certificate, file.Data, file.Signature);
        }
    }
}
