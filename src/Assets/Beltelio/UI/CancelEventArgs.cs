/*
 * Event arguments whose Cancel flag can only be switched on: once true it stays true, and only
 * this assembly can create them.
 */
using System;

namespace Beltelio.UI
{
    public sealed class CancelEventArgs : EventArgs
    {
        private bool _cancel;

        internal CancelEventArgs() {}

        public bool Cancel
        {
            get { return _cancel; }
            set
            {
                if (!_cancel && value)
                {
                    _cancel = true;
                }
            }
        }
    }
}
