using System;

namespace MVVMFramework
{
    /// <summary>
    /// A view model shown as a workspace. It carries the access level of the user it was built
    /// for and reaches the shared mediator.
    /// </summary>
    public abstract class WorkspaceViewModel : ViewModelBase
    {
        private AccessLevel userAccessLevel;
        private Guid workspaceID;
        private string errorInformation;
        private bool canAddAsBookmark;

        protected WorkspaceViewModel(AccessLevel accessLevel)
        {
            this.userAccessLevel = accessLevel;
        }

        public AccessLevel UserAccessLevel
        {
            get { return userAccessLevel; }
            set
            {
                userAccessLevel = value;
                OnPropertyChanged("UserAccessLevel");
            }
        }

        public Guid WorkspaceID
        {
            get { return workspaceID; }
            set { workspaceID = value; }
        }

        public string ErrorInformation
        {
            get { return errorInformation; }
            set
            {
                errorInformation = value;
                OnPropertyChanged("ErrorInformation");
            }
        }

        public bool CanAddAsBookmark
        {
            get { return canAddAsBookmark; }
            set
            {
                canAddAsBookmark = value;
                OnPropertyChanged("CanAddAsBookmark");
            }
        }

        public Mediator MediatorProperty
        {
            get { return Mediator.Instance; }
        }

        /// <summary>Reloads the texts after the UI culture changed.</summary>
        public virtual void UpdateLanguages()
        {
        }

        /// <summary>Adds what the user's access level unlocks.</summary>
        public virtual void UpdateAccessLevel()
        {
        }
    }
}
