/*
 * Charts live values for a set of sensor parameters chosen from the navigation tree, polling each
 * sensor once a second while the view has focus. AddDisplay and DisconnectSensorRequest add and
 * remove SensorParameterViewModel entries in Models, and modelToTreeLinkDictionary maps each entry
 * back to the tree item that asked for it. A one-second timer drives UpdateTrend, which uses that
 * tree item to reach the sensor network proxy. It makes one live-parameter request per sensor and
 * fans the result out to every parameter of that sensor. Reconnect attempts, the connected flags
 * and per-parameter read counters are kept on the models themselves, and SaveDisplayToXML writes
 * the current set out as a named live display.
 */
using Dalvevio.WPF.Controls.ViewModels.FrontPageDisplay;
using Dalvevio.WPF.Controls.Models;
using MVVMFramework;
using FenveRia.ViewModels.XML;
using System;
using System.Collections.Generic;
using SensorCommunication.Contracts;
using System.Timers;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using static HydroLinkProtocol.HydroLink;
using BaudRate = HydroLinkProtocol.HydroLink.BaudRate;
using System.Windows;
using System.Windows.Input;
using SensorClass;
using System.Reflection;
using System.Collections.ObjectModel;
using FenveRia.ViewModels.NavigationTreeView;
using FenveRia.ViewModels.ServiceConfigurationProxy;
using System.ServiceModel.Channels;
using FenveRia.ViewModels.Helpers;
using System.Windows.Media;
using Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay;
using HelperClasses;

namespace FenveRia.ViewModels.SensorDisplay
{
    // Used to contain the Chart output and allows us to format the display
    public class SensorDisplayViewModel : WorkspaceViewModel
    {
        /// <summary>
        /// Polling timer set to 1000 ms in the constructor; only the focus commands and the end of
        /// each UpdateTrend start it, and only LostFocusCommand, the Elapsed handler and OnDispose
        /// stop it.
        /// </summary>
        Timer updateTimer;

        /// <summary>
        /// This dictonary link is used to link a started Model object (which contains all the data needed by the chart) to
        /// the SensorDisplayItem that requested the trend.  This is so that when we update the values, we know what field to update
        /// in the Navigation Item.
        /// </summary>
        public Dictionary<SensorParameterViewModel, NavigationSensorDisplayTreeViewItem> modelToTreeLinkDictionary;

        /// <summary>
        /// Configuration service client; assigned only in ConnectToConfigService, which UpdateTrend
        /// calls after a failed tick.
        /// </summary>
        private FenveRiaServiceManagerClient configProxy;

        /// <summary>
        /// Resource Manager for Loading our string resources
        /// </summary>
        private System.Resources.ResourceManager rm = new System.Resources.ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", System.Reflection.Assembly.GetExecutingAssembly());

        /// <summary>
        /// Used in the chart to make random colours
        /// </summary>
        private RandomPastelColorGenerator colourGenerator = new RandomPastelColorGenerator();

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="userLevel"></param>
        public SensorDisplayViewModel(AccessLevel userLevel)
            : base(AccessLevel.Standard)
        {
            // Registering with the mediator lets the methods marked MediatorMessageSink receive
            // config-update and disconnect messages. The timer is created here but not started, so
            // nothing is polled until GotFocusCommand runs.
            DisplayName = rm.GetString("SensorDisplayText");
            MediatorProperty.Register(this);
            CanAddAsBookmark = true;
            // Supervisor status comes from the userLevel argument, compared against
            // AccessLevel.Supervisor.
            IsSupervisor = (userLevel >= AccessLevel.Supervisor);
            Models = new ObservableCollection<SensorParameterViewModel>();
            modelToTreeLinkDictionary = new Dictionary<SensorParameterViewModel, NavigationSensorDisplayTreeViewItem>();
            updateTimer = new Timer(1000);
            updateTimer.Elapsed += updateTimer_Elapsed;
        }

