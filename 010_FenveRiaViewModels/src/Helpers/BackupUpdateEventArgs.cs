/*
 * Carries a backup progress value in an event argument.
 */
using System;

namespace FenveRia.ViewModels.Helpers
{
    public class BackupUpdateEventArgs : EventArgs
    {
        public int BackupProgress { get; set; }
    }
}
