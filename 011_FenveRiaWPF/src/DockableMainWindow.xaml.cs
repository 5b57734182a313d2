using System.Windows;

namespace FenveRia.WPF
{
    /// <summary>
    /// The main window: the navigation tree and the open workspaces of MainWindowViewModel.
    /// </summary>
    public partial class DockableMainWindow : Window
    {
        public DockableMainWindow()
        {
            InitializeComponent();
        }
    }
}
