/*
 * A tree node bound to a check box. It passes false for lazy loading, so it has no dummy child and
 * expanding it never calls LoadChildren.
 */
namespace MVVMFramework
{
    /// <summary>
    /// A tree node with a check box.
    /// </summary>
    public class CheckBoxTreeViewItemViewModel : TreeViewItemViewModel
    {
        private bool isChecked;

        public CheckBoxTreeViewItemViewModel(string name, TreeViewItemViewModel parent, AccessLevel accessLevel)
            : base(parent, false, accessLevel)
        {
            this.Name = name;
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                // Raises the change even when the value is the same. FindCheckedChildNodes filters
                // on this value.
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
    }
}
