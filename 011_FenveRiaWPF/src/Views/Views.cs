using System.Windows.Controls;

namespace FenveRia.WPF
{
	// The views of the view models that the code opens; ViewTemplates.xaml maps each view model
	// type to its view. They bind the view model and have no code of their own.
	public partial class AdpaterConfigurationView : UserControl { public AdpaterConfigurationView() { InitializeComponent(); } }
	public partial class ClientConfigurationView : UserControl { public ClientConfigurationView() { InitializeComponent(); } }
	public partial class DatabaseServerView : UserControl { public DatabaseServerView() { InitializeComponent(); } }
	public partial class EditCompanyView : UserControl { public EditCompanyView() { InitializeComponent(); } }
	public partial class EditLiveDisplayView : UserControl { public EditLiveDisplayView() { InitializeComponent(); } }
	public partial class EditSensorManagementDisplayView : UserControl { public EditSensorManagementDisplayView() { InitializeComponent(); } }
	public partial class EndpointLogonView : UserControl { public EndpointLogonView() { InitializeComponent(); } }
	public partial class EthernetAdapterConfigurationView : UserControl { public EthernetAdapterConfigurationView() { InitializeComponent(); } }
	public partial class ExtendedEndpointLogonView : UserControl { public ExtendedEndpointLogonView() { InitializeComponent(); } }
	public partial class OfflineFilterAnalysisView : UserControl { public OfflineFilterAnalysisView() { InitializeComponent(); } }
	public partial class OfflineLogAnalysisView : UserControl { public OfflineLogAnalysisView() { InitializeComponent(); } }
	public partial class RemoteTrendingAndLoggingView : UserControl { public RemoteTrendingAndLoggingView() { InitializeComponent(); } }
	public partial class SensorConfigAveragingAndAutoTrackView : UserControl { public SensorConfigAveragingAndAutoTrackView() { InitializeComponent(); } }
	public partial class SensorConfigIOView : UserControl { public SensorConfigIOView() { InitializeComponent(); } }
	public partial class SensorConfigSignalCalibrationView : UserControl { public SensorConfigSignalCalibrationView() { InitializeComponent(); } }
	public partial class SensorConfigSignalProcessingView : UserControl { public SensorConfigSignalProcessingView() { InitializeComponent(); } }
	public partial class SensorDetailsView : UserControl { public SensorDetailsView() { InitializeComponent(); } }
	public partial class SensorDiagnosticsView : UserControl { public SensorDiagnosticsView() { InitializeComponent(); } }
	public partial class SensorDisplayView : UserControl { public SensorDisplayView() { InitializeComponent(); } }
	public partial class SensorManagementDisplayItemView : UserControl { public SensorManagementDisplayItemView() { InitializeComponent(); } }
	public partial class SensorManagementDisplayView : UserControl { public SensorManagementDisplayView() { InitializeComponent(); } }
	public partial class SensorParameterView : UserControl { public SensorParameterView() { InitializeComponent(); } }
	public partial class SensorSetupView : UserControl { public SensorSetupView() { InitializeComponent(); } }
	public partial class ServiceManagerSettingsView : UserControl { public ServiceManagerSettingsView() { InitializeComponent(); } }
	public partial class SiteServerView : UserControl { public SiteServerView() { InitializeComponent(); } }
	public partial class SiteView : UserControl { public SiteView() { InitializeComponent(); } }
}
