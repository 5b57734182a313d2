using MVVMFramework;

namespace FenveRia.ViewModels.Helpers
{
    /// <summary>
    /// A message event handler.
    /// </summary>
    /// <param name="sender">Who sent the message.</param>
    /// <param name="e">Message event args.</param>
    public delegate void MessageEventHandler(object sender, MessageEventArgs e);
}
