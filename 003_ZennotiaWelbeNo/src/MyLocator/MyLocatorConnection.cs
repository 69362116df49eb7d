using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Zennotia.MyLocator
{
    /// <summary>
    /// The MyLocator update server at appSettings MyLocatorUrl: "files?pattern=p&amp;pattern=q"
    /// lists the names matching every pattern, one a line; "files/name" returns that file.
    /// </summary>
    public class MyLocatorConnection
    {
        public X509Certificate2 Certificate;
        private WebClient client;
        private string url;

        public void Open()
        {
            url = ConfigurationManager.AppSettings["MyLocatorUrl"];
            if (String.IsNullOrEmpty(url))
                throw new ConfigurationErrorsException("appSettings MyLocatorUrl is not set.");
            if (!url.EndsWith("/")) url += "/";
            client = new WebClient();
        }

        /// <summary>
        /// Downloads the files matching every pattern with their sidecars and returns those whose
        /// signature verifies, newest first.
        /// </summary>
        public MyLocFile[] GetFiles(string[] patterns)
        {
            string query = String.Join("&", patterns.Select(p => "pattern=" + Uri.EscapeDataString(p)));
            string[] names = client.DownloadString(url + "files?" + query).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            List<MyLocFile> files = new List<MyLocFile>();
            foreach (string name in names)
            {
                MyLocFile file = new MyLocFile(name);
                file.Data = Download(name);
                file.Signature = Download(name + ".sig");
                byte[] notes = Download(name + ".txt");
                if (notes != null) file.Description = Encoding.UTF8.GetString(notes);
                file.HasValidSignature = Signature.IsValid(Certificate, file.Data, file.Signature);
                if (file.HasValidSignature) files.Add(file);
            }
            return files.OrderByDescending(f => f.ParsedVersion).ToArray();
        }

        public void Close()
        {
            if (client != null) client.Dispose();
            client = null;
        }

        /// <summary>The file's bytes, or null when the server has no such file.</summary>
        private byte[] Download(string name)
        {
            try
            {
                return client.DownloadData(url + "files/" + Uri.EscapeDataString(name));
            }
            catch (WebException e) when (e.Response is HttpWebResponse && ((HttpWebResponse)e.Response).StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }
        }
    }
}
