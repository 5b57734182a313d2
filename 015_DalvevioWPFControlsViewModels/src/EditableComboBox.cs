using System.Windows.Controls;

namespace Dalvevio.WPF.Controls
{
    /// <summary>
    /// A combo box whose text can be typed in as well as chosen from the list.
    /// </summary>
    public class EditableComboBox : ComboBox
    {
        public EditableComboBox()
        {
            IsEditable = true;
        }
    }
}
