/*
 * Event arguments carrying a native handle, plus a generic subclass that adds one payload set at
 * construction; Handler stays IntPtr.Zero unless assigned.
 */
using System;

namespace GarriTra.Model
{
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs()
        {
        }

        public IntPtr Handler { get; set; }
    }

    public class MessageEventArgs<T> : MessageEventArgs
    {
        public MessageEventArgs(T eventData)
        {
            this.EventData = eventData;
        }

        public T EventData { get; set; }
    }
}
