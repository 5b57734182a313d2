using System;
using Dalvevio.WPF.Controls.Models;
using MVVMFramework;
using System.Windows.Resources;
using FenveRia.Contracts;
using SensorCommunication.Contracts;
using FenveRia.ViewModels.Database;

namespace FenveRia.ViewModels.NavigationTreeView
{
    #region NavigationTreeViewItem class
    /// <summary>
    /// Navigation tree item view model
    /// </summary>
    public class NavigationTreeViewItem : TreeViewItemViewModel
    {
        /// <summary>
        /// View model to request for this configuration node
        /// </summary>
        private WorkspaceViewModel viewModelToRequest = null;
        /// <summary>
        /// Enable remote sites on configuration
        /// </summary>
        private bool enableRemoteSites;

        /// <summary>
        /// Constructor for this class
        /// </summary>
        /// <param name="parent">parent node of this element</param>
        /// <param name="lazyLoading">bool showing if this tree should lazy load</param>
        public NavigationTreeViewItem(NavigationTreeViewItem parent, bool lazyLoad, bool isOfflineConnection, AccessLevel RequiredAccessLevel, WorkspaceViewModel viewModelRequested = null)
        : base(parent, lazyLoad, RequiredAccessLevel)
        {
            IsOfflineConnection = isOfflineConnection;
            ViewModelToRequest = viewModelRequested;
            // Registration is what lets the MediatorMessageSink methods receive messages. Every
            // node registers and messages reach all nodes, which is why the handlers filter by ID
            // or type.
            base.MediatorProperty.Register(this);
        }

        #region Properties
        /// <summary>
        /// View model generated for this configuration node
        /// </summary>
        public WorkspaceViewModel ViewModelToRequest
        {
            get { return this.viewModelToRequest; }
            set
            {
                viewModelToRequest = value;
                // Each assignment gets a fresh ID. ViewModelClosed matches on this ID to know the
                // closed workspace was this node's.
                if (viewModelToRequest != null)
                    viewModelToRequest.WorkspaceID = Guid.NewGuid();
            }
        }

        /// <summary>
        /// Is this setting enabled for this node
        /// </summary>
        public bool EnableRemoteSites
        {
            get { return this.enableRemoteSites; }
            set
            {
                enableRemoteSites = value;
                OnPropertyChanged("EnableRemoteSites");
            }
        }

        /// <summary>
        /// Is this a connection to an offline database
        /// </summary>
        public bool IsOfflineConnection { get; set; }
        #endregion

        /// <summary>
        /// View Model request command
        /// </summary>
        public override void RequestViewModel()
        {
            if (ViewModelToRequest != null)
            {
                //Send message back upto  our view model
                base.MediatorProperty.NotifyColleagues("ViewModelRequest", ViewModelToRequest);
            }
        }

        /// <summary>
        /// Refreshes the tree to update access rights
        /// </summary>
        public virtual void RefreshTree()
        {
            //Send message back upto our view model
            base.MediatorProperty.NotifyColleagues("RefreshTreeRequest", this);

        }

        /// <summary>
        /// Send message up the tree
        /// </summary>
        /// <param name="viewModelRequired">View model to send</param>
        public void RequestViewModel(WorkspaceViewModel viewModelRequired)
        {
            base.MediatorProperty.NotifyColleagues("ViewModelRequest",viewModelRequired);
        }

        /// <summary>
        /// Starts from Parent, so the node itself is never returned. A NavigationBaseNode ancestor
        /// must exist, or the walk reaches a null Parent and throws.
        /// </summary>
        public TreeViewItemViewModel GetNodeBelowBase()
        {
            TreeViewItemViewModel parentNode = Parent;
            // This is an exact type comparison, so a subclass of NavigationBaseNode does not end
            // the walk.
            while (parentNode.Parent.GetType() != typeof(NavigationBaseNode))
            {
                parentNode = parentNode.Parent;
            }

            return parentNode;
        }

        #region Mediator messages
        /// <summary>
        /// Sensor active workspace
        /// </summary>
        /// <param name="workspace">workspace that was activated</param>
        [MediatorMessageSink("ActiveWorkspaceChanged", ParameterType = typeof(WorkspaceViewModel))]
        public void ActiveWorkspaceChanged(WorkspaceViewModel workspace)
        {
        }

        /// <summary>
        /// is a viewModel closed?
        /// </summary>
        /// <param name="workspace">workspace closed</param>
        [MediatorMessageSink("ViewModelClosed", ParameterType = typeof(WorkspaceViewModel))]
        public virtual void ViewModelClosed(WorkspaceViewModel workspace)
        {
            // Only an exact SensorSetupViewModel counts. The node is deselected when the closed
            // workspace is the one it requested.
            if (workspace != null && workspace.GetType() == typeof(FenveRia.ViewModels.SensorSetup.SensorSetupViewModel))
            {
                if (ViewModelToRequest != null)
                {
                    if (workspace.WorkspaceID == ViewModelToRequest.WorkspaceID)
                    {
                        //close our view model
                        IsSelected = false;
                    }
                }
            }
        }
        #endregion

    }
    #endregion
}
