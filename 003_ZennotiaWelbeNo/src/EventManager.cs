/*
 * Relays three notifications from raisers to subscribers: a boolean signal wrapped in
 * BoolEventArgs, and two cancelable ones passing the caller's CancelEventArgs through. Each Raise
 * method invokes its event only when a handler is attached, otherwise doing nothing.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Zennotia.WelbeNo
{
    public class BoolEventArgs : EventArgs
    {
        public bool value;

        public BoolEventArgs(bool val)
        {
            value = val;
        }
    }
    public class EventManager
    {
        public delegate void ControlEventHandler(object sender, BoolEventArgs e);
        public event ControlEventHandler ControlEnabler;
        public event CancelEventHandler Closing;
        public event CancelEventHandler Cancel;

        public void RaiseControlEvent(object sender, bool bVal)
        {
            if (ControlEnabler != null)
            {
                ControlEnabler(sender, new BoolEventArgs(bVal));
            }
        }
        public void RaiseClosingEvent(object sender, CancelEventArgs e)
        {
            if (Closing != null)
            {
                // Handlers get the caller's own e, so any handler setting e.Cancel is seen by the
                // caller after this returns.
                Closing(sender, e);
            }
        }
        public void RaiseCancelEvent(object sender, CancelEventArgs e)
        {
            if (Cancel != null)
            {
                Cancel(sender, e);
            }
        }
    }
}
