using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenveRia.WPF
{
	/// <summary>
	/// What the views need beyond bindings: a view model's load command run when its view is
	/// loaded, and a PasswordBox that hands its SecurePassword to the view model the way
	/// UserLoginView does (a PasswordBox's password cannot be bound).
	/// </summary>
	public static class ViewBehaviors
	{
		public static readonly DependencyProperty LoadedCommandProperty =
			DependencyProperty.RegisterAttached("LoadedCommand", typeof(ICommand), typeof(ViewBehaviors), new PropertyMetadata(null, OnLoadedCommandChanged));

		public static readonly DependencyProperty SetsSecurePasswordProperty =
			DependencyProperty.RegisterAttached("SetsSecurePassword", typeof(bool), typeof(ViewBehaviors), new PropertyMetadata(false, OnSetsSecurePasswordChanged));

		public static ICommand GetLoadedCommand(DependencyObject d) { return (ICommand)d.GetValue(LoadedCommandProperty); }

		public static void SetLoadedCommand(DependencyObject d, ICommand value) { d.SetValue(LoadedCommandProperty, value); }

		public static bool GetSetsSecurePassword(DependencyObject d) { return (bool)d.GetValue(SetsSecurePasswordProperty); }

		public static void SetSetsSecurePassword(DependencyObject d, bool value) { d.SetValue(SetsSecurePasswordProperty, value); }

		static void OnLoadedCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FrameworkElement element = d as FrameworkElement;
			// The handler is attached once, when the first command arrives; it runs whichever
			// command is bound when the view loads.
			if (element != null && e.OldValue == null)
			{
				element.Loaded += (s, a) =>
				{
					ICommand command = GetLoadedCommand(element);
					if (command != null && command.CanExecute(null))
						command.Execute(null);
				};
			}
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
