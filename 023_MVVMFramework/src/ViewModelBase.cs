/*
 * Holds a display name and raises PropertyChanged for its own and derived properties. Dispose
 * forwards to OnDispose, which derived classes override for cleanup.
 */
using System;
using System.ComponentModel;

namespace MVVMFramework
{
    /// <summary>
    /// Base of all view models: a display name, property change notification and disposal.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        private string displayName;

        protected ViewModelBase()
        {
        }

        public virtual string DisplayName
        {
            get { return displayName; }
            set
            {
                displayName = value;
                // The change is raised even if the same name is set again.
                OnPropertyChanged("DisplayName");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means a handler removed between the null check and the
            // call cannot cause a null call.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void Dispose()
        {
            // OnDispose runs again on every call, so overrides must tolerate being disposed twice.
            this.OnDispose();
        }

        protected virtual void OnDispose()
        {
        }
    }
}
