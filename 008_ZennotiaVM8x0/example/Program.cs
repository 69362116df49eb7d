/*
 * A command-line host opens a serial LANTEBEX connection on args[0] and shows VM8x0UserSettings
 * for it in a bare auto-sizing form. It returns 2 when no port is given, 1 when the port cannot be
 * opened, and 0 after the form closes. The VMxxxDef fields are set before VMxxxDef.Init is called.
 */
using System;
using System.Windows.Forms;
using Zennotia.Common;
using Zennotia.MMSInterop;
using Zennotia.VM8x0;
using Zennotia.WelbeNo;

namespace Zennotia.VM8x0.Example
{
    /// <summary>
    /// Hosts VM8x0UserSettings for a unit with the i810 command set on the given serial port:
    /// VM8x0Example.exe &lt;port&gt; [run level, default 0]
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: VM8x0Example <serial port> [run level]");
                return 2;
            }
            VMxxxDef.swName = "VM8x0Example";
            VMxxxDef.swDescription = "VM-8x0 User Settings";
            VMxxxDef.dirName = "VM-8x0";
            VMxxxDef.maxSplashSize = 2 * 1024;
            // Int32.Parse throws on a run level that is not a number; the default is 0.
            VMxxxDef.runLevel = args.Length > 1 ? Int32.Parse(args[1]) : 0;
            VMxxxDef.Init();

            SerialLANTEBEXConnection connection = new SerialLANTEBEXConnection();
            connection.SerialDevice = args[0];
            if (connection.Open() != ConnectionError.NoError)
            {
                Console.Error.WriteLine("Cannot open " + args[0]);
                return 1;
            }
            Application.EnableVisualStyles();
            Form form = new Form { Text = VMxxxDef.swDescription + " - " + args[0], AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            VM8x0UserSettings settings = new VM8x0UserSettings();
            form.Controls.Add(settings);
            // The panel is given a command object for the i810 command set created from the open
            // connection.
            settings.Setup(connection.CreateCommandi810());
            Application.Run(form);
            // Runs only after the window closes, since Application.Run blocks until then.
            connection.Close();
            return 0;
        }
    }
}
