using System.Windows.Controls;

namespace FenveRia.WPF
{
	public partial class UserLoginView : UserControl
	{
		//imho shouldn't be here -> Aber als Codebehind macht das sehr wohl sinn, weil code
		//behind ganz klar der GUI layer ist und ohnehin nichts mit der business logik zu tun
		//hat außer der ViewModel intialisierung
		public UserLoginView(){ this.InitializeComponent(); }

		private void PasswordBox_PasswordChanged(object sender, System.Windows.RoutedEventArgs e)
		{
			// Any DataContext with a writable SecurePassword works; one without it throws at
			// runtime, while a null DataContext is skipped.
			dynamic viewModel = this.DataContext;

			if(viewModel != null)
			{
				viewModel.SecurePassword = ((PasswordBox)sender).SecurePassword;
			}
		}
	}
}