        private ICommand gotFocusCommand;
        /// <summary>
        /// Coordinates starting and stopping the trends when the user focuses on the view model
        /// </summary>
        public ICommand GotFocusCommand
        {
            get
            {
                // The command is built on the first get and the same instance is returned
                // afterwards.
                if (gotFocusCommand == null)
                {
                    gotFocusCommand = new RelayCommand((param) =>
                    {
                        // Focusing the view begins polling; each tick then restarts the timer
                        // itself from UpdateTrend's finally block.
                        updateTimer.Start();
                    });
                }
                return gotFocusCommand;
            }
        }

        private ICommand lostFocusCommand;
        /// <summary>
        /// Coordinates starting and stopping the trends when the user moves away from the view model
        /// </summary>
        public ICommand LostFocusCommand
        {
            get
            {
                if (lostFocusCommand == null)
                {
                    lostFocusCommand = new RelayCommand((param) =>
                    {
                        // Stops the next tick; a tick already in progress is not interrupted.
                        updateTimer.Stop();
                    });
                }
                return lostFocusCommand;
            }
        }

        private ObservableCollection<SensorParameterViewModel> models;
        /// <summary>
        /// Holds a collection of all the models we want to chart together
        /// </summary>
        public ObservableCollection<SensorParameterViewModel> Models
        {
            get { return models; }
            set
            {
                // Replacing the collection raises a change notification so bound charts rebind to
                // the new instance.
                models = value;
                OnPropertyChanged("Models");
            }
        }

        private bool isSupervisor;
        /// <summary>
        /// Holds if the user is a supervisor
        /// </summary>
        public bool IsSupervisor
        {
            get { return isSupervisor; }
            set 
            { 
                isSupervisor = value;
                OnPropertyChanged("IsSupervisor");
            }
        }

        private RelayCommand saveDisplayCommand;
        /// <summary>
        /// Saves the active Models in this view model as a live display.
        /// </summary>
        public ICommand SaveDisplayCommand
        {
            get
            {
                if (saveDisplayCommand == null)
                {
                    // Built lazily on the first get, like the focus commands.
                    saveDisplayCommand = new RelayCommand((param) =>
                    {
                        SaveDisplayToXML();
                    });
                }

                return saveDisplayCommand;
            }
        }

        /// <summary>
        /// Called when this view model is disposing
        /// </summary>
        bool disposing;
        protected override void OnDispose()
        {
            // The flag is set before the timer stops so that a tick already inside UpdateTrend
            // sees it in its finally block and does not restart a disposed timer.
            disposing = true;
            updateTimer.Stop();
            updateTimer.Dispose();
        }

