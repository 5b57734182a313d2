/*
 * Shows a Win32 open-file dialog filtered to .txt files and returns the chosen path, or null when
 * the user does not confirm.
 */
using System.Resources;
using System.Reflection;
using Microsoft.Win32;
using MVVMFramework.Interfaces;

namespace FenveRia.ViewModels.Helpers
{
    public class OpenFile : IOpenFileDialog
    {
        /// <summary>
        /// A static field, so one resource manager serves every instance; it supplies the localized
        /// filter label.
        /// </summary>
        private static ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        public string OpenFileDialog(string defaultPath)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.InitialDirectory = defaultPath;
            dlg.DefaultExt = ".txt";
            dlg.Filter = rm.GetString("TextFilesText") + "(.txt)|*.txt";

            bool? result = dlg.ShowDialog();
            // ShowDialog returns a nullable bool, so only an explicit true counts as a confirmed
            // choice.
            if (result == true)
            {
                return dlg.FileName;
            }
            return null;
        }
    }
}
