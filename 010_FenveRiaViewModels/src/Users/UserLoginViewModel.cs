using System.Linq;
using System.Text;
using MVVMFramework;
using System.Windows.Input;
using FenveRia.Contracts;
using Dalvevio.Cryptography;
using System.Resources;
using System.Reflection;
using Infralution.Localization.Wpf;
using FenveRia.ViewModels.DatabasePersistenceService;

namespace FenveRia.ViewModels.Users
{
	/// <summary>
	/// A class that manages the UI for a user control that the user can use to log in.  The entered credentials
	/// are passed along to the Colleagues as a message.
	/// </summary>
	public class UserLoginViewModel : WorkspaceViewModel
	{
		readonly DataPersistenceClient proxy;
		ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
		private string userName;
		private RelayCommand logOnCommand;
		private RelayCommand cancelCommand;
		/// <summary>
		/// Setup default properties of the UserLoginViewModel and a reference to a proxy to communicate with the database
		/// </summary>
		/// <param name="DatabaseProxy">The proxy used to communicate with the database</param>
		public UserLoginViewModel(DataPersistenceClient DatabaseProxy) : base(AccessLevel.Operator)
		{
			DisplayName = rm.GetString("LoginText", CultureManager.UICulture);
			proxy = DatabaseProxy;
		}

		/// <summary>
		/// A function to update the language used in the ViewModel
		/// </summary>
		public override void UpdateLanguages()
		{
			DisplayName = rm.GetString("LoginText", CultureManager.UICulture);
		}

		#region Properties

		public string UserName
		{
			get
			{
				return userName;
			}
			set
			{
				userName = value;
				OnPropertyChanged("UserName");
			}
		}

		public System.Security.SecureString SecurePassword { get; set; }

		#endregion

		/// <summary>
		/// The function associated with the LogOnCommand.  This method will send a message to a message broker with the
		/// name of the message and the User details, then it will notify all other Colleagues that this ViewModel can be
		/// closed.
		/// </summary>
		private void SendLogOnRequest()
		{
			// Requires SecurePassword to be set by the view before the command runs. The message
			// carries the password as a plain string.
			User userLoggedOn = new User { Password = SecurePassword.ToInsecureString(), UserName = UserName };
			MediatorProperty.NotifyColleagues<User>("UserLogon", userLoggedOn);

			// The logon message goes out before the close request, so receivers handle the
			// credentials while this view model is still open.
			MediatorProperty.NotifyColleagues<WorkspaceViewModel>("ViewModelRequestClose", this);
		}
		/// <summary>
		/// The function associated with the CancelCommand.  This method will send message to a message broker to inform
		/// the application to close this ViewModel.
		/// </summary>
		private void CancelLogOn()
		{
			MediatorProperty.NotifyColleagues<WorkspaceViewModel>("ViewModelRequestClose", this);
		}

		#region ICommand Commands
		/// <summary>
		/// Get the command that is specifically used to log on
		/// </summary>
		public ICommand LogOnCommand
		{
			get
			{
				// Built once and cached, so bindings always get the same command instance.
				if (logOnCommand == null)
					logOnCommand = new RelayCommand(param => SendLogOnRequest());

				return logOnCommand;
			}
		}
		/// <summary>
		/// Get the command that is specifically used to cancel out from the login menu
		/// </summary>
		public ICommand CancelCommand
		{
			get
			{
				if (cancelCommand == null)
					cancelCommand = new RelayCommand(param => CancelLogOn());

				return cancelCommand;
			}
		}
		#endregion
	}
}