        /// <summary>
        /// Creates a new display based on the new param given to us
        /// </summary>
        /// <param name="displayToAdd">The navigation sensor display tree view item to be added to this view model</param>
        public void AddDisplay(NavigationSensorDisplayTreeViewItem displayToAdd)
        {
            // The endpoint ancestor's Name becomes the third argument of every model built below.
            NavigationEndpointTreeViewItem parent = displayToAdd.GetParentOfType<NavigationEndpointTreeViewItem>();

            SensorParameterViewModel newModel = new SensorParameterViewModel();
            SensorParameterViewModel ExistingModel = null;

            // For these four sensor configurations the model's parameter name depends on the log
            // group; all other configurations always use ParameterToDisplay.
            if (displayToAdd.SensorToView.CustomConfigs == Sensor.SensorConfig.Moisture || displayToAdd.SensorToView.CustomConfigs == Sensor.SensorConfig.Brix || displayToAdd.SensorToView.CustomConfigs == Sensor.SensorConfig.BrixAutoTrack || displayToAdd.SensorToView.CustomConfigs == Sensor.SensorConfig.OGP)
            {
                // Raw unscaled, filtered unscaled and temperature groups still chart the chosen
                // parameter; any other group is charted under the log group's own name.
                if (displayToAdd.LogGroupToDisplay == LogGroup.RawUnscaled || displayToAdd.LogGroupToDisplay == LogGroup.FilteredUnscaled || displayToAdd.LogGroupToDisplay == LogGroup.Temperature)
                {
                    newModel = new SensorParameterViewModel(displayToAdd.SensorToView, displayToAdd.ParameterToDisplay, parent.Name);
                }
                else
                {
                    newModel = new SensorParameterViewModel(displayToAdd.SensorToView, displayToAdd.LogGroupToDisplay.ToString(), parent.Name);
                }

                // The match is on sensor ID plus BaseParameter against ParameterToDisplay, even
                // where the new model above was named after the log group.
                ExistingModel = Models.Where(x => x.Sensor.ID == displayToAdd.SensorToView.ID && x.BaseParameter == displayToAdd.ParameterToDisplay).FirstOrDefault();
            }
            else
            {
                newModel = new SensorParameterViewModel(displayToAdd.SensorToView, displayToAdd.ParameterToDisplay, parent.Name);
                ExistingModel = Models.Where(x => x.Sensor.ID == displayToAdd.SensorToView.ID && x.BaseParameter == displayToAdd.ParameterToDisplay).FirstOrDefault();
            }

            // Unchecking a tree item that already has a model removes it from both Models and the
            // link dictionary and ends here. A checked item with an existing model falls through
            // to the duplicate check below.
            if (ExistingModel != null)
            {
                if (displayToAdd.IsChecked == false)
                {
                    Models.Remove(ExistingModel);
                    modelToTreeLinkDictionary.Remove(ExistingModel);
                    return;
                }
            }

            // Units are chosen by substring of the parameter name, with Temperature tested first;
            // other parameters keep whatever units the model already had.
            if (displayToAdd.ParameterToDisplay.Contains("Temperature"))
            {
                newModel.Units = rm.GetString("CelciusText", Infralution.Localization.Wpf.CultureManager.UICulture);
            }
            else if (displayToAdd.ParameterToDisplay.Contains("Moisture"))
            {
                newModel.Units = rm.GetString("PercentText", Infralution.Localization.Wpf.CultureManager.UICulture);
            }

            newModel.DescriptionTextColour = new SolidColorBrush(Colors.Black);
            // Fixed background brush, parsed from a hex colour string.
            newModel.BackgroundColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#b3e6ff"));

            // A new model is added only when no model has the same DisplayParameter, or when the
            // first one that does belongs to another sensor. This lets two sensors chart the same
            // parameter while avoiding a second copy for one sensor.
            var Model = Models.Where(x => x.DisplayParameter == newModel.DisplayParameter).FirstOrDefault();
            if (Model == null || Model.Sensor.ID != newModel.Sensor.ID)
            {
                Models.Add(newModel);
                // Models and the dictionary are added together, so each charted model has a tree
                // item to poll through.
                modelToTreeLinkDictionary.Add(newModel, displayToAdd);
            }

        }

        /// <summary>
        /// Starts and stops the timer every time it elapses.
        /// </summary>
        /// <param name="sender">The performing method accessing this event</param>
        /// <param name="e">The elapsed event</param>
        void updateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer repeats by default and raises Elapsed on a pool thread, so it is
            // stopped first to keep ticks from overlapping; UpdateTrend starts it again once the
            // poll finishes.
            updateTimer.Stop();
            UpdateTrend();
        }

        /// <summary>
        /// Saves the current Display Models to the active keyframe
        /// </summary>
        private void SaveDisplayToXML()
        {
            // Overwrite or create a new active keyframe
            FenveRiaResourcesXML.RemoveLiveDisplay(DisplayName);
            // Removing the display first and then adding it means saving under an existing
            // DisplayName overwrites that entry instead of duplicating it.
            FenveRiaResourcesXML.AddLiveDisplay(DisplayName);
            
            // Gets the updated Sensor Config information from the Tree View
            foreach (KeyValuePair<SensorParameterViewModel, NavigationSensorDisplayTreeViewItem> pair in modelToTreeLinkDictionary)
            {
                // Each entry is saved with its model, its tree item and the connection of the
                // endpoint that owns that tree item.
                NavigationEndpointTreeViewItem networkNode = pair.Value.GetParentOfType<NavigationEndpointTreeViewItem>();
                FenveRiaResourcesXML.AddSensorParamterViewModel(pair.Key, pair.Value, networkNode.ThisConnection, DisplayName);
            }
        }

