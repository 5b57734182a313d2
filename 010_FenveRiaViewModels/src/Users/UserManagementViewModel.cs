/*
 * Lets a user list, add, modify and delete accounts kept through a database proxy, exposing
 * bindable state and commands for a form. LoadedCommand runs Initialize, which fetches all users
 * and selects the first. EnableAddUserCommand or EnableModifyUserCommand put the form into edit
 * mode, and UpdateOrAddUserCommand saves and then resets the form. Users is the shared state: adds
 * and deletes keep it in step with the database, and CanAdd and CanModify stay false until
 * Initialize has filled it. The access levels offered in the form depend on the caller's own level
 * and are rebuilt in UpdateLanguages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using MVVMFramework;
using DrWPF.Windows.Data;
using FenveRia.Contracts;
using System.Windows.Input;
using System.Resources;
using System.Reflection;
using Infralution.Localization.Wpf;
using System.Security;
using Dalvevio.Cryptography;
using FenveRia.ViewModels.DatabasePersistenceService;

namespace FenveRia.ViewModels.Users
{
	public class UserManagementViewModel : WorkspaceViewModel
	{
		private readonly DataPersistenceClient databaseProxy;
		private ObservableCollection<User> users;
		private ObservableDictionary<int, string> accessLevels;
		ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
		private User selectedUser;
		private string newUserName;
		private int newAccessLevel;
		private bool enableEditting;
		private bool enableModifyUser;
		private string informationString;
		public UserManagementViewModel(DataPersistenceClient databaseProxy, AccessLevel CurrentAccessLevel) : base(AccessLevel.Operator)
		{
			this.databaseProxy = databaseProxy;

			// AccessLevels must exist and UserAccessLevel must be set before UpdateLanguages runs,
			// because that method clears the dictionary and uses the level to choose which entries
			// to add.
			AccessLevels = new ObservableDictionary<int, string>();
			NewAccessLevel = 1;
			UserAccessLevel = CurrentAccessLevel;
			UpdateLanguages();
		}

		/// <summary>
		/// A function to update the language used in the ViewModel
		/// </summary>
		public override void UpdateLanguages()
		{
			DisplayName = rm.GetString("UserAccountsText", CultureManager.UICulture);
			// Clearing first stops a second call, such as after a language change, from adding the
			// same keys again.
			AccessLevels.Clear();
			AccessLevels.Add(((int)AccessLevel.Operator), rm.GetString("AccessLevel_Basic", CultureManager.UICulture));
			AccessLevels.Add(((int)AccessLevel.Supervisor), rm.GetString("AccessLevel_Supervisor", CultureManager.UICulture));
			// Levels are compared in enum order. A Supervisor caller gets only the Operator and
			// Supervisor entries, while any level ordered above Supervisor also gets Engineer; the
			// Manufacturer entry needs an exact match.
			if (UserAccessLevel > AccessLevel.Supervisor)
			{
				AccessLevels.Add(((int)AccessLevel.Engineer), rm.GetString("AccessLevel_Engineer", CultureManager.UICulture));
			}
			if (UserAccessLevel >= AccessLevel.Developer)
			{
				AccessLevels.Add(((int)AccessLevel.Developer), rm.GetString("AccessLevel_Developer", CultureManager.UICulture));
			}
			if (UserAccessLevel == AccessLevel.Manufacturer)
			{
				AccessLevels.Add(((int)AccessLevel.Manufacturer), rm.GetString("AccessLevel_Manufacturer", CultureManager.UICulture));
			}
		}

		#region Properties
		public ObservableCollection<User> Users
		{
			get
			{
				return users;
			}
			set
			{
				users = value;
				OnPropertyChanged("Users");
			}
		}

		public ObservableDictionary<int, string> AccessLevels
		{
			get
			{
				return accessLevels;
			}
			set
			{
				accessLevels = value;
				OnPropertyChanged("AccessLevels");
			}
		}

		public User SelectedUser
		{
			get
			{
				return selectedUser;
			}
			set
			{
				selectedUser = value;
				OnPropertyChanged("SelectedUser");
			}
		}

		public string NewUserName
		{
			get
			{
				return newUserName;
			}
			set
			{
				newUserName = value;
				OnPropertyChanged("NewUserName");
			}
		}

		public int NewAccessLevel
		{
			get
			{
				return newAccessLevel;
			}
			set
			{
				newAccessLevel = value;
				OnPropertyChanged("NewAccessLevel");
			}
		}

		public bool EnableEditting
		{
			get
			{
				return enableEditting;
			}
			set
			{
				enableEditting = value;
				OnPropertyChanged("EnableEditting");
			}
		}

		public bool EnableModifyUser
		{
			get
			{
				return enableModifyUser;
			}
			set
			{
				enableModifyUser = value;
				OnPropertyChanged("EnableModifyUser");
			}
		}

		public string InformationString
		{
			get
			{
				return informationString;
			}
			set
			{
				informationString = value;
				OnPropertyChanged("InformationString");
			}
		}
		public SecureString OldPassword { get; set; }
		public SecureString NewPassword { get; set; }

		#endregion

		#region ICommand Commands

		/// <summary>
		/// Replaces Users with a fresh copy from the database, and InvalidateRequerySuggested makes
		/// WPF re-check CanExecute so the commands that depend on Users become enabled.
		/// </summary>
		private void Initialize()
		{
			InformationString = string.Empty;
			Users = new ObservableCollection<User>(databaseProxy.GetAllUsers());

			if (Users.Count() > 0)
			{
				SelectedUser = Users[0];
			}
			CommandManager.InvalidateRequerySuggested();
		}

		private void UpdateOrAddUser()
		{
			// In modify mode the form's name and level are overwritten by the selected user's
			// values, so modifying changes only the password.
			if (EnableModifyUser)
			{
				NewUserName = SelectedUser.UserName;
				NewAccessLevel = SelectedUser.AccessLevel;
			}

			// A new ID is generated every time and is swapped for the stored ID when the name
			// already exists, so an update keeps the record's identity.
			User userToAddOrUpdate = new User { UserName = NewUserName, AccessLevel = NewAccessLevel, ID = Guid.NewGuid(), Password = NewPassword.EncryptString() };
			User qeuryingUser = databaseProxy.GetUserByUserName(userToAddOrUpdate.UserName).FirstOrDefault();
			if (qeuryingUser != null)
			{
				userToAddOrUpdate.ID = qeuryingUser.ID;
				// An existing name is rejected in add mode; in modify mode the entered old
				// password must equal the stored one after decryption, otherwise nothing is saved.
				if (EnableModifyUser)
				{
					if (OldPassword.ToInsecureString() == qeuryingUser.Password.DecryptString().ToInsecureString())
					{
						databaseProxy.UpdateOrAddUser(userToAddOrUpdate);
					}
					else
					{
						InformationString = rm.GetString("LogInFailedTitleText", CultureManager.UICulture);
					}
				}
				else
				{
					InformationString = rm.GetString("UserExistsText", CultureManager.UICulture);
				}
			}
			else
			{
				// The first account is forced up to at least level 3; for example, adding a first
				// user at level 1 saves them at 3 and shows the engineer-required message.
				if (Users.Count == 0)
				{
					if (userToAddOrUpdate.AccessLevel < 3)
					{
						userToAddOrUpdate.AccessLevel = 3;
						InformationString = rm.GetString("EngineerAccountRequiredText", CultureManager.UICulture);
					}
				}

				databaseProxy.UpdateOrAddUser(userToAddOrUpdate);
				// Only the add branch changes Users; an update writes to the database alone.
				Users.Add(userToAddOrUpdate);
				SelectedUser = userToAddOrUpdate;
			}
			// Runs on every path, including refusals, so the entered name and passwords are
			// cleared even when nothing was saved.
			ResetNewUserInformation();
			CommandManager.InvalidateRequerySuggested();
		}

		/// <summary>
		/// Sets all the properties required for adding a new user back to default and clears the relevant form fields.
		/// </summary>
		private void ResetNewUserInformation()
		{
			EnableEditting = false;
			EnableModifyUser = false;
			NewAccessLevel = (int)AccessLevel.Operator;
			NewUserName = string.Empty;
			NewPassword = new SecureString();
			OldPassword = new SecureString();
		}

		/// <summary>
		/// Add and modify differ only in EnableModifyUser, which steers the branch UpdateOrAddUser
		/// takes.
		/// </summary>
		private void EnableAddUser()
		{
			InformationString = string.Empty;
			EnableEditting = true;
			EnableModifyUser = false;
		}
		private void ModifyUser()
		{
			InformationString = string.Empty;
			EnableEditting = true;
			EnableModifyUser = true;
		}
		/// <summary>
		/// Accounts at Engineer level or above can be deleted only while another such account
		/// remains, or when the account is the only user. For example, with one Engineer and one
		/// Operator, deleting the Engineer is refused and deleting the Operator is allowed.
		/// </summary>
		private void DeleteUser()
		{
			InformationString = string.Empty;
			// This list is built before removal, so its count includes the selected user.
			List<User> listOfEngineers = Users.Where(x => x.AccessLevel >= (int)AccessLevel.Engineer).ToList();
			if (SelectedUser.AccessLevel >= (int)AccessLevel.Engineer)
			{
				if (listOfEngineers.Count() > 1 || Users.Count() == 1)
				{
					databaseProxy.DeleteUser(SelectedUser.ID);
					Users.Remove(SelectedUser);

					// After removal the first remaining user becomes selected; if none remain, the
					// selection is left unchanged.
					if (Users.Count > 0)
					{
						SelectedUser = Users[0];
					}
				}
				else
				{
					InformationString = rm.GetString("EngineerAccountRequiredText", CultureManager.UICulture);
				}
			}
			else
			{
				databaseProxy.DeleteUser(SelectedUser.ID);
				Users.Remove(SelectedUser);

				if (Users.Count > 0)
				{
					SelectedUser = Users[0];
				}
			}
			CommandManager.InvalidateRequerySuggested();
		}

		/// <summary>
		/// Get the command that is used to populate the list of users when a user first arrives in the app parts
		/// </summary>
		public ICommand LoadedCommand
		{
			// Each read builds a new RelayCommand instance.
			get
			{
				return new RelayCommand(param => Initialize());
			}
		}
		/// <summary>
		/// Get the command that is specifically used to add a new user or update an existing one
		/// </summary>
		public ICommand UpdateOrAddUserCommand
		{
			get
			{
				return new RelayCommand(param => UpdateOrAddUser(), param => this.CanAdd);
			}
		}
		/// <summary>
		/// Get the command that is specifically used to cancel the action of adding a new user
		/// </summary>
		public ICommand CancelChangesCommand
		{
			get
			{
				return new RelayCommand(param => ResetNewUserInformation());
			}
		}
		/// <summary>
		/// Get the command that is specifically used to add a new user
		/// </summary>
		public ICommand EnableAddUserCommand
		{
			get
			{
				return new RelayCommand(param => EnableAddUser());
			}
		}
		/// <summary>
		/// Get the command that is specifically used to enable the modification of a user
		/// </summary>
		public ICommand EnableModifyUserCommand
		{
			get
			{
				return new RelayCommand(param => ModifyUser(), param => this.CanModify);
			}
		}
		/// <summary>
		/// Determine if a new user can be added
		/// </summary>
		public bool CanAdd
		{
			get
			{
				// This stays false until Initialize has loaded Users and a name has been entered.
				return this.Users != null &&
					  !string.IsNullOrEmpty(NewUserName);
			}
		}
		/// <summary>
		/// Determine if a user can be modified
		/// </summary>
		public virtual bool CanModify
		{
			get
			{
				// Returns false before loading, when the list is empty, or when nothing is
				// selected.
				if (this.Users == null)
				{
					return false;
				}
				if (this.Users.Count > 0 && SelectedUser != null)
				{
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// Get the command that is specifically used to delete a user
		/// </summary>
		public ICommand DeleteUserCommand
		{
			get
			{
				// Deleting is enabled whenever a user is selected; the engineer rule is checked
				// only when the command runs.
				return new RelayCommand(param => DeleteUser(), param => SelectedUser != null);
			}
		}
		#endregion
	}
}
