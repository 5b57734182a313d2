/*
 * Tests three MVVM helpers. The Mediator singleton calls the methods marked with
 * MediatorMessageSink for a message key. RelayCommand runs its delegate and asks its predicate.
 * TreeViewItemViewModel loads its children lazily behind a dummy child. The nested classes are
 * minimal subclasses that record what the framework calls on them.
 */
using System.Collections.Generic;
using MVVMFramework;
using Xunit;

namespace FenveRia.Tests
{
    public class MvvmTests
    {
        class Colleague
        {
            /// <summary>
            /// Each delivered message is added here, so the test can count deliveries.
            /// </summary>
            public List<object> Received = new List<object>();

            [MediatorMessageSink("MvvmTests.Message", ParameterType = typeof(string))]
            public virtual void OnMessage(string text)
            {
                Received.Add(text);
            }
        }

        class DerivedColleague : Colleague
        {
            /// <summary>
            /// The override repeats the attribute, so both the base and the derived declaration
            /// carry the same sink.
            /// </summary>
            [MediatorMessageSink("MvvmTests.Message", ParameterType = typeof(string))]
            public override void OnMessage(string text)
            {
                base.OnMessage(text);
            }
        }

        class CountingNode : TreeViewItemViewModel
        {
            public int Loads;

            /// <summary>
            /// The true argument is what makes HasDummyChild start out true in the test.
            /// </summary>
            public CountingNode() : base(null, true, AccessLevel.Operator) { }

            public override void LoadChildren()
            {
                Loads++;
                // Each call appends one child, so a second load would show as Loads of 2 and two
                // children.
                Children.Add(new TreeViewItemViewModel(this, false, UserAccessLevel) { Name = "child" });
            }
        }

        [Fact]
        public void MediatorDeliversToRegisteredSinksOnly()
        {
            var registered = new DerivedColleague();
            var stranger = new Colleague();
            // Registering twice on purpose checks that delivery still happens only once.
            Mediator.Instance.Register(registered);
            Mediator.Instance.Register(registered);

            // Sent through a workspace's MediatorProperty; the assert on registered shows it
            // reaches the same registry as Mediator.Instance.
            new WorkspaceStub().MediatorProperty.NotifyColleagues<string>("MvvmTests.Message", "hello");
            // No sink is declared for this key, so nothing is added anywhere.
            Mediator.Instance.NotifyColleagues("MvvmTests.Other", "not for them");

            // once, although registered twice and the sink is declared on base and override
            Assert.Equal(new object[] { "hello" }, registered.Received);
            // stranger declares the same sink but was never registered.
            Assert.Empty(stranger.Received);
        }

        class WorkspaceStub : WorkspaceViewModel
        {
            public WorkspaceStub() : base(AccessLevel.None) { }
        }

        [Fact]
        public void RelayCommandCanExecuteAsksThePredicate()
        {
            object ran = null;
            var open = new RelayCommand(p => ran = p);
            // The predicate casts its parameter to int, so CanExecute is only called with ints
            // here.
            var gated = new RelayCommand(p => { }, p => (int)p > 2);

            // With no predicate, CanExecute is true even for null.
            Assert.True(open.CanExecute(null));
            Assert.False(gated.CanExecute(1));
            Assert.True(gated.CanExecute(3));
            open.Execute("x");
            Assert.Equal("x", ran);
        }

        [Fact]
        public void TreeNodeLoadsChildrenOnFirstExpandOnly()
        {
            var node = new CountingNode();
            Assert.True(node.HasDummyChild);
            Assert.Equal(0, node.Loads);

            node.IsExpanded = true;
            // Collapsing and expanding again must not trigger a second load.
            node.IsExpanded = false;
            node.IsExpanded = true;

            Assert.Equal(1, node.Loads);
            Assert.False(node.HasDummyChild);
            Assert.Single(node.Children);
            Assert.Same(node.Children[0], node.FindChildNodesByName("child")[0]);

            // A bookmark leaf drops its child collection; searches from the root pass over it.
            node.Children.Add(new TreeViewItemViewModel(node, false, AccessLevel.Operator) { Name = "leaf", Children = null });
            // The leaf, added beside "child", is still found by name even though its own Children
            // is null.
            Assert.Single(node.FindChildNodesByName("leaf"));
            // No node was set checked, so the search returns nothing.
            Assert.Empty(node.FindCheckedChildNodes(true));
        }
    }
}
