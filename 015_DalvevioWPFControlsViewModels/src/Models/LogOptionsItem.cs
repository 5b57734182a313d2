using MVVMFramework;
using SensorCommunication.SensorLogging;

namespace Dalvevio.WPF.Controls.Models
{
    /// <summary>
    /// A leaf of the sensor display tree: one log option of a sensor.
    /// </summary>
    public class LogOptionsItem : TreeViewItemViewModel
    {
        public LogOptionsItem(LogOptions logOption, TreeViewItemViewModel parent, AccessLevel requiredAccessLevel)
            : base(parent, false, requiredAccessLevel)
        {
            Name = logOption.ToString();
        }
    }
}
