using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MVVMFramework
{
    /// <summary>
    /// A node of a tree view. A node that loads lazily holds one dummy child until it is first
    /// expanded; then the dummy goes and LoadChildren fills in the real children.
    /// </summary>
    public class TreeViewItemViewModel : WorkspaceViewModel
    {
        private static readonly TreeViewItemViewModel DummyChild = new TreeViewItemViewModel();

        private ObservableCollection<TreeViewItemViewModel> children;
        private readonly TreeViewItemViewModel parent;
        private readonly WorkspaceViewModel viewModelToRequest;
        private string name;

        protected bool _isExpanded;
        protected bool _isSelected;

        public TreeViewItemViewModel()
            : base(AccessLevel.None)
        {
            children = new ObservableCollection<TreeViewItemViewModel>();
        }

        public TreeViewItemViewModel(TreeViewItemViewModel parent, bool lazyLoadChildren, AccessLevel accessLevel)
            : this(parent, lazyLoadChildren, accessLevel, null)
        {
        }

        public TreeViewItemViewModel(TreeViewItemViewModel parent, bool lazyLoadChildren, AccessLevel accessLevel, WorkspaceViewModel viewModelToRequest)
            : base(accessLevel)
        {
            this.parent = parent;
            this.viewModelToRequest = viewModelToRequest;
            children = new ObservableCollection<TreeViewItemViewModel>();

            if (lazyLoadChildren)
                children.Add(DummyChild);
        }

        public ObservableCollection<TreeViewItemViewModel> Children
        {
            get { return children; }
            set { children = value; }
        }

        public TreeViewItemViewModel Parent
        {
            get { return parent; }
        }

        public virtual string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>True while the children have not been loaded yet.</summary>
        public bool HasDummyChild
        {
            get { return this.Children.Count == 1 && this.Children[0] == DummyChild; }
        }

        public virtual bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }

                // Expand all the way up to the root.
                if (_isExpanded && parent != null)
                    parent.IsExpanded = true;

                // Lazy load the children on the first expand.
                if (this.HasDummyChild)
                {
                    this.Children.Remove(DummyChild);
                    this.LoadChildren();
                }
            }
        }

        public virtual bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>Adds the real children. Called once, on the first expand.</summary>
        public virtual void LoadChildren()
        {
        }

        /// <summary>Sends the node's view model to whoever opens workspaces.</summary>
        public virtual void RequestViewModel()
        {
            if (viewModelToRequest != null)
                MediatorProperty.NotifyColleagues("ViewModelRequest", viewModelToRequest);
        }

        /// <summary>The nearest ancestor of type T, or null.</summary>
        public T GetParentOfType<T>() where T : TreeViewItemViewModel
        {
            for (TreeViewItemViewModel node = parent; node != null; node = node.Parent)
            {
                T found = node as T;
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>All loaded nodes below this one with the given name.</summary>
        public List<TreeViewItemViewModel> FindChildNodesByName(string nodeName)
        {
            var found = new List<TreeViewItemViewModel>();
            if (Children == null)
                return found; // a leaf that dropped its collection, as bookmarks do
            foreach (TreeViewItemViewModel child in Children)
            {
                if (child == DummyChild)
                    continue;
                if (child.Name == nodeName)
                    found.Add(child);
                found.AddRange(child.FindChildNodesByName(nodeName));
            }
            return found;
        }

        /// <summary>All loaded check-box nodes below this one whose IsChecked equals isChecked.</summary>
        public List<TreeViewItemViewModel> FindCheckedChildNodes(bool isChecked)
        {
            var found = new List<TreeViewItemViewModel>();
            if (Children == null)
                return found; // a leaf that dropped its collection, as bookmarks do
            foreach (TreeViewItemViewModel child in Children)
            {
                CheckBoxTreeViewItemViewModel checkBox = child as CheckBoxTreeViewItemViewModel;
                if (checkBox != null && checkBox.IsChecked == isChecked)
                    found.Add(child);
                found.AddRange(child.FindCheckedChildNodes(isChecked));
            }
            return found;
        }
    }
}