        /// <summary>
        /// Updates the unscaled types of the displayed sensors when their configuration changes.
        /// </summary>
        /// <param name="nodeToUpdate">The updated sensor configuration</param>
        [MediatorMessageSink("UpdateSensorConfigSignalProcessingRequest", ParameterType = typeof(SensorConfiguration))]
        public void UpdateSensorConfigSignalProcessingRequest(SensorConfiguration nodeToUpdate)
        {
            // Every model for the updated sensor gets the new unscaled types, which UpdateTrend
            // uses to build the property name it reads for Unscaled1, Unscaled2 and default
            // parameters.
            foreach (SensorParameterViewModel displayParam in Models)
            {
                if (displayParam.Sensor.ID == nodeToUpdate.ID)
                {
                    // A value of -99 in either field leaves the stored type unchanged, so one
                    // message can update just one of the two types.
                    if (nodeToUpdate.UnscaledType != -99)
                    {
                        displayParam.Sensor.UnscaledType = nodeToUpdate.UnscaledType;
                    }

                    if (nodeToUpdate.UnscaledType2 != -99)
                    {
                        displayParam.Sensor.UnscaledType2 = nodeToUpdate.UnscaledType2;
                    }
                }
            }
        }

        /// <summary>
        /// Establishes connection between the local WCF session and the server side WCF
        /// </summary>
        private void ConnectToConfigService()
        {
            // Builds a basic HTTP client for the configuration service, with an endpoint identity
            // taken from application settings; called only from UpdateTrend's outer catch.
            BasicHttpBinding _binding = BindingHelper.CreateBasicBinding();

            EndpointAddress endPoint = new EndpointAddress(
                new Uri("http://localhost:8775/FenveRia/Services"),
                EndpointIdentity.CreateDnsIdentity(Properties.Settings.Default.ConfigurationServiceDNSIdentity));
            
            configProxy = new FenveRiaServiceManagerClient(_binding, endPoint);
            // Creates a channel from the client's factory after the client is built.
            configProxy.ChannelFactory.CreateChannel();
        }

