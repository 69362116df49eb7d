/*
 * A minimal SMTP receiver for tests that send mail. A background thread accepts one client at a
 * time and replies to each command, keeping each message's DATA text in Messages. Dispose stops
 * the listener, which ends the thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Zennotia.Tests.Common
{
    /// <summary>
    /// A minimal SMTP server on the port named in the tests' App.config; it keeps each message's
    /// DATA text.
    /// </summary>
    public sealed class SmtpListener : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// The fixed loopback port means only one instance can listen at a time.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 25250);
        private readonly Thread thread;

        public SmtpListener()
        {
            listener.Start();
            // A background thread, so a blocked accept never keeps the test process alive.
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                        StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                        writer.WriteLine("220 localhost ready");
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Only the first word of each command line is looked at; any command
                            // other than DATA or QUIT gets 250.
                            string verb = line.Split(' ')[0].ToUpperInvariant();
                            if (verb == "DATA")
                            {
                                writer.WriteLine("354 go on");
                                StringBuilder data = new StringBuilder();
                                while ((line = reader.ReadLine()) != null && line != ".") data.AppendLine(line);
                                // The message is stored before 250 is sent, so a client that waits
                                // for that reply finds it in Messages.
                                lock (Messages) Messages.Add(data.ToString());
                                writer.WriteLine("250 queued");
                            }
                            else if (verb == "QUIT") { writer.WriteLine("221 bye"); break; }
                            else writer.WriteLine("250 ok");
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        public void Dispose()
        {
            // Stopping the listener makes the blocked AcceptTcpClient throw, which Serve catches
            // before returning.
            listener.Stop();
        }
    }
}
