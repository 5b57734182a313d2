using System;
using System.Collections.Generic;
using System.Linq;
using Dalvevio.Cryptography;
using FenveRia.Contracts;
using FenveRia.ViewModels;
using FenveRia.ViewModels.NavigationTreeView;
using MVVMFramework;
using Xunit;

namespace FenveRia.Tests
{
    /// <summary>
    /// The client's shell, MainWindowViewModel, against the database service: workspaces opened
    /// and closed through the mediator, and the user's logon.
    /// </summary>
    public class ShellTests : IClassFixture<DatabaseServiceFixture>
    {
        readonly DatabaseServiceFixture fixture;

        public ShellTests(DatabaseServiceFixture fixture)
        {
            this.fixture = fixture;
        }

        class Screen : WorkspaceViewModel
        {
            public Screen() : base(AccessLevel.Operator) { }
        }

        /// <summary>Hears what the shell tells the other view models.</summary>
        class Listener
        {
            public readonly List<string> Heard = new List<string>();

            [MediatorMessageSink("ActiveWorkspaceChanged", ParameterType = typeof(WorkspaceViewModel))]
            public void ActiveWorkspaceChanged(WorkspaceViewModel workspace) { Heard.Add("active " + (workspace == null ? "none" : workspace.DisplayName)); }

            [MediatorMessageSink("ViewModelClosed", ParameterType = typeof(WorkspaceViewModel))]
            public void ViewModelClosed(WorkspaceViewModel workspace) { Heard.Add("closed " + workspace.DisplayName); }
        }

        [Fact]
        public void WorkspacesOpenComeForwardAndClose()
        {
            MainWindowViewModel shell = new MainWindowViewModel();
            Listener listener = new Listener();
            Mediator.Instance.Register(listener);
            Screen first = new Screen { DisplayName = "first" }, second = new Screen { DisplayName = "second" };

            Mediator.Instance.NotifyColleagues<WorkspaceViewModel>("ViewModelRequest", first);
            Mediator.Instance.NotifyColleagues<WorkspaceViewModel>("ViewModelRequest", second);
            Mediator.Instance.NotifyColleagues<WorkspaceViewModel>("ViewModelRequest", first);
            Assert.Equal(new WorkspaceViewModel[] { first, second }, shell.Workspaces);
            Assert.Same(first, shell.ActiveWorkspace);

            Mediator.Instance.NotifyColleagues<WorkspaceViewModel>("ViewModelRequestClose", first);
            Mediator.Instance.NotifyColleagues<WorkspaceViewModel>("ViewModelRequestClose", first);
            Assert.Equal(new WorkspaceViewModel[] { second }, shell.Workspaces);
            Assert.Same(second, shell.ActiveWorkspace);
            Assert.Equal(new[] { "active first", "active second", "active first", "active second", "closed first" }, listener.Heard);
            GC.KeepAlive(shell);
        }

        [Fact]
        public void LogonGivesTheStoredLevelAndAWrongPasswordThePublicOne()
        {
            fixture.Client.UpdateOrAddUser(new User { ID = Guid.NewGuid(), UserName = "shell engineer", Password = "secret".ToSecureString().EncryptString(), AccessLevel = (int)AccessLevel.Engineer });
            MainWindowViewModel shell = new MainWindowViewModel();
            Screen screen = new Screen();
            shell.ViewModelRequest(screen);

            Mediator.Instance.NotifyColleagues("UserLogon", new User { UserName = "shell engineer", Password = "secret" });
            Assert.Equal(AccessLevel.Engineer, shell.UserAccessLevel);
            Assert.Equal(AccessLevel.Engineer, screen.UserAccessLevel);

            Mediator.Instance.NotifyColleagues("UserLogon", new User { UserName = "shell engineer", Password = "Secret" });
            Assert.Equal(AccessLevel.None, shell.UserAccessLevel);
            Assert.Equal(AccessLevel.None, screen.UserAccessLevel);
        }
    }
}
