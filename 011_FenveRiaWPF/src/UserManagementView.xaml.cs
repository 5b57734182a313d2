/*
 * Hands the two password boxes' SecurePassword values to whatever DataContext holds, setting its
 * NewPassword and OldPassword properties by name at run time through dynamic.
 */
using System.Security;
using System.Windows.Controls;

namespace FenveRia.WPF
{
	public partial class UserManagementView : UserControl
	{
		public UserManagementView() { this.InitializeComponent(); }

		private void NewPassword_PasswordChanged(object sender, System.Windows.RoutedEventArgs e)
		{
			dynamic viewModel = this.DataContext;

			// An empty box is skipped, so clearing a field keeps the last non-empty password in
			// the view model.
			if(viewModel != null && ((PasswordBox)sender).SecurePassword.Length > 0)
			{
				viewModel.NewPassword = ((PasswordBox)sender).SecurePassword;
			}
		}

		private void OldPassword_PasswordChanged(object sender, System.Windows.RoutedEventArgs e)
		{
			dynamic viewModel = this.DataContext;

			if(viewModel != null && ((PasswordBox)sender).SecurePassword.Length > 0)
			{
				viewModel.OldPassword = ((PasswordBox)sender).SecurePassword;
			}
		}

		private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			dynamic viewModel = this.DataContext;

			if(viewModel != null)
			{
				viewModel.NewPassword = this.NewPassword.SecurePassword;
			}

			if(viewModel != null)
			{
				viewModel.OldPassword = this.OldPassword.SecurePassword;
			}

			// Both boxes are emptied only after their values are copied.
			this.NewPassword.Clear();
			this.OldPassword.Clear();
		}
	}
}
