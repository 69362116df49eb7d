namespace Zennotia.MyLocator
{
    /// <summary>
    /// An update file "prefix_version.ext" with its signature (.sig) and release notes (.txt).
    /// </summary>
    public class MyLocFile
    {
        public string Name;
        /// <summary>The part of Name between '_' and the extension, e.g. "1.0600".</summary>
        public string Version;
        public string Description = "";
        public byte[] Data;
        public byte[] Signature;
        public bool HasValidSignature;

        public MyLocFile(string name)
        {
            Name = name;
            string stem = System.IO.Path.GetFileNameWithoutExtension(name);
            Version = stem.Substring(stem.LastIndexOf('_') + 1);
        }

        /// <summary>Version as a System.Version, e.g. "1.0600" gives 1.600.</summary>
        public System.Version ParsedVersion
        {
            get
            {
                System.Version version;
                return System.Version.TryParse(Version, out version) ? version : new System.Version(0, 0);
            }
        }
    }
}
