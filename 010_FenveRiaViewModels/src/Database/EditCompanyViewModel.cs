/*
 * Lets a user rename a company. The constructor copies the company's current name into the
 * editable CompanyName. The update command writes that name back through the persistence proxy.
 * The command is enabled only when the name is non-empty, differs from the local-machine label in
 * every Language culture, and matches no company the proxy returns. After saving, it broadcasts a
 * refresh carrying the company and then asks for this workspace to close.
 */
using System;
using System.Linq;
using System.Resources;
using FenveRia.Contracts;
using FenveRia.ViewModels.DatabasePersistenceService;
using Infralution.Localization.Wpf;
using MVVMFramework;
using System.Globalization;
using System.Reflection;

namespace FenveRia.ViewModels.Database
{
    public class EditCompanyViewModel : WorkspaceViewModel
    {
        /// <summary>
        /// Supplies both the window title, in CultureManager.UICulture, and the reserved
        /// local-machine label in each supported language.
        /// </summary>
        private ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        private readonly DataPersistenceClient proxy;

        public EditCompanyViewModel(Company companyToEdit, DataPersistenceClient DatabaseProxy):base(AccessLevel.Customer)
        {   
            DisplayName = rm.GetString("EditCompanyViewModel_Title", CultureManager.UICulture);

            proxy = DatabaseProxy;

            CompanyBeingEditted = companyToEdit;

            // The name is copied rather than bound, so typing leaves the Company object untouched
            // until UpdateCompany runs.
            CompanyName = CompanyBeingEditted.CompanyName;
        }

        /// <summary>
        /// DisplayName is resolved only once in the constructor, so a language switch must re-read
        /// it here.
        /// </summary>
        public override void UpdateLanguages()
        {
            base.DisplayName = rm.GetString("EditCompanyViewModel_Title", CultureManager.UICulture);
        }

        #region Public Properties
        private string companyName;
        public string CompanyName
        {
            get
            {
                return companyName;
            }
            set
            {
                companyName = value;

                OnPropertyChanged("CompanyName");
            }
        }

        private Company companyBeingEditted;
        public Company CompanyBeingEditted
        {
            get
            {
                return companyBeingEditted;
            }
            set
            {
                companyBeingEditted = value;
                OnPropertyChanged("CompanyBeingEditted");
            }
        }
        #endregion

        #region Commands
        private RelayCommand updateComapnyCommand;
        public System.Windows.Input.ICommand UpdateCompanyCommand
        {
            get
            {
                // Built lazily once and cached, so every binding shares one command instance.
                if (updateComapnyCommand == null)
                    updateComapnyCommand = new RelayCommand(param => UpdateCompany(), param => CanSave);
                return updateComapnyCommand;
            }
        }
        #endregion

        #region Command Availability Checks
        /// <summary>
        /// The checks short-circuit: an empty name never reaches the culture loop, and the proxy is
        /// queried only after both local checks pass, but then on every CanExecute evaluation.
        /// </summary>
        bool CanSave
        {
            get
            {
                // Make sure that we dont save a company with the same name as another one already present
                return !String.IsNullOrEmpty(CompanyName) && !IsLocalMachineText(CompanyName) && proxy.GetCompany(CompanyName).Count() == 0;
            }
        }

        /// <summary>
        /// Each Language enum name is used as a culture name, so each must be valid for CultureInfo
        /// or the constructor throws.
        /// </summary>
        private bool IsLocalMachineText(string textToCheck)
        {
            foreach (var culture in Enum.GetValues(typeof(Language)))
            {
                if (rm.GetString("LocalMachineText", new CultureInfo(culture.ToString())) == textToCheck)
                    return true;
            }

            return false;
        }

        #endregion

        private void UpdateCompany()
        {
            // The entity is changed only here, immediately before it is persisted.
            CompanyBeingEditted.CompanyName = CompanyName;

            proxy.UpdateOrAddCompany(CompanyBeingEditted);

            // Listeners get the saved company first; the close request is sent only after that.
            MediatorProperty.NotifyColleagues("RefreshCompanyRequest", CompanyBeingEditted);

            MediatorProperty.NotifyColleagues<WorkspaceViewModel>("ViewModelRequestClose", this);
        }
    }
}
