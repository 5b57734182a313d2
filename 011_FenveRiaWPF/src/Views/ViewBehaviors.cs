using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenveRia.WPF
{
	/// <summary>
	/// What the views need beyond bindings: a view model's command run when its view is loaded
	/// or unloaded (a tab opened or left), and a PasswordBox that hands its SecurePassword to the
	/// view model the way UserLoginView does (a PasswordBox's password cannot be bound).
	/// </summary>
	public static class ViewBehaviors
	{
		public static readonly DependencyProperty LoadedCommandProperty = RegisterEventCommand("LoadedCommand", FrameworkElement.LoadedEvent);

		public static readonly DependencyProperty UnloadedCommandProperty = RegisterEventCommand("UnloadedCommand", FrameworkElement.UnloadedEvent);

		public static readonly DependencyProperty SetsSecurePasswordProperty =
			DependencyProperty.RegisterAttached("SetsSecurePassword", typeof(bool), typeof(ViewBehaviors), new PropertyMetadata(false, OnSetsSecurePasswordChanged));

		public static ICommand GetLoadedCommand(DependencyObject d) { return (ICommand)d.GetValue(LoadedCommandProperty); }

		public static void SetLoadedCommand(DependencyObject d, ICommand value) { d.SetValue(LoadedCommandProperty, value); }

		public static ICommand GetUnloadedCommand(DependencyObject d) { return (ICommand)d.GetValue(UnloadedCommandProperty); }

		public static void SetUnloadedCommand(DependencyObject d, ICommand value) { d.SetValue(UnloadedCommandProperty, value); }

		public static bool GetSetsSecurePassword(DependencyObject d) { return (bool)d.GetValue(SetsSecurePasswordProperty); }

		public static void SetSetsSecurePassword(DependencyObject d, bool value) { d.SetValue(SetsSecurePasswordProperty, value); }

		/// <summary>
		/// The handler is attached once, when the first command arrives; it runs whichever command
		/// is bound when the event comes, with no parameter.
		/// </summary>
		static DependencyProperty RegisterEventCommand(string name, RoutedEvent routedEvent)
		{
			DependencyProperty property = null;
			property = DependencyProperty.RegisterAttached(name, typeof(ICommand), typeof(ViewBehaviors), new PropertyMetadata(null, (d, e) =>
			{
				UIElement element = d as UIElement;
				if (element != null && e.OldValue == null)
				{
					element.AddHandler(routedEvent, new RoutedEventHandler((s, a) =>
					{
						ICommand command = (ICommand)element.GetValue(property);
						if (command != null && command.CanExecute(null))
							command.Execute(null);
					}));
				}
			}));
			return property;
		}

		static void OnSetsSecurePasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PasswordBox box = d as PasswordBox;
			if (box != null && (bool)e.NewValue)
			{
				box.PasswordChanged += (s, a) =>
				{
					dynamic viewModel = box.DataContext;
					if (viewModel != null)
						viewModel.SecurePassword = box.SecurePassword;
				};
			}
		}
	}
}
