/*
 * Starts the application at most once at a time: it records the assembly version, takes the
 * assembly's GUID attribute as the name of a global mutex, and runs the main form only if that
 * mutex can be taken at once.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.Runtime.InteropServices;

using Zennotia.Common;
using Zennotia.MyLocator;
using Zennotia.WelbeNo;

namespace Zennotia.VM510
{
    static class ProgramApp
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
    
        [STAThread]
        static void Main()
        {
            Mutex mutex;

            Assembly assemblyInfo = Assembly.GetExecutingAssembly();

            // Set App Rev.
            VMxxxDef.SetAppRev(assemblyInfo.GetName().Version);
           
            // Get the GUID.
            GuidAttribute guidAttr;

            // Only the first GUID attribute is used; the index throws if the assembly carries
            // none.
            guidAttr = (GuidAttribute)assemblyInfo.GetCustomAttributes(
              typeof(GuidAttribute), true)[0];

            string asmGuid = guidAttr.Value;
            string mutexId = asmGuid.ToString();

            // Ensure only one instance of this app is loaded.
            using (mutex = new Mutex(false, @"Global\" + mutexId))
            {
                // A zero timeout makes WaitOne return false at once when another process holds the
                // mutex, so a second copy exits without showing a window.
                if (mutex.WaitOne(0, false)) {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new frmAppMain());
                    mutex.ReleaseMutex();
                } 
                else {
                    return;
                }
            }
            
        }
    }
}
