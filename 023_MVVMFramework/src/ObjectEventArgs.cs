using System;

namespace MVVMFramework
{
    /// <summary>
    /// The event data of an object replace event.
    /// </summary>
    public class ObjectEventArgs : EventArgs
    {
    }
}
