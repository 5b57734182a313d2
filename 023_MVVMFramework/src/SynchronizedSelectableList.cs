/*
 * Holds an observable collection of the items offered for selection; it starts empty and is never
 * replaced, since only the constructor sets it.
 */
using System.Collections.ObjectModel;

namespace MVVMFramework
{
    /// <summary>
    /// The items offered for selection.
    /// </summary>
    public class SynchronizedSelectableList<T>
    {
        public SynchronizedSelectableList()
        {
            Available = new ObservableCollection<T>();
        }

        public ObservableCollection<T> Available { get; private set; }
    }
}
