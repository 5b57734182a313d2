using System;
using System.Dynamic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Markup;
using FenveRia.ViewModels;
using MVVMFramework;

namespace FenveRia.WPF
{
	public partial class App : Application
	{
		/// <summary>
		/// Runs before any element exists, so every element defaults to the current culture's
		/// language instead of en-US. Overriding it later would not affect elements already
		/// created.
		/// </summary>
		static App()
		{
			//set default language for localization extension
			FrameworkElement.LanguageProperty.OverrideMetadata
			(
				typeof(FrameworkElement),
				new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag))
			);
		}


		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

			DockableMainWindow main = new DockableMainWindow();

			MainWindowViewModel mainWindowViewModel = new MainWindowViewModel();

			// When the ViewModel asks to be closed, close the window. 
			EventHandler handler = null;
			// The handler removes itself before closing, so it runs at most once.
			handler = delegate { mainWindowViewModel.RequestClose -= handler; main.Close(); };
			mainWindowViewModel.RequestClose += handler;

			// Allow all controls in the window to bind to the ViewModel by setting the 
			// DataContext, which propagates down the element tree.
			main.DataContext = mainWindowViewModel;
			main.Show();
		}

		protected override void OnLoadCompleted(System.Windows.Navigation.NavigationEventArgs e)
		{
			base.OnLoadCompleted(e);
		}

		protected override void OnExit(ExitEventArgs e)
		{
			base.OnExit(e);
		}
	}
}
