using System;
using System.Text;
using Infralution.Localization.Wpf;
using MVVMFramework;
using SensorCommunication.Contracts;
using FenveRia.ViewModels.SensorConfig;


namespace FenveRia.ViewModels.NavigationTreeView
{
    /// <summary>
    ///  Represents a view model for the navigation tree item used to configure a sensor
    /// </summary>
    public class NavigationSensorConfigurationTreeViewItem : NavigationTreeViewItem
    {
        #region Fields


        #endregion
        #region Properties
        private System.Resources.ResourceManager rm = new System.Resources.ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", System.Reflection.Assembly.GetExecutingAssembly());
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the NavigationSensorConfigurationTreeViewItem class.
        /// </summary>
        /// <param name="parent">The parent tree node for this new item.</param>
        /// <param name="SensorToConfigure">The sensor to configure.</param>
        /// <param name="isOfflineConnection">Indicates whether this item should be displayed offline.</param>
        /// <param name="RequiredAccessLevel">The user access level required to view this sub-navigation node.</param>
        public NavigationSensorConfigurationTreeViewItem(NavigationTreeViewItem parent, SensorConfiguration SensorToConfigure, bool isOfflineConnection, AccessLevel RequiredAccessLevel)
            : base(parent, true, isOfflineConnection, RequiredAccessLevel)
        {
            // The name is looked up without an explicit culture, so it follows the thread's UI
            // culture rather than CultureManager.UICulture.
            this.Name = rm.GetString("SensorConfigurationView_Title");
            this.Sensor = SensorToConfigure;

        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the sensor configuration represented by this item.
        /// </summary>
        public SensorConfiguration Sensor
        {
            get;
            private set;
        }
        #endregion

        #region Overidden Methods

        /// <summary>
        /// Loads the children for this view model.
        /// </summary>
        public override void LoadChildren()
        {
            // This item must sit below a site and an endpoint item; the casts and member accesses
            // below depend on both being present.
            Guid SiteID = this.GetParentOfType<NavigationSiteTreeViewItem>().SiteItem.ID;
            FenveRia.ViewModels.SensorNetworkServiceProxy.SensorNetworkServiceClient sensorProxy;

            DatabasePersistenceService.DataPersistenceClient databaseProxy = this.GetParentOfType<NavigationSiteTreeViewItem>().DataProxy;
            if (this.IsOfflineConnection == false)
            {

                // Only an online connection takes the endpoint's sensor proxy; offline, the IO
                // view model gets null.
                sensorProxy = this.GetParentOfType<NavigationEndpointTreeViewItem>().SensorProxy;

            }
            else
            {
                sensorProxy = null;
            }
            string name = this.GetParentOfType<NavigationEndpointTreeViewItem>().Name;

            SensorConfigIOViewModel IOModel = new SensorConfigIOViewModel(SiteID, name, this.Sensor, databaseProxy, sensorProxy, this.IsOfflineConnection, true);

           
            

            //Add the children
            this.Children.Add(new NavigationTerminationTreeViewItem(this, rm.GetString("SensorConfigIOView_Title"), IOModel, !this.IsOfflineConnection, this.UserAccessLevel));
            

        }
        #endregion
    }
}
