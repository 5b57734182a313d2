using System;

namespace MVVMFramework
{
    /// <summary>
    /// The event data of a message event.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
    }
}
