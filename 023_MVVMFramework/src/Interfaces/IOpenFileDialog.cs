namespace MVVMFramework.Interfaces
{
    /// <summary>
    /// Asks the user for a file; returns its path, or null if none was chosen.
    /// </summary>
    public interface IOpenFileDialog
    {
        string OpenFileDialog(string defaultPath);
    }
}
