// Stand-in for the maker's MyLocator update server: an HttpListener that publishes the files of
// one folder (stubs/mylocator/ by default).
//   GET <url>files?pattern=<p>&pattern=<q>   the names matching every pattern ('*', '?'), one a line
//   GET <url>files/<name>                    that file, or 404
// MyLocatorServer.exe <folder> <url, e.g. http://localhost:8765/>
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Zennotia.Stubs
{
    static class MyLocatorServer
    {
        static int Main(string[] args)
        {
            string folder = Path.GetFullPath(args[0]);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(args[1]);
            listener.Start();
            Console.WriteLine("Serving " + folder + " at " + args[1]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context, folder);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                }
                context.Response.Close();
            }
        }

        static void Answer(HttpListenerContext context, string folder)
        {
            string path = context.Request.Url.AbsolutePath;
            byte[] body;
            if (path.EndsWith("/files"))
            {
                string[] patterns = context.Request.QueryString.GetValues("pattern") ?? new string[0];
                var names = Directory.GetFiles(folder).Select(Path.GetFileName)
                    .Where(name => patterns.All(p => Regex.IsMatch(name, "^" + Regex.Escape(p).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase)))
                    .OrderBy(name => name);
                body = Encoding.UTF8.GetBytes(string.Concat(names.Select(n => n + "\n")));
            }
            else
            {
                string file = Path.Combine(folder, Path.GetFileName(Uri.UnescapeDataString(path)));
                if (!path.Contains("/files/") || !File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                body = File.ReadAllBytes(file);
            }
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