        /// <summary>
        ///Updates the Trend based on the data obtained from a polling of the sensor.
        /// </summary>
        private void UpdateTrend()
        {
            try
            {
                // Collects one representative model per sensor, the first one in Models order, so
                // the second pass polls each sensor once no matter how many of its parameters are
                // charted.
                List<SensorParameterViewModel> displays = new List<SensorParameterViewModel>();

                NavigationSensorDisplayTreeViewItem display;

                foreach (SensorParameterViewModel model in Models)
                {
                    if (displays.Exists(x => x.Sensor.ID == model.Sensor.ID) == false)
                    {
                        displays.Add(model);
                    }

                    // First pass over disconnected models: each one, on its own, rebuilds the link
                    // and probes the sensor. Models without a tree link are skipped.
                    if (model.IsConnected == false)
                    {
                        if (modelToTreeLinkDictionary.TryGetValue(model, out display))
                        {
                            bool autoTrack = false;
                            bool brix = false;

                            // In this pass the AutoTrack and Brix flags come from this model
                            // alone; the second pass combines them across all models of the
                            // sensor.
                            if (model.BaseParameter.Contains("AutoTrack"))
                            {
                                autoTrack = true;
                            }
                            else 
                            {
                                autoTrack = false;
                            }

                            if (model.BaseParameter.Contains("Brix"))
                            {
                                brix = true;
                            }
                            else
                            {
                                brix = false;
                            }

                            NavigationEndpointTreeViewItem parent = display.GetParentOfType<NavigationEndpointTreeViewItem>();

                            // Walks up the tree to the site and the sensor network so the stored
                            // adapter settings for this interface and address can be found.
                            Guid siteId = parent.GetParentOfType<NavigationSiteTreeViewItem>().SiteItem.ID;

                            HydroLinkProtocol.HydroLink.IfaceType parentInterfaceType = parent.GetParentOfType<NavigationSensorNetworkTreeViewItem>().InterfaceType;

                            SensorCommunication.Contracts.Adapter siteAdapter = FenveRiaResourcesXML.GetAdapter(parentInterfaceType, parent.OriginalName, siteId);

                            // With no stored adapter the link is created at 57600 baud; otherwise
                            // the stored baud rate is cast to the protocol's BaudRate.
                            if (siteAdapter == null)
                            {
                                parent.sensorNetworkProxy.CreateHydroLink(new CommObject
                                {
                                    Address = parent.OriginalName,
                                    InterfaceType = parentInterfaceType,
                                    BaudRate = BaudRate.Baud_57600
                                });
                            }
                            else
                            {
                                parent.sensorNetworkProxy.CreateHydroLink(new CommObject
                                {
                                    Address = parent.OriginalName,
                                    InterfaceType = parentInterfaceType,
                                    BaudRate = (HydroLinkProtocol.HydroLink.BaudRate)siteAdapter.BaudRate
                                });
                            }

                            // Asks the network proxy for the sensor's info at its address over the
                            // link just created, before any live values are requested.
                            parent.sensorNetworkProxy.GetSensorInfo(parent.OriginalName, model.Sensor.SensorAddress, 1000);

                            // Returns the live parameter set with its timestamp as the Key.
                            KeyValuePair<DateTime, CommonLiveParameters> newPoint = display.NetworkProxy.GetCommonLiveParameters(display.SensorToView.ID, brix, autoTrack);

                            // Every public property of the live result is read by reflection. Any
                            // double other than -99, or any true boolean, marks the model
                            // connected; if none qualifies, the model stays disconnected and is
                            // retried next tick.
                            foreach (PropertyInfo info in newPoint.Value.GetType().GetProperties())
                            {
                                object obj = newPoint.Value.GetType().GetProperty(info.Name).GetValue(newPoint.Value, null);

                                if (obj.GetType() == typeof(double))
                                {
                                    if (Convert.ToDouble(obj) != -99)
                                    {
                                        model.IsConnected = true;
                                    }
                                }
                                if (obj.GetType() == typeof(Boolean))
                                {
                                    if (Convert.ToBoolean(obj) == true)
                                    {
                                        model.IsConnected = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Second pass: one live request per representative sensor, then that result is
                // spread to every charted parameter of the sensor.
                if (displays.Count() > 0)
                {
                    foreach (var model in displays)
                    {
                        NavigationSensorDisplayTreeViewItem modelNode;

                        if (modelToTreeLinkDictionary.TryGetValue(model, out modelNode))
                        {
                            KeyValuePair<DateTime, CommonLiveParameters> newPoint;

                            bool autoTrack = false;
                            bool brix = false;

                            // The flags are ORed across the sensor's models. For example, a sensor
                            // charted as "Brix" and "Temperature" gives brix true and autoTrack
                            // false, so one request serves both.
                            List<SensorParameterViewModel> modelsWithSensor = Models.Where(x => x.Sensor.ID == model.Sensor.ID).ToList();
                            foreach (var x in modelsWithSensor)
                            {
                                if (x.BaseParameter.Contains("Brix"))
                                {
                                    brix = true;
                                }

                                if (x.BaseParameter.Contains("AutoTrack"))
                                {
                                    autoTrack = true;
                                }
                            }
                            
                            // A connected representative is polled directly; otherwise the same
                            // reconnect and probe as the first pass runs, and then the result is
                            // read.
                            if (model.IsConnected == true)
                            {
                                // Gets the live result from the backend for that node
                                newPoint = modelNode.NetworkProxy.GetCommonLiveParameters(modelNode.SensorToView.ID, brix, autoTrack);
                            }
                            else
                            {

                                NavigationEndpointTreeViewItem parent = modelNode.GetParentOfType<NavigationEndpointTreeViewItem>();

                                Guid siteId = parent.GetParentOfType<NavigationSiteTreeViewItem>().SiteItem.ID;

                                HydroLinkProtocol.HydroLink.IfaceType parentInterfaceType = parent.GetParentOfType<NavigationSensorNetworkTreeViewItem>().InterfaceType;

                                SensorCommunication.Contracts.Adapter siteAdapter = FenveRiaResourcesXML.GetAdapter(parentInterfaceType, parent.OriginalName, siteId);

                                if (siteAdapter == null)
                                {
                                    parent.sensorNetworkProxy.CreateHydroLink(new CommObject
                                    {
                                        Address = parent.OriginalName,
                                        InterfaceType = parentInterfaceType,
                                        BaudRate = BaudRate.Baud_57600
                                    });
                                }
                                else
                                {
                                    parent.sensorNetworkProxy.CreateHydroLink(new CommObject
                                    {
                                        Address = parent.OriginalName,
                                        InterfaceType = parentInterfaceType,
                                        BaudRate = (HydroLinkProtocol.HydroLink.BaudRate)siteAdapter.BaudRate
                                    });
                                }

                                // Same probe as the first pass, this time for the representative
                                // sensor.
                                parent.sensorNetworkProxy.GetSensorInfo(parent.OriginalName, model.Sensor.SensorAddress, 1000);

                                newPoint = modelNode.NetworkProxy.GetCommonLiveParameters(modelNode.SensorToView.ID, brix, autoTrack);

                                // Unlike the first pass, one sign of life here marks every model
                                // of the sensor connected, not just the representative.
                                foreach (PropertyInfo info in newPoint.Value.GetType().GetProperties())
                                {
                                    object obj = newPoint.Value.GetType().GetProperty(info.Name).GetValue(newPoint.Value, null);

                                    if (obj.GetType() == typeof(double))
                                    {
                                        if (Convert.ToDouble(obj) != -99)
                                        {
                                            foreach (var x in modelsWithSensor)
                                            {
                                                x.IsConnected = true;
                                            }
                                        }
                                    }
                                    if (obj.GetType() == typeof(Boolean))
                                    {
                                        if (Convert.ToBoolean(obj) == true)
                                        {
                                            foreach (var x in modelsWithSensor)
                                            {
                                                x.IsConnected = true;
                                            }
                                        }
                                    }
                                }
                            }

                            // Only connected parameters receive a value, so a sensor whose probe
                            // shows no sign of life appends no points this tick.
                            foreach (SensorParameterViewModel param in modelsWithSensor)
                            {
                                if (param.IsConnected == true)
                                {
                                    Double value;

                                    // Brix is tested first, so any base parameter containing
                                    // "Brix", including one that also contains "AutoTrack", reads
                                    // FilteredBrix.
                                    if (param.BaseParameter.Contains("Brix"))
                                    {
                                        value = (double)newPoint.Value.FilteredBrix;
                                    }
                                    else if (param.BaseParameter.Contains("Mode") || param.BaseParameter.Contains("Temperature"))
                                    {
                                        // Mode and Temperature parameters are read from the
                                        // property of the same name. A missing or non-double
                                        // property throws, which ends the tick in the outer catch.
                                        value = (double)newPoint.Value.GetType().GetProperty(param.BaseParameter).GetValue(newPoint.Value, null);
                                    }
                                    else if (param.BaseParameter.Contains("Unscaled1") || param.BaseParameter.Contains("Unscaled2"))
                                    {
                                        // The trailing digit is dropped and "Mode" plus the name
                                        // of the sensor's unscaled type is appended. Unscaled1
                                        // uses UnscaledType and Unscaled2 uses UnscaledType2, so
                                        // "Unscaled2" with type T reads "UnscaledMode" followed by
                                        // T's enum name.
                                        if (param.BaseParameter.Contains("Unscaled1"))
                                        {
                                            value = (double)newPoint.Value.GetType().GetProperty(param.BaseParameter.Substring(0, param.BaseParameter.Length - 1) + "Mode" + ((Sensor.Mode)model.Sensor.UnscaledType).ToString()).GetValue(newPoint.Value, null);
                                        }
                                        else
                                        {
                                            value = (double)newPoint.Value.GetType().GetProperty(param.BaseParameter.Substring(0, param.BaseParameter.Length - 1) + "Mode" + ((Sensor.Mode)model.Sensor.UnscaledType2).ToString()).GetValue(newPoint.Value, null);
                                        }
                                    }
                                    else
                                    {
                                        // Any other base parameter P reads the property P + "Mode"
                                        // + the enum name of UnscaledType.
                                        value = (double)newPoint.Value.GetType().GetProperty(param.BaseParameter + "Mode" + ((Sensor.Mode)model.Sensor.UnscaledType).ToString()).GetValue(newPoint.Value, null);
                                    }

                                    param.DisplayValue = value;
                                    // The point carries the poll's timestamp from the result Key,
                                    // not the time it is appended.
                                    DatePoint point = new DatePoint(newPoint.Key, value, "");

                                    // Each -99 reading adds one attempt, and nothing here clears
                                    // the count on good readings. The second -99 since the last
                                    // reset clears the count and marks the parameter disconnected,
                                    // so the next tick takes the reconnect path.
                                    if (value == -99)
                                    {
                                        param.ReadAttempts++;
                                    }

                                    if (param.ReadAttempts > 1)
                                    {
                                        param.ReadAttempts = 0;
                                        param.IsConnected = false;
                                    }

                                    // AutoTrack colouring is keyed on DisplayParameter: green
                                    // while AutoTrackStatus is true, black otherwise.
                                    if (param.DisplayParameter.Contains("AutoTrack"))
                                    {
                                        // Setting the brush goes through the dispatcher because
                                        // this runs on a timer thread; with no WPF application it
                                        // is set directly.
                                        if (Application.Current != null)
                                        {
                                            Application.Current.Dispatcher.Invoke(new Action(() =>
                                            {
                                                if (newPoint.Value.AutoTrackStatus)
                                                {
                                                    param.DisplayTextColour = new SolidColorBrush(Colors.Green);
                                                }
                                                else
                                                {
                                                    param.DisplayTextColour = new SolidColorBrush(Colors.Black);
                                                }
                                            }));
                                        }
                                        else if (newPoint.Value.AutoTrackStatus)
                                        {
                                            param.DisplayTextColour = new SolidColorBrush(Colors.Green);
                                        }
                                        else
                                        {
                                            param.DisplayTextColour = new SolidColorBrush(Colors.Black);
                                        }
                                    }
                                    // Chart update failures are swallowed here, so they do not
                                    // reach the outer catch and its service restart.
                                    try
                                    {
                                        param.LineGraphs[0].PointDataSource.AppendAsync(Application.Current.Dispatcher, point);
                                        // Trimming runs synchronously on the dispatcher, so the
                                        // collection is changed on the UI thread after the append
                                        // was queued.
                                        Application.Current.Dispatcher.Invoke(new Action(() =>
                                        {
                                            //Takes all the old points away that are older than two minutes
                                            param.LineGraphs[0].PointDataSource.Collection.Remove(oldPoint => oldPoint.X < DateTime.Now - new TimeSpan(0, 0, 120));
                                        }));
                                    }
                                    catch (System.Exception)
                                    {

                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (System.Exception)
            {
                // Any other failure during the tick tries to reconnect to the configuration
                // service and start sensor communications. Errors from that attempt are ignored,
                // and polling resumes on the next tick.
                try
                {
                    ConnectToConfigService();
                    configProxy.StartSensorCommunicationsService();
                }
                catch { }
                /* This error means the Config Server isn't available at the moment. So don't crash the application when we get to this trendupdate! */
            }
            finally
            {
                // Restarting here keeps polling one second after each tick ends, success or
                // failure, unless OnDispose has set the flag.
                if (disposing == false)
                {
                    updateTimer.Start();
                }
            }
        }

        /// <summary>
        /// Removes a sensor from this view model
        /// </summary>
        /// <param name="nodeToRemove">The node to remove from the views models</param>
        [MediatorMessageSink("DisconnectSensorRequest", ParameterType = typeof(SensorConfiguration))]
        public void DisconnectSensorRequest(SensorConfiguration nodeToRemove)
        {
            // Drops every charted parameter of the disconnected sensor from Models.
            Models.Remove(x => x.Sensor.ID == nodeToRemove.ID);

            // Iterates a copy because removing from a Dictionary while enumerating it directly
            // would throw.
            foreach (var pair in modelToTreeLinkDictionary.ToList())
            {
                if (pair.Value.SensorToView.ID == nodeToRemove.ID)
                {
                    modelToTreeLinkDictionary.Remove(pair.Key);
                }
            }

            // With nothing left to chart, the view asks the mediator to close this workspace.
            if (Models.Count() == 0)
            {
                MediatorProperty.NotifyColleagues<WorkspaceViewModel>("ViewModelRequestClose", this);
            }
        }
    }
}
