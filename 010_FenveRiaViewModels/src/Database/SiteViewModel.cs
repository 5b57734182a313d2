/*
 * Edits one Site record loaded through a DataPersistenceClient, and flags it as local when its
 * name matches the localized local-connection text in any supported language. Most properties pass
 * values through to the Site object and raise change notifications. The port and DNS getters write
 * defaults into the site when it has no value, so simply reading them changes the record that is
 * later saved. UpdateCommand runs UpdateSite only while CanSave holds. For a local connection it
 * first stores the chosen endpoint type and discovery port in application settings, then saves the
 * site, sends the updated site through the mediator and asks for the workspace to close.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Input;
using MVVMFramework;
using FenveRia.Contracts;
using FenveRia.ViewModels.DatabasePersistenceService;
using System.Net.NetworkInformation;
using System.Resources;
using System.Reflection;
using System.Globalization;
using FenveRia.ViewModels.Properties;
using FenveRia.ViewModels.Helpers;

namespace FenveRia.ViewModels.Database
{
  // View Model for a Site
  public class SiteViewModel : WorkspaceViewModel
  {
    #region Data members

    /// <summary>
    /// The only route to stored data here: it loads the site, answers the company lookups in
    /// CompanyName and CanSave, and saves the site in UpdateSite.
    /// </summary>
    readonly DataPersistenceClient Proxy;
    Site _site;
    bool isLocalConnection = false;
    bool enableRemoteSites = false;

    // Command to update a Site
    ICommand _updateSiteCommand;

    /// <summary>
    /// Reads the LanguageStrings resources from this assembly; it is used for the title and for the
    /// per-culture check in IsLocalConnectionText.
    /// </summary>
    ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());

    #endregion // Data members

    #region Constructors

    // Create Site workspace with the data of an existing site
    public SiteViewModel(Guid SiteToView, DataPersistenceClient DatabaseProxy)            
			: base(AccessLevel.DataEntry)
    {
      this.DisplayName = rm.GetString("SiteViewMode_Title");
      this.Proxy = DatabaseProxy;
      // The SelectedSite setter reads the site's binding flags, so the site returned here must be
      // non-null.
      this.SelectedSite = this.Proxy.GetSiteByID(SiteToView);

      // This must run after SelectedSite is set, because it reads the loaded site's name.
      this.IsLocalConnection = IsLocalConnectionText(this.SelectedSite.SiteName);
    }

    #endregion // Constructors


    #region Overrides from ViewModelBase

    /// <summary>
    /// Called when a change is made to the active language. As this is a view model
    /// it needs to allow for the possibility that a descriptive label has changed.
    /// </summary>
    public override void UpdateLanguages()
    {
      // this view model has a display name
      DisplayName = rm.GetString("SiteViewMode_Title", Infralution.Localization.Wpf.CultureManager.UICulture);
    }
    #endregion

    #region Public Properties

    // Returns selected site data    
    public Site SelectedSite 
		{
      get
      {
        return _site;
      }
      private set
      {
        _site = value;

        // Makes at least one binding enabled: a site loaded with both flags false gets BasicHttp
        // switched on, so the binding check in CanSave passes for it.
        if (!_site.BasicHttpConnectionEnabled && !_site.WSHttpConnectionEnabled)
        {
          _site.BasicHttpConnectionEnabled = true;
        }

        OnPropertyChanged("SelectedSite");
      }
    }

    public string CompanyName
    {
      get
      {
        // Each read asks the proxy again; nothing is cached.
        return this.Proxy.GetCompanyByID(_site.CompanyID).CompanyName;
      }
    }

    public string SiteName
    {
      get
      {
        return this._site.SiteName;
      }

      set
      {
        _site.SiteName = value;
        OnPropertyChanged("SiteName");
      }
    }

    public string AddressLine1
    {
      get
      {
        return _site.AddressLine1;
      }

      set
      {
        _site.AddressLine1 = value;
        OnPropertyChanged("AddressLine1");
      }
    }

    public string AddressLine2
    {
      get
      {
        return _site.AddressLine2;
      }

      set
      {
        _site.AddressLine2 = value;
        OnPropertyChanged("AddressLine2");
      }
    }

    public string AddressLine3
    {
      get
      {
        return _site.AddressLine3;
      }

      set
      {
        _site.AddressLine3 = value;
        OnPropertyChanged("AddressLine3");
      }
    }

    public string County
    {
      get
      {
        return _site.County;
      }

      set
      {
        _site.County = value;
        OnPropertyChanged("County");
      }
    }

    public string Country
    {
      get
      {
        return _site.Country;
      }

      set
      {
        _site.Country = value;
        OnPropertyChanged("Country");
      }
    }

    public string PostCode
    {
      get
      {
        return _site.PostCode;
      }

      set
      {
        _site.PostCode = value;
        OnPropertyChanged("PostCode");
      }
    }

    public string SiteContactName
    {
      get
      {
        return _site.SiteContactName;
      }

      set
      {
        _site.SiteContactName = value;
        OnPropertyChanged("SiteContactName");
      }
    }

    public string TelephoneNumber
    {
      get
      {
        return _site.TelephoneNumber;
      }

      set
      {
        _site.TelephoneNumber = value;
        OnPropertyChanged("TelephoneNumber");
      }
    }

    public string EmailAddress
    {
      get
      {
        return _site.EmailAddress;
      }

      set
      {
        _site.EmailAddress = value;
        OnPropertyChanged("EmailAddress");
      }
    }

    public string Host
    {
      get
      {
        return _site.Host;
      }

      set
      {
        _site.Host = value;
        OnPropertyChanged("Host");
      }
    }

    public string Port
    {
      get
      {
        return _site.Port;
      }

      set
      {
        _site.Port = value;
        OnPropertyChanged("Port");
      }
    }

    public string DNSIdentity
    {
      get
      {
        // A missing identity is written into the site on first read, without a change
        // notification, so it is saved with the site even if the user never edits it.
        if (_site.DNSIdentity == null)
        {
          //Default identity
          _site.DNSIdentity = "DalvevioTest";
        }

        return _site.DNSIdentity;
      }

      set
      {
        _site.DNSIdentity = value;
        OnPropertyChanged("DNSIdentity");
      }
    }

    public bool BasicHttpConnectionEnabled
    {
      get
      {
        return _site.BasicHttpConnectionEnabled;
      }

      set
      {
        _site.BasicHttpConnectionEnabled = value;
        OnPropertyChanged("BasicHttpConnectionEnabled");
      }
    }

    public bool WSHttpConnectionEnabled
    {
      get
      {
        return _site.WSHttpConnectionEnabled;
      }

      set
      {
        _site.WSHttpConnectionEnabled = value;
        OnPropertyChanged("WSHttpConnectionEnabled");
      }
    }

    public int BasicHttpNetworkDiscoveryPort
    {
      get
      {
        // Zero counts as unset. A site stored with 0 reads back as the default, and because the
        // default is written into _site it is also what UpdateOrAddSite saves. The three port
        // getters below follow the same rule.
        if (_site.BasicHttpNetworkDiscoveryPort == 0)
        {
          //Default to port 8732
          _site.BasicHttpNetworkDiscoveryPort = 8732;
        }

        return _site.BasicHttpNetworkDiscoveryPort;
      }

      set
      {
        _site.BasicHttpNetworkDiscoveryPort = value;
        OnPropertyChanged("BasicHttpNetworkDiscoveryPort");
      }
    }

    public int WSHttpNetworkDiscoveryPort
    {
      get
      {
        if (_site.WSHttpNetworkDiscoveryPort == 0)
        {
          //Default to port 8734
          _site.WSHttpNetworkDiscoveryPort = 8734;
        }

        return _site.WSHttpNetworkDiscoveryPort;
      }

      set
      {
        _site.WSHttpNetworkDiscoveryPort = value;
        OnPropertyChanged("WSHttpNetworkDiscoveryPort");
      }
    }

    public int BasicHttpSensorCommunicationPort
    {
      get
      {
        if (_site.BasicHttpSensorCommunicationPort == 0)
        {
          //Default to port 8733
          _site.BasicHttpSensorCommunicationPort = 8733;
        }

        return _site.BasicHttpSensorCommunicationPort;
      }

      set
      {
        _site.BasicHttpSensorCommunicationPort = value;
        OnPropertyChanged("BasicHttpSensorCommunicationPort");
      }
    }

    public int WSHttpSensorCommunicationPort
    {
      get
      {
        if (_site.WSHttpSensorCommunicationPort == 0)
        {
          //Default to port 8735
          _site.WSHttpSensorCommunicationPort = 8735;
        }

        return _site.WSHttpSensorCommunicationPort;
      }

      set
      {
        _site.WSHttpSensorCommunicationPort = value;
        OnPropertyChanged("WSHttpSensorCommunicationPort");
      }
    }

    public bool CanSave
    {
      get
      {

        // Any one of these blocks saving: no company for the site's company ID, an empty name, or
        // both bindings turned off.
        if ((_site != null && Proxy.GetCompanyByID(_site.CompanyID) == null)
          || String.IsNullOrEmpty(this.SiteName)
          || (!_site.BasicHttpConnectionEnabled && !_site.WSHttpConnectionEnabled))
        {
          return false;
        }
        return true;
      }
    }

    public bool IsLocalConnection
    {
      get
      {
        return this.isLocalConnection;
      }

      set
      {
        this.isLocalConnection = value;
        OnPropertyChanged("IsLocalConnection");
      }
    }

    public bool EnableRemoteSites
    {
      get
      {
        // The getter ignores the backing field. It is false for a local connection and otherwise
        // follows the EnableRemoteSites application setting; the setter only stores the value and
        // notifies.
        return !(this.IsLocalConnection) && Settings.Default.EnableRemoteSites;
      }
      set
      {
        this.enableRemoteSites = value;
        OnPropertyChanged("EnableRemoteSites");
      }
    }
#endregion // Public Properties

    #region Commands

    public ICommand UpdateCommand
		{
			get
			{
				// The command is built once on first access and reused; its can-execute delegate
				// re-reads CanSave each time.
				if (_updateSiteCommand == null)
				{
          _updateSiteCommand = new RelayCommand(param => this.UpdateSite(),
                                                  param => this.CanSave);
        }
				return _updateSiteCommand;
			}
		}
		#endregion // Commands

		#region Private methods

		void UpdateSite()
		{
      if (this.IsLocalConnection)
      {
        // BasicHttp takes precedence: if both bindings are enabled, the local setting records
        // BasicHttpConnection with the BasicHttp discovery port.
        if (this.SelectedSite.BasicHttpConnectionEnabled)
        {
          Settings.Default.LocalConnectionType = LocalConnectionEndpointType.BasicHttpConnection;
          // Reading through the property rather than the field means a zero port is replaced by
          // its default before it goes into settings.
          Settings.Default.LocalConnectionNetworkDiscoveryPort = this.BasicHttpNetworkDiscoveryPort;
        }
        else
        {
          Settings.Default.LocalConnectionType = LocalConnectionEndpointType.WSHttpConnection;
          Settings.Default.LocalConnectionNetworkDiscoveryPort = this.WSHttpNetworkDiscoveryPort;
        }

        // Settings are saved before the site is written, so the local endpoint choice is kept even
        // if the database call that follows throws.
        Settings.Default.Save();
      }

			this.Proxy.UpdateOrAddSite(SelectedSite);

			// Update list of Sites
			this.MediatorProperty.NotifyColleagues("UpdateSiteRequest", this.SelectedSite);

			// Closing is requested through the mediator rather than done here, so the workspace
			// owner decides how to remove this view model.
			this.MediatorProperty.NotifyColleagues<WorkspaceViewModel>("ViewModelRequestClose", this);
		}

    /// <summary>
    /// Compares the text exactly and case-sensitively with the LocalConnectionText resource in each
    /// culture, using each Language member's name as the culture name. A match in any language
    /// returns true. Each member name must be a valid culture name, or the CultureInfo constructor
    /// throws.
    /// </summary>
    public bool IsLocalConnectionText(string textToCheck)
    {
      foreach (var val in Enum.GetValues(typeof(Language)))
      {
        if (rm.GetString("LocalConnectionText", new CultureInfo(val.ToString())) == textToCheck)
        {
          return true;
        }
      }

      return false;
    }

    #endregion // Private methods

    #region IDisposable

    /// <summary>
    /// Release any resources used by the instance of the view model
    /// </summary>
    protected override void OnDispose()
    {
      // Disposal sends the same close request that UpdateSite sends after saving.
      this.MediatorProperty.NotifyColleagues<WorkspaceViewModel>("ViewModelRequestClose", this);
    }
    #endregion
  }

}
