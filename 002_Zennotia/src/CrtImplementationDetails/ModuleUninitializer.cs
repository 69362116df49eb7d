/*
 * Keeps one process-wide stack of cleanup handlers and runs them when the application domain
 * unloads or the process exits. The static constructor builds the shared lock and the single
 * instance, whose constructor subscribes to both events. AddHandler pushes under the lock, and
 * SingletonDomainUnload calls the stored handlers under the same lock, newest first, because a
 * Stack enumerates from its top.
 */
namespace CrtImplementationDetails
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Runtime.ConstrainedExecution;
    using System.Security;
    using System.Threading;

    internal class ModuleUninitializer : Stack
    {
        // Fields
        private static object _lock;
        internal static ModuleUninitializer _ModuleUninitializer;

        // Methods
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(_lock, ref lockTaken);
                // Prepares the handler when it is registered, so it can later run inside the
                // constrained region of the unload path without being prepared then.
                RuntimeHelpers.PrepareDelegate(handler);
                base.Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            _lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler singletonDomainUnload = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += singletonDomainUnload;
            // One delegate serves both events, so whichever is raised runs the stacked handlers.
            AppDomain.CurrentDomain.ProcessExit += singletonDomainUnload;
        }

        [PrePrepareMethod, SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(_lock, ref lockTaken);
                IEnumerator enumerator = this.GetEnumerator();
                try
                {
                    // A handler that throws ends the loop and the handlers below it are not
                    // called, though the outer finally still releases the lock. Adding a handler
                    // from inside a handler changes the stack during enumeration, which the Stack
                    // enumerator rejects with InvalidOperationException.
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler)enumerator.Current)(source, arguments);
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_lock);
                }
            }
        }
    }
}
