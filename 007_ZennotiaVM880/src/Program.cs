/*
 * Starts the VM-880 application at most once on the machine. It records the assembly version in
 * VMxxxDef, then names a Global mutex after the assembly's Guid attribute. If another process
 * already holds that mutex, it quits silently; otherwise it runs frmAppMain until the form closes.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;

using Zennotia.WelbeNo;

namespace Zennotia.VM880
{
    static class ProgramApp
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            VMxxxDef.SetAppRev(asm.GetName().Version);

            // Indexing [0] throws if the assembly has no Guid attribute; AssemblyInfo supplies
            // one.
            System.Runtime.InteropServices.GuidAttribute guid = (System.Runtime.InteropServices.GuidAttribute)asm.GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute), true)[0];
            String guid_str = guid.Value;
            String myMutexId = guid_str.ToString();

            using (Mutex mtx = new Mutex(false, "Global\\" + myMutexId))
            {
                // A zero timeout tests ownership without waiting; false means another instance
                // owns the mutex.
                if (!mtx.WaitOne(0, false))
                {
                    return;
                }

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new frmAppMain());

                // The mutex is released only after Run returns, when the main form has closed.
                mtx.ReleaseMutex();
            }
        }
    }
}
