/*
 * Exposes sensor networks and the sensors on them as a service. Each network is a HydroLink
 * channel kept in one of two dictionaries, open or closed, together with the SensorInfo entries
 * recorded for it. Nearly every public operation first resolves a sensor ID through GetSensorByID,
 * which scans both dictionaries, reopens a closed network on demand and wraps the match in a newly
 * built Sensor; it then calls into that Sensor and converts the replies into contract types.
 * CreateHydroLink, CloseHydroLink, GetSensorInfo and FastSearch maintain the dictionaries, so a
 * sensor can be addressed by ID only after GetSensorInfo, directly or through FastSearch, has
 * recorded it. Device replies arrive either as whitespace-separated text, parsed with the
 * invariant culture, or as byte blocks decoded as fixed-size big-endian records. Most methods
 * catch every exception and return a neutral value such as null, false, -1, -99 or a
 * default-constructed object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Reflection;
using HydroLinkProtocol;
using SensorClass;
using System.IO;
using System.Windows;

using SensorCommunication.Contracts;
using System.ServiceModel.Channels;
using SensorCommunication.DALayer;

namespace SensorCommunication.Services
{
    /// <summary>
    /// With a single instance and single concurrency, WCF routes every client to this one object
    /// and runs one call at a time. The two dictionaries below are therefore shared by all clients
    /// and are used without locks, and a long device exchange holds up every other caller until it
    /// returns.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class SensorNetworkService : ISensorNetworkService
    {
        /// <summary>
        /// Open networks, each HydroLink mapped to the SensorInfo entries recorded for it.
        /// CreateHydroLink adds entries here, GetSensorInfo fills their lists, CloseHydroLink moves
        /// an entry to closedNetworks and CheckHydroLink moves it back. Lookups by channel address
        /// are linear scans over this dictionary.
        /// </summary>
        private Dictionary<HydroLink, List<HydroLink.SensorInfo>> networks = new Dictionary<HydroLink, List<HydroLink.SensorInfo>>();
        /// <summary>
        /// Networks closed through CloseHydroLink. Their sensor lists are kept, so GetSensorByID
        /// can still resolve those sensors; it reopens the network through CheckHydroLink when one
        /// of them is asked for.
        /// </summary>
        private Dictionary<HydroLink, List<HydroLink.SensorInfo>> closedNetworks = new Dictionary<HydroLink, List<HydroLink.SensorInfo>>();
        #region "Constructors"
        /// <summary>
        /// Both dictionaries are set up by their field initialisers, so nothing else is needed
        /// here. Under the single-instance behaviour this constructor runs once for the service
        /// host.
        /// </summary>
        public SensorNetworkService()
        {

        }

        #endregion

        #region "NetworkManagement"
        /// <summary>
        /// Resolves a sensor ID by scanning every open network's list and then every closed one's;
        /// the first match wins. A match in a closed network first goes through CheckHydroLink,
        /// which moves that network back to the open dictionary and opens its channel. Each call
        /// builds a new Sensor, so no Sensor state carries over between service calls, and every
        /// public method has to read from the device what it needs. The result is null when nothing
        /// matches or anything throws; callers then fail on the null and land in their own catch
        /// blocks.
        /// </summary>
        private Sensor GetSensorByID(string SensorID)
        {
            try
            {
                foreach (KeyValuePair<HydroLink, List<HydroLink.SensorInfo>> item in networks)
                {
                    // SensorInfo is a value type, since it is used as a Nullable elsewhere in this
                    // class. FirstOrDefault therefore returns a default struct with a null
                    // SensorID when no entry matches, and the comparison on the next line is what
                    // separates a real match from that default.
                    HydroLink.SensorInfo sensorInfo = item.Value.FirstOrDefault(x => x.SensorID == SensorID);
                    if (sensorInfo.SensorID == SensorID)
                    {
                        // The Sensor wraps the network's HydroLink and the recorded SensorInfo;
                        // the two numeric arguments are the same on this path and on the
                        // closed-network path below.
                        return new Sensor(item.Key, sensorInfo, 3000, 0);
                    }
                }
                foreach (KeyValuePair<HydroLink, List<HydroLink.SensorInfo>> item in closedNetworks)
                {
                    // Reached only when no open network lists the ID, so a sensor recorded under
                    // both an open and a closed network resolves to the open one.
                    HydroLink.SensorInfo sensorInfo = item.Value.FirstOrDefault(x => x.SensorID == SensorID);
                    if (sensorInfo.SensorID == SensorID)
                    {
                        // The result of CheckHydroLink is not inspected. The Sensor is built from
                        // the stored link even if reopening the channel failed, so such a failure
                        // shows up later, as a failed device call, rather than as a null here.
                        CheckHydroLink(item.Key.ChannelAddress);
                        return new Sensor(item.Key, sensorInfo, 3000, 0);
                    }
                }
                // Also the result when both dictionaries are empty.
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the channel address of the open network whose recorded list contains the sensor,
        /// or an empty string when none does. Unlike GetSensorByID, it does not search closed
        /// networks and never reopens anything.
        /// </summary>
        public string GetNetworkChannelAddressForSensor(string SensorID)
        {
            try
            {
                foreach (KeyValuePair<HydroLink, List<HydroLink.SensorInfo>> item in networks)
                {
                    HydroLink.SensorInfo sensorInfo = item.Value.FirstOrDefault(x => x.SensorID == SensorID);
                    if (sensorInfo.SensorID == SensorID)
                    {
                        return item.Key.ChannelAddress;
                    }
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Finds the link for a channel address and makes sure its channel is open. A network that
        /// is only in closedNetworks is moved back to networks before OpenChannel is tried, so it
        /// stays registered as open even when that open fails and null is returned. For an entry
        /// that is already open, the channel is reopened if ChannelOpen is false, but that
        /// OpenChannel result is not inspected and the link is returned either way. An address
        /// known to neither dictionary gives null; one present in both resolves to the open entry.
        /// </summary>
        public HydroLink CheckHydroLink(string Address)
        {
            // A dictionary's FirstOrDefault returns a default KeyValuePair whose Key is null when
            // nothing matches, which is why Key can be tested against null here.
            HydroLink openLink = networks.FirstOrDefault(x => x.Key.ChannelAddress == Address).Key;
            HydroLink closedLink = closedNetworks.FirstOrDefault(x => x.Key.ChannelAddress == Address).Key;
            if (openLink == null && closedLink != null)
            {
                // Looked up again to get the sensor list along with the key, so the list moves
                // with the link unchanged.
                KeyValuePair<HydroLink, List<HydroLink.SensorInfo>> network = closedNetworks.FirstOrDefault(x => x.Key.ChannelAddress == Address);
                // Removed before being added, so the same link never sits in both dictionaries.
                // Once moved, GetSensorByID's first scan over the open networks finds it directly.
                closedNetworks.Remove(network.Key);
                networks.Add(network.Key, network.Value);
                if (network.Key.OpenChannel() == HydroLink.HLSTATUS.HL_NOERROR)
                {
                    return network.Key;
                }
                else
                {
                    return null;
                }
            }
            // Also reached for a closed-only address when nothing was found open, but that case
            // has already returned above, so here openLink alone decides.
            if (openLink != null)
            {
                if (!openLink.ChannelOpen)
                {
                    openLink.OpenChannel();
                }
                return openLink;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Registers a channel for CommSettings.Address and opens it. If an open entry already has
        /// that address, that HydroLink is kept and CommSettings is used only to find it: its
        /// channel is closed and reopened. Otherwise a new HydroLink is built from CommSettings and
        /// added with an empty sensor list. The link stays in networks even when OpenChannel fails,
        /// although null is returned then. Closed networks are not searched, so an address closed
        /// earlier gets a second, separate entry here while the old one stays in closedNetworks.
        /// </summary>
        public HydroLink CreateHydroLink(HydroLink.CommObject CommSettings)
        {
            try
            {
                HydroLink hlink = networks.FirstOrDefault(x => x.Key.ChannelAddress == CommSettings.Address).Key;
                if (hlink != null)
                {
                    // Closing first means the OpenChannel below always starts from a closed
                    // channel, whether or not it was open before.
                    hlink.CloseChannel();
                }
                else
                {
                    hlink = new HydroLink(CommSettings);
                    // The new network starts with no recorded sensors; GetSensorInfo or FastSearch
                    // fills the list.
                    networks.Add(hlink, new List<HydroLink.SensorInfo>());
                }
                if (hlink.OpenChannel() == HydroLink.HLSTATUS.HL_NOERROR)
                {
                    
                    return hlink;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Closes the open network whose ChannelAddress equals ConnectionName and moves it, with
        /// its sensor list, to closedNetworks. An unknown name does nothing, and a network that is
        /// already closed is not found here, so a second call is a no-op.
        /// </summary>
        public void CloseHydroLink(string ConnectionName)
        {
            KeyValuePair<HydroLink, List<HydroLink.SensorInfo>> network = networks.FirstOrDefault(x => x.Key.ChannelAddress == ConnectionName);
            if (network.Key != null)
            {
                network.Key.CloseChannel();
                networks.Remove(network.Key);
                closedNetworks.Add(network.Key, network.Value);
            }
        }

        /// <summary>
        /// Returns true without touching any network or device.
        /// </summary>
        public bool TestLink()
        {
            return true;
        }

        /// <summary>
        /// Goes through CheckHydroLink, which reopens a closed or shut channel first. An unknown
        /// network gives null, the call on it throws, and the catch turns that into false, the same
        /// result as a status other than HL_NOERROR.
        /// </summary>
        public bool SetBaudRate(string NetworkName, HydroLink.BaudRate BaudRequired)
        {
            try
            {
                if (CheckHydroLink(NetworkName).SetBaudRate(BaudRequired) == HydroLink.HLSTATUS.HL_NOERROR)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same lookup as SetBaudRate but without a try block, so an unknown network name throws a
        /// NullReferenceException to the caller instead of returning a value.
        /// </summary>
        public HydroLink.BaudRate GetBaudRate(string NetworkName)
        {
            return CheckHydroLink(NetworkName).ChannelBaudRate;
        }

        /// <summary>
        /// Runs a device search on an open network and returns the link's own Sensors collection as
        /// a new list. The result is not written into this service's per-network lists, so sensors
        /// found here cannot yet be resolved by GetSensorByID; GetSensorInfo or FastSearch records
        /// them. Null covers an unknown or closed network, a failed search and any exception.
        /// </summary>
        public List<HydroLink.SensorInfo> SearchNetwork(string NetworkName, int TimeOut, bool StopAtFirst)
        {
            try
            {
                HydroLink link = networks.FirstOrDefault(x => x.Key.ChannelAddress == NetworkName).Key;
                if (link != null)
                {
                    if (link.SearchNetwork(TimeOut, StopAtFirst) == HydroLink.HLSTATUS.HL_NOERROR)
                    {
                        // Cast enumerates Sensors and throws if an element is not a SensorInfo;
                        // the catch then returns null.
                        return (link.Sensors.Cast<HydroLink.SensorInfo>().ToList());
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Queries one sensor address on an open network and records the reply in that network's
        /// list when no entry with the same SensorID is there yet. A reply whose ID is already
        /// recorded is not added again, so the existing entry keeps its old Address and Name. An
        /// unknown network makes link null, the call throws and null is returned; null is also the
        /// result when the device gives no info.
        /// </summary>
        public HydroLink.SensorInfo? GetSensorInfo(string NetworkName, int SensorAddress, int Timeout)
        {
            try
            {
                // t and link come from the same lookup: t is needed for its sensor list, link for
                // the device call.
                KeyValuePair<HydroLink, List<HydroLink.SensorInfo>> t = networks.FirstOrDefault(x => x.Key.ChannelAddress == NetworkName);
                HydroLink link = networks.FirstOrDefault(x => x.Key.ChannelAddress == NetworkName).Key;
                HydroLink.SensorInfo? sensor = link.GetSensorInfo(SensorAddress, Timeout);
                // For a new ID, Where(...).FirstOrDefault() yields a default struct with a null
                // SensorID, so a null SensorID here means the sensor is not yet recorded.
                if (sensor.HasValue && t.Value.Where(x => x.SensorID == sensor.Value.SensorID).FirstOrDefault().SensorID == null)
                {
                    // t.Value is the list object held in networks, so this Add updates the
                    // dictionary's entry directly.
                    t.Value.Add(sensor.Value);
                }
                return sensor;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Runs the link's fast search, then calls GetSensorInfo on every reply with a nonzero
        /// Address, with a timeout argument of 1000; each of those calls records the sensor in this
        /// network's list. Every sensor found here is then removed from the lists of all other open
        /// networks, so an ID stays recorded under one open network only; closed networks are not
        /// touched. There is no try block: an unknown or closed network name leaves t.Key null and
        /// the call throws to the caller. The returned list is the raw fast-search result, Address
        /// 0 entries included, not the networkSensors collected below.
        /// </summary>
        public List<HydroLink.SensorInfo> FastSearch(string NetworkName, int Timeout)
        {
            List<HydroLink.SensorInfo> networkSensors = new List<HydroLink.SensorInfo>();
            List<HydroLink.SensorInfo> allsensors;
            KeyValuePair<HydroLink, List<HydroLink.SensorInfo>> t = networks.FirstOrDefault(x => x.Key.ChannelAddress == NetworkName);
            allsensors = t.Key.FastSearch( Timeout);

            if (allsensors == null)
            {
                // A null from the link ends the method before any list is changed.
                return null;
            }
            foreach (HydroLink.SensorInfo sensor in allsensors)
            {
                // Entries with Address 0 are never queried or recorded.
                if (sensor.Address != 0)
                {
                    // GetValueOrDefault turns a missing reply into a default SensorInfo whose
                    // SensorID is null.
                    networkSensors.Add(GetSensorInfo(NetworkName, sensor.Address, 1000).GetValueOrDefault());
                }
            }

            // Example: a fast search on network A records sensor X. If network B's list also holds
            // X, that entry is dropped from B and X stays recorded under A only.
            foreach (KeyValuePair<HydroLink, List<HydroLink.SensorInfo>> item in networks.Where(x => x.Key.ChannelAddress != NetworkName))
            {
                List<HydroLink.SensorInfo> sensorsInOtherNetwork = item.Value;
                List<HydroLink.SensorInfo> matches = new List<HydroLink.SensorInfo>();
                foreach (HydroLink.SensorInfo networkSensor in sensorsInOtherNetwork)
                {
                    foreach (HydroLink.SensorInfo foundSensor in networkSensors)
                    {
                        if (networkSensor.SensorID == foundSensor.SensorID)
                        {
                            matches.Add(networkSensor);
                        }
                    }
                }
                // Matches are collected first and removed afterwards, because removing from
                // sensorsInOtherNetwork while the foreach above enumerates it would throw an
                // InvalidOperationException.
                for (int i = 0; i < matches.Count; i++)
                {
                    // List.Remove on a struct list removes the first element equal to sens, so
                    // each match removes one entry; an ID listed twice in the other network is
                    // matched twice and both entries go.
                    HydroLink.SensorInfo sens = sensorsInOtherNetwork.FirstOrDefault(x => x.SensorID == matches[i].SensorID);
                    sensorsInOtherNetwork.Remove(sens);
                }

            }
            return allsensors;
        }

        /// <summary>
        /// Writes one flash page through the resolved sensor. The result is true only when the
        /// device reports NoError, and false for any other status, an unknown sensor or an
        /// exception.
        /// </summary>
        public bool WriteFlash(string SensorID, int PageNumber, string FlashData)
        {
            try
            {
                if (GetSensorByID(SensorID).PrivateWriteFlash(PageNumber, FlashData) == Sensor.HS_STATUS.NoError)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Calls PrivateUpdateFlash with a fixed text and reports true whenever no exception
        /// occurs; the call's own return value is not inspected.
        /// </summary>
        public bool UpdateFlash(string SensorID)
        {
            try
            {
                GetSensorByID(SensorID).PrivateUpdateFlash("HANG ON EVERYBODY");
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True only when the commit reports NoError. The Set*Settings methods below end with the
        /// same ActionCommitToFlash call.
        /// </summary>
        public bool CommitToFlash(string SensorID)
        {
            try
            {
                return GetSensorByID(SensorID).ActionCommitToFlash() == Sensor.HS_STATUS.NoError;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Neither this method nor the five after it has a try block. A failed lookup or a device
        /// error throws to the caller, and the constant true only says the call completed.
        /// </summary>
        public bool BackupSensor(string SensorID, FileInfo BackupFile, CultureInfo RequiredCulture, string SoftwareVersionInfo)
        {
            GetSensorByID(SensorID).BackupSensor(BackupFile, RequiredCulture, SoftwareVersionInfo);
            return true;
        }

        /// <summary>
        /// Restores from the file named by FileName through the resolved sensor, with the same
        /// error behaviour as BackupSensor.
        /// </summary>
        public bool RestoreSensor(string SensorID, string FileName)
        {
            GetSensorByID(SensorID).RestoreSensor(FileName);
            return true;
        }

        /// <summary>
        /// BackupFlash and RestoreFlash call the device's configuration backup and restore actions
        /// and ignore whatever those calls report.
        /// </summary>
        public bool BackupFlash(string SensorID)
        {
            GetSensorByID(SensorID).ActionBackupConfigurationToFlash();
            return true;
        }

        public bool RestoreFlash(string SensorID)
        {
            GetSensorByID(SensorID).ActionRestoreConfigurationToFlash();
            return true;
        }

        /// <summary>
        /// The sensor ID is passed to the device call as well as used for the lookup;
        /// RestoreFactory below does the same.
        /// </summary>
        public bool BackupFactory(string SensorID)
        {
            GetSensorByID(SensorID).PrivateStoreFactoryConfiguration(SensorID);
            return true;
        }

        public bool RestoreFactory(string SensorID)
        {
            GetSensorByID(SensorID).PrivateRestoreFactoryConfiguration(SensorID);
            return true;
        }
        #endregion

        #region "Configurations"

        #region ReadSettings

        /// <summary>
        /// Reads the filter group into a freshly built Sensor and copies it into the caller's
        /// configuration. Any failure, including an unknown ID, is swallowed. Fields copied before
        /// the failure keep their new values and the rest keep what the caller passed in, and the
        /// caller is not told which happened.
        /// </summary>
        public void GetSensorFilterSettings(ref SensorConfiguration ConfigurationToUpdate)
        {
            try
            {
                Sensor sens = GetSensorByID(ConfigurationToUpdate.ID);
                // The read runs before any property is copied, so the copy takes whatever
                // ReadFilterSettings loaded into this new Sensor.
                sens.ReadFilterSettings();
                ConfigurationToUpdate.UnscaledType = sens.UnscaledType;
                ConfigurationToUpdate.UnscaledType2 = sens.UnscaledType2;
                // ConfigAveragingMode is read here too, but only
                // SetSensorAveragingAndAutotrackSettings writes it back.
                ConfigurationToUpdate.ConfigAveragingMode = sens.ConfigAveragingMode;
                ConfigurationToUpdate.SmoothingTime = sens.SmoothingTime;
                ConfigurationToUpdate.PositiveSlew = sens.PositiveSlew;
                ConfigurationToUpdate.NegativeSlew = sens.NegativeSlew;
                ConfigurationToUpdate.DSPType = sens.DSPType;
                ConfigurationToUpdate.FilterInclude = sens.FilterInclude;
                ConfigurationToUpdate.FilterSeedPoint = sens.FilterSeedPoint;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Assigns the filter group to a freshly resolved Sensor and then commits to flash.
        /// Exceptions are swallowed: one thrown by an assignment skips the remaining assignments
        /// and the commit, and the caller is not told.
        /// </summary>
        public void SetSensorFilterSettings(SensorConfiguration SensorConfigurationToSet)
        {
            try
            {
                Sensor sens = GetSensorByID(SensorConfigurationToSet.ID);
                sens.SmoothingTime = SensorConfigurationToSet.SmoothingTime;
                sens.PositiveSlew = SensorConfigurationToSet.PositiveSlew;
                sens.NegativeSlew = SensorConfigurationToSet.NegativeSlew;
                sens.DSPType = SensorConfigurationToSet.DSPType;
                sens.UnscaledType = SensorConfigurationToSet.UnscaledType;
                sens.UnscaledType2 = SensorConfigurationToSet.UnscaledType2;
                sens.FilterInclude = SensorConfigurationToSet.FilterInclude;
                sens.FilterSeedPoint = SensorConfigurationToSet.FilterSeedPoint;
                // The commit comes after every assignment, so it covers the whole group.
                sens.ActionCommitToFlash();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same read-then-copy pattern as GetSensorFilterSettings, for the averaging and autotrack
        /// group; a failure leaves the configuration partly updated in the same way.
        /// </summary>
        public void GetSensorAveragingAndAutotrackSettings(ref SensorConfiguration ConfigurationToUpdate)
        {
            try
            {
                Sensor sens = GetSensorByID(ConfigurationToUpdate.ID);
                sens.ReadAveragingAndAutotrackSettings();
                ConfigurationToUpdate.AverageHoldDelay = sens.AverageHoldDelay;
                ConfigurationToUpdate.ConfigAveragingMode = sens.ConfigAveragingMode;
                ConfigurationToUpdate.AverageIncludeLow = sens.AverageIncludeLow;
                ConfigurationToUpdate.AverageIncludeHigh = sens.AverageIncludeHigh;
                ConfigurationToUpdate.UnscaledIncludeLow = sens.UnscaledIncludeLow;
                ConfigurationToUpdate.UnscaledIncludeHigh = sens.UnscaledIncludeHigh;
                ConfigurationToUpdate.AutotrackTime = sens.AutotrackTime;
                ConfigurationToUpdate.AutotrackDeviationThreshold = sens.AutotrackDeviationThreshold;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Write counterpart of GetSensorAveragingAndAutotrackSettings: all eight values are
        /// assigned, then a single commit follows. An exception skips the remaining assignments and
        /// the commit.
        /// </summary>
        public void SetSensorAveragingAndAutotrackSettings(SensorConfiguration SensorConfigurationToSet)
        {
            try
            {
                Sensor sens = GetSensorByID(SensorConfigurationToSet.ID);
                sens.AverageHoldDelay = SensorConfigurationToSet.AverageHoldDelay;
                sens.ConfigAveragingMode = SensorConfigurationToSet.ConfigAveragingMode;
                sens.AverageIncludeLow = SensorConfigurationToSet.AverageIncludeLow;
                sens.AverageIncludeHigh = SensorConfigurationToSet.AverageIncludeHigh;
                sens.UnscaledIncludeLow = SensorConfigurationToSet.UnscaledIncludeLow;
                sens.UnscaledIncludeHigh = SensorConfigurationToSet.UnscaledIncludeHigh;
                sens.AutotrackTime = SensorConfigurationToSet.AutotrackTime;
                sens.AutotrackDeviationThreshold = SensorConfigurationToSet.AutotrackDeviationThreshold;
                sens.ActionCommitToFlash();
            }
            catch
            { 
            }
        }
        /// <summary>
        /// Read-then-copy for the signal calibration group: orbiter arm data, water and air
        /// calibration, and the temperature offset and frequency and amplitude coefficients for
        /// electronics, resonator and material.
        /// </summary>
        public void GetSensorSignalCalibrationSettings(ref SensorConfiguration ConfigurationToUpdate)
        {
            try
            {
                Sensor sens = GetSensorByID(ConfigurationToUpdate.ID);
                sens.ReadSignalCalibrationSettings();
                ConfigurationToUpdate.ConfigOrbArmType = sens.ConfigOrbArmType;
                ConfigurationToUpdate.OrbiterArmID = sens.OrbiterArmID;
                ConfigurationToUpdate.FrequencyWaterCalibration = sens.FrequencyWaterCalibration;
                ConfigurationToUpdate.FrequencyAirCalibration = sens.FrequencyAirCalibration;
                ConfigurationToUpdate.AmplitudeWaterCalibration = sens.AmplitudeWaterCalibration;
                ConfigurationToUpdate.AmplitudeAirCalibration = sens.AmplitudeAirCalibration;
                ConfigurationToUpdate.ElectronicsTemperatureOffset = sens.ElectronicsTemperatureOffset;
                ConfigurationToUpdate.ElectronicsFrequencyCoefficient = sens.ElectronicsFrequencyCoefficient;
                ConfigurationToUpdate.ElectronicsAmplitudeCoefficient = sens.ElectronicsAmplitudeCoefficient;
                ConfigurationToUpdate.ResonatorTemperatureOffset = sens.ResonatorTemperatureOffset;
                ConfigurationToUpdate.ResonatorFrequencyCoefficient = sens.ResonatorFrequencyCoefficient;
                ConfigurationToUpdate.ResonatorAmplitudeCoefficient = sens.ResonatorAmplitudeCoefficient;
                ConfigurationToUpdate.MaterialTemperatureOffset = sens.MaterialTemperatureOffset;
                ConfigurationToUpdate.MaterialFrequencyCoefficient = sens.MaterialFrequencyCoefficient;
                ConfigurationToUpdate.MaterialAmplitudeCoefficient = sens.MaterialAmplitudeCoefficient;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Writes the calibration group and commits. OrbiterArmID, which the getter reads, is not
        /// assigned here, while ConfigCalibrationType, which the getter does not copy, is.
        /// </summary>
        public void SetSensorCalibrationSettings(SensorConfiguration SensorConfigurationToSet)
        {
            try
            {
                Sensor sens = GetSensorByID(SensorConfigurationToSet.ID);
                sens.ConfigOrbArmType = SensorConfigurationToSet.ConfigOrbArmType;
                sens.FrequencyWaterCalibration = SensorConfigurationToSet.FrequencyWaterCalibration;
                sens.FrequencyAirCalibration = SensorConfigurationToSet.FrequencyAirCalibration;
                sens.AmplitudeWaterCalibration = SensorConfigurationToSet.AmplitudeWaterCalibration;
                sens.AmplitudeAirCalibration = SensorConfigurationToSet.AmplitudeAirCalibration;
                sens.ElectronicsTemperatureOffset = SensorConfigurationToSet.ElectronicsTemperatureOffset;
                sens.ElectronicsFrequencyCoefficient = SensorConfigurationToSet.ElectronicsFrequencyCoefficient;
                sens.ElectronicsAmplitudeCoefficient = SensorConfigurationToSet.ElectronicsAmplitudeCoefficient;
                sens.ResonatorTemperatureOffset = SensorConfigurationToSet.ResonatorTemperatureOffset;
                sens.ResonatorFrequencyCoefficient = SensorConfigurationToSet.ResonatorFrequencyCoefficient;
                sens.ResonatorAmplitudeCoefficient = SensorConfigurationToSet.ResonatorAmplitudeCoefficient;
                sens.MaterialTemperatureOffset = SensorConfigurationToSet.MaterialTemperatureOffset;
                sens.MaterialFrequencyCoefficient = SensorConfigurationToSet.MaterialFrequencyCoefficient;
                sens.MaterialAmplitudeCoefficient = SensorConfigurationToSet.MaterialAmplitudeCoefficient;
                sens.ConfigCalibrationType = SensorConfigurationToSet.ConfigCalibrationType;
                sens.ActionCommitToFlash();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Passes the device status through unchanged; Other stands for an unknown sensor or an
        /// exception.
        /// </summary>
        public Sensor.HS_STATUS ActionCalibrate(string SensorID)
        {
            try
            {
                return  GetSensorByID(SensorID).ActionCalibrate();
            }
            catch
            {
                return Sensor.HS_STATUS.Other;
            }
        }

        /// <summary>
        /// Null on failure, so a caller can tell a failure from any status text the device returns.
        /// </summary>
        public string ActionCalibrateStatus(string SensorID)
        {
            try
            {
                return GetSensorByID(SensorID).ActionCalibrateStatus();
            }
            catch 
            {
                return null;
            }

        }

        /// <summary>
        /// True means the firmware upgrade call returned without throwing.
        /// </summary>
        public bool UpgradeSensor(string SensorID, string UpgradeFileName)
        {
            try
            {
                GetSensorByID(SensorID).UpgradeSensorFirmware(UpgradeFileName);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Runs a fixed series of reads on one new Sensor and then snapshots it. Because the Sensor
        /// is new, only the groups read here carry device values into the result; a
        /// SensorConfiguration field that none of these reads loads comes back as the new Sensor
        /// holds it. Any failure returns a default-constructed SensorConfiguration, which has the
        /// same type as a real result.
        /// </summary>
        public SensorConfiguration GetSensorConfiguration(string SensorID)
        {
            try
            {
                Sensor sensor = GetSensorByID(SensorID);

                sensor.ReadCalibrationCoefficients();

                sensor.ReadIOConfiguration();
                sensor.ReadCalibrationData();
                sensor.ReadTemperatureCompensation();
                
                sensor.ReadSigProcConfiguration();
                sensor.ReadFirmwareDetails();
                sensor.ReadModbusSettings();
                sensor.PrivateReadMinMaxTemp();
                return new SensorConfiguration( sensor);

            }
            catch
            {
                return new SensorConfiguration();
            }

        }
        /// <summary>
        /// Copies by reflection every writable public property of Sensor whose name also exists as
        /// a property on the configuration's runtime type, then snapshots the Sensor. Unlike the
        /// grouped setters, it ends without ActionCommitToFlash. An exception from any getter or
        /// setter stops the loop, leaves the earlier properties assigned and returns a default
        /// SensorConfiguration. Example: a property named SmoothingTime on both types is copied; a
        /// Sensor property with no counterpart in the configuration is skipped.
        /// </summary>
        public SensorConfiguration SetSensorConfiguration(SensorConfiguration SensorConfigurationToSet)
        {
            try{
                Sensor sens = GetSensorByID( SensorConfigurationToSet.ID);

                // The order of properties from GetProperties is not specified, so no assignment
                // here may depend on another having been made first.
                foreach (PropertyInfo property in typeof(Sensor).GetProperties())
                {
                    if (property.CanWrite)
                    {
                        if (SensorConfigurationToSet.GetType().GetProperty(property.Name) != null)
                        {
                            // The value is passed through untyped, so both properties must have
                            // assignable types; a mismatch makes SetValue throw an
                            // ArgumentException and ends the copy.
                            var value = SensorConfigurationToSet.GetType().GetProperty(property.Name).GetValue(SensorConfigurationToSet, null);
                            sens.GetType().GetProperty(property.Name).SetValue(sens, value, null);
                        }
                    }
                }
                return new SensorConfiguration( sens);
            }
            catch
            {
                return new SensorConfiguration();
            }
        }

        #endregion
        #region UI_Sensor_Configuration

        /// <summary>
        /// Sets a sensor's address and name on the device, then updates the recorded SensorInfo and
        /// commits. GetSensorByID runs first, so a sensor on a closed network has already been
        /// moved to the open dictionary when the network lookup below runs.
        /// </summary>
        public bool SetSensorNameAndAddress(string SensorID, int NewAddress, string NewName)
        {
            try
            {
                Sensor sensorToUpdate = GetSensorByID( SensorID);
                // The network is found through the sensor's own channel address rather than by
                // scanning the lists again.
                KeyValuePair<HydroLink, List<HydroLink.SensorInfo>> networkKeyValuePair = 
                    networks.FirstOrDefault(x => x.Key.ChannelAddress == sensorToUpdate.Communications.ChannelAddress);               
                if (sensorToUpdate.PrivateSetStation(SensorID, NewAddress, NewName) == Sensor.HS_STATUS.NoError)
                {
                    // Remove, modify and Add are needed because SensorInfo is a value type:
                    // changing the copy returned by FirstOrDefault would not change the element
                    // stored in the list. The updated entry ends up at the end of the list.
                    HydroLink.SensorInfo sensorInfo = networkKeyValuePair.Value.FirstOrDefault(x => x.SensorID == SensorID);
                    networkKeyValuePair.Value.Remove(sensorInfo);
                    sensorInfo.Address = NewAddress;
                    sensorInfo.Name = NewName;
                    networkKeyValuePair.Value.Add(sensorInfo);
                    // The commit follows the list update, and its result does not affect the
                    // returned true.
                    sensorToUpdate.ActionCommitToFlash();
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        #endregion
        #region "Input-Outputs"
        /// <summary>
        /// Reads the IO group and copies it into the caller's configuration; failures are swallowed
        /// and leave the configuration partly updated.
        /// </summary>
        public void GetSensorIOConfiguration(ref SensorConfiguration ConfigurationToUpdate)
        {
            try
            {
                Sensor sens = GetSensorByID(ConfigurationToUpdate.ID);
                sens.ReadIOConfiguration();
                
                ConfigurationToUpdate.ConfigOutputType = sens.ConfigOutputType;
                ConfigurationToUpdate.ConfigOutputVariable = sens.ConfigOutputVariable;
                ConfigurationToUpdate.ConfigOutput1VariableMode = sens.ConfigOutput1VariableMode;
                ConfigurationToUpdate.ConfigOutput2Variable = sens.ConfigOutput2Variable;
                ConfigurationToUpdate.ConfigOutput2VariableMode = sens.ConfigOutput2VariableMode;
                ConfigurationToUpdate.ConfigOutputLowMoisture = sens.ConfigOutputLowMoisture;
                ConfigurationToUpdate.ConfigOutputHighMoisture = sens.ConfigOutputHighMoisture;
                // For other sensors the two material temperature alarm fields keep whatever the
                // caller passed in.
                if (sens.IsModeRestricted || sens.IsMultiMode)
                {
                    ConfigurationToUpdate.ConfigMaterialTempLowAlarm = sens.ConfigMaterialTempLowAlarm;
                    ConfigurationToUpdate.ConfigMaterialTempHighAlarm = sens.ConfigMaterialTempHighAlarm;
                }
                
                ConfigurationToUpdate.ConfigInputUse = sens.ConfigInputUse;
                ConfigurationToUpdate.ConfigIO2Use = sens.ConfigIO2Use;
                ConfigurationToUpdate.AlarmMode = sens.AlarmMode;

            }
            catch
            {
            }
        }
        /// <summary>
        /// Writes the IO group and commits. The per-output variable modes and the material
        /// temperature alarms are written only for multi-mode or mode-restricted sensors, and the
        /// second output variable only when Has2AnalogueOutputs is true; the configuration's values
        /// for skipped fields are ignored.
        /// </summary>
        public void SetSensorIOConfiguration(SensorConfiguration SensorConfigurationToSet)
        {
            try
            {
                Sensor sens = GetSensorByID(SensorConfigurationToSet.ID);
                sens.ConfigOutputType = SensorConfigurationToSet.ConfigOutputType;
                if (sens.IsMultiMode || sens.IsModeRestricted)
                {
                    sens.ConfigOutput1VariableMode = SensorConfigurationToSet.ConfigOutput1VariableMode;
                    sens.ConfigOutput2VariableMode = SensorConfigurationToSet.ConfigOutput2VariableMode; 
                }
                sens.ConfigOutputVariable = SensorConfigurationToSet.ConfigOutputVariable;
                if (sens.Has2AnalogueOutputs)
                {
                    sens.ConfigOutput2Variable = SensorConfigurationToSet.ConfigOutput2Variable;
                }
                sens.ConfigOutputHighMoisture = SensorConfigurationToSet.ConfigOutputHighMoisture;
                sens.ConfigOutputLowMoisture = SensorConfigurationToSet.ConfigOutputLowMoisture;
                if (sens.IsMultiMode || sens.IsModeRestricted)
                {
                    sens.ConfigMaterialTempLowAlarm = SensorConfigurationToSet.ConfigMaterialTempLowAlarm;
                    sens.ConfigMaterialTempHighAlarm = SensorConfigurationToSet.ConfigMaterialTempHighAlarm;
                }
                sens.ConfigInputUse = SensorConfigurationToSet.ConfigInputUse;
                sens.ConfigIO2Use = SensorConfigurationToSet.ConfigIO2Use;
                sens.AlarmMode = SensorConfigurationToSet.AlarmMode;
                // One commit after all assignments, as in the other grouped setters.
                sens.ActionCommitToFlash();
            }
            catch
            {
            }
        }
        #endregion
        #region "Modbus"
        /// <summary>
        /// Reads the secondary protocol settings (protocol, baud rate, parity, address) and copies
        /// them into the caller's configuration; failures are swallowed.
        /// </summary>
        public void GetSensorModbusSettings(ref SensorConfiguration ConfigurationToUpdate) 
        {
            try
            {
                Sensor sens = GetSensorByID(ConfigurationToUpdate.ID);
                sens.ReadModbusSettings();
                ConfigurationToUpdate.ConfigSecondaryProtocol = sens.ConfigSecondaryProtocol;
                ConfigurationToUpdate.ConfigSecondaryProtocolBaudRate = sens.ConfigSecondaryProtocolBaudRate;
                ConfigurationToUpdate.ConfigSecondaryProtocolParity = sens.ConfigSecondaryProtocolParity;
                ConfigurationToUpdate.ConfigSecondaryProtocolAddress = sens.ConfigSecondaryProtocolAddress;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Writes the same four secondary protocol settings and commits; an exception skips the
        /// rest, the commit included.
        /// </summary>
        public void SetSensorModbusSettings(SensorConfiguration SensorConfigurationToSet) 
        {
            try
            {
                Sensor sens = GetSensorByID(SensorConfigurationToSet.ID);
                sens.ConfigSecondaryProtocol = SensorConfigurationToSet.ConfigSecondaryProtocol;
                sens.ConfigSecondaryProtocolBaudRate = SensorConfigurationToSet.ConfigSecondaryProtocolBaudRate;
                sens.ConfigSecondaryProtocolParity = SensorConfigurationToSet.ConfigSecondaryProtocolParity;
                sens.ConfigSecondaryProtocolAddress = SensorConfigurationToSet.ConfigSecondaryProtocolAddress;
                sens.ActionCommitToFlash();
            }
            catch
            {
            }
        }
        #endregion
        #endregion
        #region "LiveData"
        #region "Commands"

        /// <summary>
        /// Reads the air calibration amplitude and frequency into a new Sensor and snapshots it;
        /// every other field of the result carries what the new Sensor holds.
        /// </summary>
        public SensorConfiguration ReadSensorAirReadings(string SensorID)
        {
            try
            {
                Sensor sens = GetSensorByID(SensorID);
                sens.ReadAmplitudeAirCalibration();
                sens.ReadFrequencyAirCalibration();
                return new SensorConfiguration(sens);
            }
            catch
            {
                return new SensorConfiguration();
            }
        }
        /// <summary>
        /// Water counterpart of ReadSensorAirReadings, with the same snapshot and fallback
        /// behaviour.
        /// </summary>
        public SensorConfiguration ReadSensorWaterReadings(string SensorID)
        {
            try
            {
                Sensor sens = GetSensorByID(SensorID);
                sens.ReadAmplitudeWaterCalibration();
                sens.ReadFrequencyWaterCalibration();
                return new SensorConfiguration(sens);
            }
            catch
            {
                return new SensorConfiguration();
            }
        }

        #region "Diagnostics"
        /// <summary>
        /// Parses the resonator parameter string into DiagnosticsData as fixed-width fields of ten
        /// characters, using the invariant culture. The first seven fields, at offsets 0 to 60, are
        /// always read; how many more follow depends on the string's length. There is no try block,
        /// so a short or unparsable string throws to the caller. ResonatorGraphData is set to an
        /// empty list because no graph is read here.
        /// </summary>
        public DiagnosticsData GetSensorResonatorParameters(string SensorID)
        {
            DiagnosticsData diagnostics = new DiagnosticsData();

            Sensor sens = GetSensorByID(SensorID);
            diagnostics.ResonatorGraphData = new List<Point>();
            sens.PrivateResonatorParameters();
            diagnostics.UncompensatedFrequency = Convert.ToDouble(sens.ResonatorParameters.Substring(0, 10), CultureInfo.InvariantCulture);
            diagnostics.UncompensatedBandwidth = Convert.ToDouble(sens.ResonatorParameters.Substring(10, 10), CultureInfo.InvariantCulture);
            diagnostics.UncompensatedAmplitude = Convert.ToDouble(sens.ResonatorParameters.Substring(20, 10), CultureInfo.InvariantCulture);
            diagnostics.UncompensatedReference = Convert.ToDouble(sens.ResonatorParameters.Substring(30, 10), CultureInfo.InvariantCulture);
            diagnostics.ElectronicsTemperature = Convert.ToDouble(sens.ResonatorParameters.Substring(40, 10), CultureInfo.InvariantCulture);
            diagnostics.ResonatorTemperature = Convert.ToDouble(sens.ResonatorParameters.Substring(50, 10), CultureInfo.InvariantCulture);
            diagnostics.CompensatedFrequency = Convert.ToDouble(sens.ResonatorParameters.Substring(60, 10), CultureInfo.InvariantCulture);
            // Length above 89, for example 99 characters: the fields at 70 and 80 are ten
            // characters wide and the material temperature is the nine characters at 90, so this
            // branch needs 90 + 9 = 99 characters.
            if (sens.ResonatorParameters.Length > 89)
            {
                diagnostics.CompensatedAmplitude = Convert.ToDouble(sens.ResonatorParameters.Substring(70, 10), CultureInfo.InvariantCulture);
                diagnostics.RFSignalLevel = Convert.ToDouble(sens.ResonatorParameters.Substring(80, 10), CultureInfo.InvariantCulture);
                diagnostics.MaterialTemperature = Convert.ToDouble(sens.ResonatorParameters.Substring(90, 9), CultureInfo.InvariantCulture);
            }
            else if (sens.ResonatorParameters.Length > 80)
            {
                // Length 81 to 89: the field at 80 is taken as nine characters, so this branch
                // needs at least 89, and the material temperature comes from a separate device
                // read.
                diagnostics.CompensatedAmplitude = Convert.ToDouble(sens.ResonatorParameters.Substring(70, 10), CultureInfo.InvariantCulture);
                diagnostics.RFSignalLevel = Convert.ToDouble(sens.ResonatorParameters.Substring(80, 9), CultureInfo.InvariantCulture);
                diagnostics.MaterialTemperature = sens.ReadMaterialTemperature();
            }
            else
            {
                // Length 80 or less: only the first seven fields come from the string, and
                // compensated amplitude and RF signal level stay at their defaults.
                diagnostics.MaterialTemperature = sens.ReadMaterialTemperature();
            }
            return diagnostics;
        }

        /// <summary>
        /// Same parameter parsing as GetSensorResonatorParameters plus the resonator graph, inside
        /// a try that returns an empty DiagnosticsData on any failure. The graph is requested with
        /// GraphDefinition after the parameters are read.
        /// </summary>
        public DiagnosticsData GetSensorDiagnostics(string SensorID, int GraphDefinition)
        {
            try
            {
                DiagnosticsData diagnostics = new DiagnosticsData();

                Sensor sens = GetSensorByID(SensorID);
                diagnostics.ResonatorGraphData = new List<Point>();
                sens.PrivateResonatorParameters();
                sens.PrivateResonatorGraph(GraphDefinition);

                diagnostics.UncompensatedFrequency = Convert.ToDouble(sens.ResonatorParameters.Substring(0, 10), CultureInfo.InvariantCulture);
                diagnostics.UncompensatedBandwidth = Convert.ToDouble(sens.ResonatorParameters.Substring(10, 10), CultureInfo.InvariantCulture);
                diagnostics.UncompensatedAmplitude = Convert.ToDouble(sens.ResonatorParameters.Substring(20, 10), CultureInfo.InvariantCulture);
                diagnostics.UncompensatedReference = Convert.ToDouble(sens.ResonatorParameters.Substring(30, 10), CultureInfo.InvariantCulture);
                diagnostics.ElectronicsTemperature = Convert.ToDouble(sens.ResonatorParameters.Substring(40, 10), CultureInfo.InvariantCulture);
                diagnostics.ResonatorTemperature = Convert.ToDouble(sens.ResonatorParameters.Substring(50, 10), CultureInfo.InvariantCulture);
                diagnostics.CompensatedFrequency = Convert.ToDouble(sens.ResonatorParameters.Substring(60, 10), CultureInfo.InvariantCulture);
                if (sens.ResonatorParameters.Length > 89)
                {
                    diagnostics.CompensatedAmplitude = Convert.ToDouble(sens.ResonatorParameters.Substring(70, 10), CultureInfo.InvariantCulture);
                    diagnostics.RFSignalLevel = Convert.ToDouble(sens.ResonatorParameters.Substring(80, 10), CultureInfo.InvariantCulture);
                    diagnostics.MaterialTemperature = Convert.ToDouble(sens.ResonatorParameters.Substring(90, 9), CultureInfo.InvariantCulture);
                }
                else if (sens.ResonatorParameters.Length > 80)
                {
                    diagnostics.CompensatedAmplitude = Convert.ToDouble(sens.ResonatorParameters.Substring(70, 10), CultureInfo.InvariantCulture);
                    diagnostics.RFSignalLevel = Convert.ToDouble(sens.ResonatorParameters.Substring(80, 9), CultureInfo.InvariantCulture);
                    diagnostics.MaterialTemperature = sens.ReadMaterialTemperature();
                }
                else
                {
                    diagnostics.MaterialTemperature = sens.ReadMaterialTemperature();
                }
                
                // Each graph element becomes a point whose X is its index and whose Y is its
                // 16-bit integer value. An element that fails conversion is skipped, so X keeps
                // the original index and leaves a gap rather than shifting later points.
                for (int x = 0; x < sens.ResonatorGraph.Length; x++)
                {
                    try
                    {
                        diagnostics.ResonatorGraphData.Add(new System.Windows.Point { Y = (Double)Convert.ToInt16(sens.ResonatorGraph[x]), X = (Double)x });
                    }
                    catch
                    {
                    }
                }
                return diagnostics;
            }
            catch
            {
                return new DiagnosticsData();
            }
        }
        #endregion
        #region "LiveData"
        

        /// <summary>
        /// Sets the caller's requested list on this Sensor before the read is made, then snapshots
        /// it. A failure returns SensorLiveData built from a blank Sensor rather than null.
        /// </summary>
        public SensorLiveData GetSensorLiveData(string SensorID, List<Sensor.LiveDataType> LiveDataRequired)
        {
            try
            {
                Sensor sens = GetSensorByID(SensorID);
                sens.LiveDataRequired = LiveDataRequired;
                sens.ReadSelectedLiveData(false);
                return new SensorLiveData(sens);
            }
            catch
            {
                return new SensorLiveData(new Sensor());
            }
        }

        /// <summary>
        /// Reads the status into a new Sensor and snapshots it; a default SensorStatus stands for
        /// any failure.
        /// </summary>
        public SensorStatus GetSensorStatus(string SensorID)
        {
            try
            {
                Sensor sens = GetSensorByID(SensorID);
                sens.ReadSensorStatus();
                return new SensorStatus(sens);
            }
            catch
            {
                return new SensorStatus();
            }
        }



        #endregion
        /// <summary>
        /// Errors, including an unknown sensor, are swallowed and the method has no result.
        /// </summary>
        public void ActivateHardwareDiagnosticsMode(string SensorID)
        {
            try
            {
                GetSensorByID(SensorID).SetHardwareDiagnosticNoTimer();
            }
            catch
            {
            }
        }


        /// <summary>
        /// Splits the trimmed reply on whitespace and reads the first six tokens as integers in a
        /// fixed order. Extra tokens are ignored; fewer tokens or a non-integer token give a
        /// default HardwareStatus. Example: a reply of 1200 34 56 78 90 12 yields
        /// CurrentVCOFrequencyHz 1200 and SupplyVoltageADCValue 12.
        /// </summary>
        public HardwareStatus GetHardwareStatus(string SensorID)
        {
            try
            {
                
                // Trimming first keeps leading whitespace from producing an empty first token that
                // would shift every field by one.
                string[] hardwareStatus = Regex.Split(GetSensorByID(SensorID).PrivateReadHardwareStatus().Trim(), @"\s+");
                return new HardwareStatus
                {
                    CurrentVCOFrequencyHz = Convert.ToInt32(hardwareStatus[0]),
                    CurrentRFLevel = Convert.ToInt32(hardwareStatus[1]),
                    ReferenceLevel = Convert.ToInt32(hardwareStatus[2]),
                    ElectronicsTempADCValue = Convert.ToInt32(hardwareStatus[3]),
                    ResonatorTempADCValue = Convert.ToInt32(hardwareStatus[4]),
                    SupplyVoltageADCValue = Convert.ToInt32(hardwareStatus[5])
                };
            }
            catch
            {
                return new HardwareStatus();
            }
        }
        /// <summary>
        /// Writes a loop current value for the first DAC; failures are swallowed. WriteDACLoop2mA
        /// below does the same for the second.
        /// </summary>
        public void WriteDACLoop1mA(string SensorID, double mAValue)
        {
            try
            {
                GetSensorByID(SensorID).WriteDACLoop1mA(mAValue);
            }
            catch
            {
            }
        }
        public void WriteDACLoop2mA(string SensorID, double mAValue)
        {
            try
            {
                GetSensorByID(SensorID).WriteDACLoop2mA(mAValue);
            }
            catch
            {
            }
        }
        /// <summary>
        /// -1 signals failure, which the caller must check before using the value as an input
        /// state.
        /// </summary>
        public int ReadDigitalInput1Status(string SensorID)
        {
            try
            {
                return GetSensorByID(SensorID).ReadDigitalInput1();
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Same -1 failure convention as ReadDigitalInput1Status.
        /// </summary>
        public int ReadDigitalIO2Status(string SensorID)
        {
            try
            {
                return GetSensorByID(SensorID).ReadDigitalIO2();
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Writes ValueToWrite to digital IO 2; errors are swallowed.
        /// </summary>
        public void SetDigitalIO2Status(string SensorID, int ValueToWrite)
        {
            try
            {
                GetSensorByID(SensorID).WriteDigitalIO2( ValueToWrite);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Passes the raw control value to the device; SetRFAttenuatorValue below follows the same
        /// pattern, and neither reports failure.
        /// </summary>
        public void SetVCOControlValue(string SensorID, int ValueToWrite)
        {
            try
            {
                GetSensorByID(SensorID).WriteDACVCO(ValueToWrite);
            }
            catch
            {
            }
        }
        public void SetRFAttenuatorValue(string SensorID, int ValueToWrite)
        {
            try
            {
                GetSensorByID(SensorID).WriteDACAttenuator(ValueToWrite);
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Convert.ToBoolean turns any nonzero number into true. Any failure also gives false,
        /// which a caller cannot tell apart from averaging being off.
        /// </summary>
        public bool GetAveragingStatus(string SensorID)
        {
            try
            {
                return Convert.ToBoolean(GetSensorByID(SensorID).ReadAveragingStatus());
            }
            catch
            {

                return false;
            }
        }


        /// <summary>
        /// -1 on failure; otherwise the device's run time count.
        /// </summary>
        public int GetRunTimeInMinutes(string SensorID)
        {
            try
            {
                return GetSensorByID(SensorID).ReadRunTime();
            }
            catch
            {
                return -1;
            }
        }


        /// <summary>
        /// Null on failure, so it is distinct from any reply text.
        /// </summary>
        public string GetMinMaxTemp(string SensorID)
        {
            try
            {
                return GetSensorByID(SensorID).PrivateReadMinMaxTemp();
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// A failure returns a default EventLogEventEntry rather than null.
        /// </summary>
        public EventLogEventEntry GetEventLogEvent(string SensorID, int Position)
        {
            try
            {
                return new EventLogEventEntry(GetSensorByID(SensorID).ReadEventLogEntry(Position));
            }
            catch
            {
                return new EventLogEventEntry();
            }
        }

        /// <summary>
        /// Pairs each trend value, in device order, with a timestamp computed locally from
        /// DateTime.Now: values are spaced 40 ms apart and the last one falls 40 ms before now.
        /// Example: three values get now−120 ms, now−80 ms and now−40 ms. The keys are distinct, so
        /// Add never meets a duplicate. Null covers an unknown sensor, a null trend list and any
        /// other failure.
        /// </summary>
        public Dictionary<DateTime,double> GetTrendData(string SensorID, int TrendParamNumber, Sensor.Mode ModeType)
        {
            try
            {
                Sensor sens = GetSensorByID(SensorID);

                Dictionary<DateTime, double> data = new Dictionary<DateTime, double>();
                
                List<double> trends = sens.ReadSensorTrendByParameterNumber(TrendParamNumber, ModeType);
                TimeSpan timestep = new TimeSpan(0, 0, 0, 0, 40);
                DateTime t = DateTime.Now - new TimeSpan(0, 0, 0, 0, 40 * trends.Count);
                foreach (double trend in trends)
                {
                    data.Add( t, trend);
                    t+= timestep;
                }
                return data;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Unparsable text becomes −99, the same marker used for missing readings elsewhere in this
        /// class. The sensor sends a decimal point, so parsing uses the invariant culture.
        /// </summary>
        private static double ParseSensorDouble(string value)
        {
            try
            {
                double result;
                // With the invariant culture, AllowThousands lets "1,234.5" parse as 1234.5, and
                // NumberStyles.Float accepts exponent forms such as "1.5E2", which gives 150.
                return Double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result) ? result : -99;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Splits on single space characters and drops the empty pieces that runs of spaces
        /// produce; every other piece becomes a number through ParseSensorDouble. Example: "1.5
        /// 2.0 x" gives 1.5, 2.0 and -99. A null input throws, and null is returned.
        /// </summary>
        private static List<double> StringToDoubleList(string stringToConvert)
        {
            try
            {
                List<double> returningList = new List<double>();
                foreach (string s in stringToConvert.Split(' '))
                {
                    if (s != string.Empty)
                    {
                        returningList.Add(ParseSensorDouble(s));
                    }
                }
                return returningList;
            }
            catch
            {
                return null;
            }
        }

        #region "Data"

        /// <summary>
        /// Gathers one snapshot of live readings, stamped with the local time taken after the
        /// reads. Multi-mode and mode-restricted sensors are served by GetAllUnscaledData,
        /// GetAllMoistureData and GetAllAutoTrackData. Other sensors are decoded from the
        /// PrivateSignalParameters text, either into modes chosen by their unscaled types or into
        /// mode F. Brix is read last when GetBrix is set. Any failure returns a default
        /// CommonLiveParameters keyed by DateTime.MinValue.
        /// </summary>
        public KeyValuePair<DateTime, CommonLiveParameters> GetCommonLiveParameters(string SensorID, bool GetBrix, bool GetAutoTrackValues)
        {
            try
            {
                Sensor Sensor = GetSensorByID(SensorID);
                CommonLiveParameters commonLiveParameters = new CommonLiveParameters();

                if (Sensor.IsMultiMode || Sensor.IsModeRestricted)
                {
                    AllUnscaledData allUnscaled = null;
                    AllMoistureData allMoistures = null;
                    AllAutoTrackData allAutoTracks = null;
                    // Each helper resolves the sensor again by ID, so this path builds several
                    // Sensor objects for one snapshot.
                    allUnscaled = GetAllUnscaledData(Sensor.ID);
                    commonLiveParameters.AddAllUnscaledData(allUnscaled);
                    // When Brix is the default, moisture and autotrack values are not read, and an
                    // empty AllAutoTrackData is added in their place.
                    if (!Sensor.IsBrixDefault)
                    {

                        allMoistures = GetAllMoistureData(Sensor.ID);
                        commonLiveParameters.AddAllMoistureData(allMoistures);
                        // Autotrack is read only when requested and Brix is not the default.
                        if (GetAutoTrackValues)
                        {
                            allAutoTracks = GetAllAutoTrackData(Sensor.ID);
                            commonLiveParameters.AddAllAutotrackData(allAutoTracks);
                        }
                    }
                    else
                    { 
                        allAutoTracks = new AllAutoTrackData();
                        commonLiveParameters.AddAllAutotrackData(allAutoTracks);
                    }
                }
                else
                {
                    // For these configurations the readings belong to the modes named by
                    // UnscaledType and UnscaledType2 rather than to mode F, so property names are
                    // built at run time. Example: if (Sensor.Mode)UnscaledType prints as V, token
                    // 0 goes to RawMoistureModeV and token 3 to RawUnscaledModeV.
                    if (Sensor.CustomConfigs == Sensor.SensorConfig.M9 || Sensor.CustomConfigs == Sensor.SensorConfig.T9 ||
                        Sensor.CustomConfigs == Sensor.SensorConfig.K9 || Sensor.CustomConfigs == Sensor.SensorConfig.C9 ||
                        Sensor.CustomConfigs == Sensor.SensorConfig.M7)
                    {
                        // Both types are read from the device before the property names below are
                        // built from them.
                        Sensor.ReadUnscaledType();
                        Sensor.ReadUnscaledType2();
                        // Token layout of the PrivateSignalParameters text, used by both branches:
                        // 0 to 2 are raw, filtered and average moisture, 3 to 5 raw, filtered and
                        // average unscaled, 6 electronics temperature and 7 resonator temperature.
                        // Fewer than eight tokens throw, and the catch returns the default pair.
                        List<double> CommonLiveData = StringToDoubleList(Sensor.PrivateSignalParameters());
                        // If the enum value has no name, ToString gives a number, for example
                        // "RawMoistureMode7"; GetProperty then returns null, SetValue throws and
                        // the default pair is returned.
                        commonLiveParameters.GetType().GetProperty("RawMoistureMode" + ((Sensor.Mode)Sensor.UnscaledType).ToString()).SetValue(commonLiveParameters, CommonLiveData[0], null);
                        commonLiveParameters.GetType().GetProperty("FilteredMoistureMode" + ((Sensor.Mode)Sensor.UnscaledType).ToString()).SetValue(commonLiveParameters, CommonLiveData[1], null);
                        commonLiveParameters.GetType().GetProperty("AverageMoistureMode" + ((Sensor.Mode)Sensor.UnscaledType).ToString()).SetValue(commonLiveParameters, CommonLiveData[2], null);
                        commonLiveParameters.GetType().GetProperty("RawUnscaledMode" + ((Sensor.Mode)Sensor.UnscaledType).ToString()).SetValue(commonLiveParameters, CommonLiveData[3], null);
                        commonLiveParameters.GetType().GetProperty("FilteredUnscaledMode" + ((Sensor.Mode)Sensor.UnscaledType).ToString()).SetValue(commonLiveParameters, CommonLiveData[4], null);
                        commonLiveParameters.GetType().GetProperty("AverageUnscaledMode" + ((Sensor.Mode)Sensor.UnscaledType).ToString()).SetValue(commonLiveParameters, CommonLiveData[5], null);
                        commonLiveParameters.ElectronicsTemperature = CommonLiveData[6];
                        commonLiveParameters.ResonatorTemperature = CommonLiveData[7];

                        // For the second type only filtered and raw unscaled values are written,
                        // taken from separate device reads. If UnscaledType2 names the same mode
                        // as UnscaledType, these overwrite the values set from tokens 4 and 3.
                        commonLiveParameters.GetType().GetProperty("FilteredUnscaledMode" + ((Sensor.Mode)Sensor.UnscaledType2).ToString()).SetValue(commonLiveParameters, Sensor.ReadFilteredUnscaled2(), null);
                        commonLiveParameters.GetType().GetProperty("RawUnscaledMode" + ((Sensor.Mode)Sensor.UnscaledType2).ToString()).SetValue(commonLiveParameters, Sensor.ReadRawUnscaled2(), null);
                        commonLiveParameters.MaterialTemperature = Sensor.ReadMaterialTemperature();
                    }
                    else
                    {
                        // All other configurations report a single set of readings, stored under
                        // mode F.
                        List<double> CommonLiveData = StringToDoubleList(Sensor.PrivateSignalParameters());
                        commonLiveParameters.RawMoistureModeF = CommonLiveData[0];
                        commonLiveParameters.FilteredMoistureModeF = CommonLiveData[1];
                        commonLiveParameters.AverageMoistureModeF = CommonLiveData[2];
                        commonLiveParameters.RawUnscaledModeF = CommonLiveData[3];
                        commonLiveParameters.FilteredUnscaledModeF = CommonLiveData[4];
                        commonLiveParameters.AverageUnscaledModeF = CommonLiveData[5];
                        commonLiveParameters.ElectronicsTemperature = CommonLiveData[6];
                        commonLiveParameters.ResonatorTemperature = CommonLiveData[7];
                        // The token count tells the format apart: with 9 tokens, token 8 is the
                        // averaging flag and the material temperature is read separately; with 10,
                        // token 8 is the material temperature and token 9 the flag. Any other
                        // count leaves both at their defaults.
                        if (CommonLiveData.Count == 9)
                        {
                            // Convert.ToBoolean on a double is true for any nonzero value, so 1.0
                            // gives true and 0.0 false; a -99 from an unparsable token also gives
                            // true.
                            commonLiveParameters.AveragingStatus = Convert.ToBoolean(CommonLiveData[8]);
                            commonLiveParameters.MaterialTemperature = Sensor.ReadMaterialTemperature();
                        }
                        else if (CommonLiveData.Count == 10)
                        {
                            commonLiveParameters.MaterialTemperature = CommonLiveData[8];
                            commonLiveParameters.AveragingStatus = Convert.ToBoolean(CommonLiveData[9]);
                        }
                    }
                }
                // Added on every path when requested, after the mode-specific reads.
                if (GetBrix)
                {
                    commonLiveParameters.FilteredBrix = Sensor.ReadBRIX();
                }
                return new KeyValuePair<DateTime, CommonLiveParameters>(DateTime.Now, commonLiveParameters);
            }
            catch
            {
                // new DateTime() is DateTime.MinValue, so a caller can tell this fallback from a
                // real reading by its key.
                return new KeyValuePair<DateTime,CommonLiveParameters>(new DateTime( ),new CommonLiveParameters());
            }
        }
        

        /// <summary>
        /// Turns the signed full-measurement log into per-sample mode values keyed by back-dated
        /// timestamps. The temperatures are either -99 or one reading per call, applied to every
        /// sample. If the sensor is not found, GetFullMeasurements yields an empty list, so the
        /// result is an empty dictionary when ReadTemperatures is false; when it is true, the null
        /// sensor throws and null is returned.
        /// </summary>
        public Dictionary<DateTime, ModeAnalysisParameters> GetModeAnalysisParameters(string SensorID, bool ReadTemperatures)
        {
            try
            {
                Sensor sensor = GetSensorByID(SensorID);
                double electronicsTemperature = -99;
                double resonatorTemperature = -99;
                double materialTemperature = -99;

                // The log is fetched before the temperature reads, so the timestamps are anchored
                // to the log's capture time rather than to the end of this call.
                KeyValuePair<DateTime, List<FullMeasurement>> fullMeasurements = GetFullMeasurements(SensorID);
                if (ReadTemperatures)
                {
                    electronicsTemperature = sensor.ReadElectronicsTemperature();
                    resonatorTemperature = sensor.ReadResonatorTemperature();
                    materialTemperature = sensor.ReadMaterialTemperature();
                }
                Dictionary<DateTime, ModeAnalysisParameters> results = new Dictionary<DateTime, ModeAnalysisParameters>();
                TimeSpan timespan = new TimeSpan(0, 0, 0, 0, 40);
                // Example: 25 samples captured at T get the keys T−1000 ms, T−960 ms and so on up
                // to T−40 ms, the same 40 ms spacing as GetTrendData.
                DateTime t = fullMeasurements.Key - new TimeSpan(0, 0, 0, 0, 40 * fullMeasurements.Value.Count);
                foreach (FullMeasurement fullmeasurement in fullMeasurements.Value)
                {
                    ModeAnalysisParameters p = new ModeAnalysisParameters();
                    p.ModeF = fullmeasurement.ModeF;
                    p.ModeA = fullmeasurement.ModeA;
                    p.ModeE = fullmeasurement.ModeE;
                    p.ModeI = fullmeasurement.ModeI;
                    p.ModeV = fullmeasurement.ModeV;

                    p.ElectronicsTemperature = electronicsTemperature;
                    p.MaterialTemperature = materialTemperature;
                    p.ResonatorTemperature = resonatorTemperature;

                    results.Add(t, p);
                    t += timespan;
                }

                return results;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Identical to GetModeAnalysisParameters except that the samples come from
        /// GetFullMeasurementsFilteredUnscaled, whose mode values are decoded as unsigned.
        /// </summary>
        public Dictionary<DateTime, ModeAnalysisParameters> GetModeAnalysisParametersFilteredUnscaled(string SensorID, bool ReadTemperatures)
        {
            try
            {
                Sensor sensor = GetSensorByID(SensorID);
                double electronicsTemperature = -99;
                double resonatorTemperature = -99;
                double materialTemperature = -99;

                KeyValuePair<DateTime, List<FullMeasurement>> fullMeasurements = GetFullMeasurementsFilteredUnscaled(SensorID);
                if (ReadTemperatures)
                {
                    electronicsTemperature = sensor.ReadElectronicsTemperature();
                    resonatorTemperature = sensor.ReadResonatorTemperature();
                    materialTemperature = sensor.ReadMaterialTemperature();
                }
                Dictionary<DateTime, ModeAnalysisParameters> results = new Dictionary<DateTime, ModeAnalysisParameters>();
                TimeSpan timespan = new TimeSpan(0, 0, 0, 0, 40);
                DateTime t = fullMeasurements.Key - new TimeSpan(0, 0, 0, 0, 40 * fullMeasurements.Value.Count);
                foreach (FullMeasurement fullmeasurement in fullMeasurements.Value)
                {
                    ModeAnalysisParameters p = new ModeAnalysisParameters();
                    p.ModeF = fullmeasurement.ModeF;
                    p.ModeA = fullmeasurement.ModeA;
                    p.ModeE = fullmeasurement.ModeE;
                    p.ModeI = fullmeasurement.ModeI;
                    p.ModeV = fullmeasurement.ModeV;

                    p.ElectronicsTemperature = electronicsTemperature;
                    p.MaterialTemperature = materialTemperature;
                    p.ResonatorTemperature = resonatorTemperature;

                    results.Add(t, p);
                    t += timespan;
                }

                return results;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Decodes the short data log as 10-byte big-endian records: bytes 0 to 3 frequency, 4 and
        /// 5 amplitude, 6 and 7 electronics temperature and 8 and 9 resonator temperature, both in
        /// hundredths. Example: temperature bytes 0x09 0xC4 give 2500, that is 25.00. A trailing
        /// partial record throws, and the catch returns an empty list with a default timestamp,
        /// discarding the complete records already decoded. An empty array gives an empty list
        /// stamped with the current time.
        /// </summary>
        public KeyValuePair<DateTime, List<ShortMeasurement>> GetShortMeasurements(string SensorID)
        {
            try
            {
                Sensor sensor = GetSensorByID(SensorID);
                List<ShortMeasurement> result = new List<ShortMeasurement>();
                byte[] shortMeasurements = sensor.ResetDataLogMultiple2();
                for (int i = 0; i < shortMeasurements.Length; i += 10)
                {
                    // The shifts work on int, so a first byte of 0x80 or more makes Frequency
                    // negative; bytes 0x80 0x00 0x00 0x00 give -2147483648.
                    ShortMeasurement a = new ShortMeasurement 
                    {
                        Frequency = (shortMeasurements[i] << 24) + (shortMeasurements[i + 1] << 16) + (shortMeasurements[i + 2] << 8) + shortMeasurements[i + 3],
                        Amplitude = (shortMeasurements[i + 4] << 8) + shortMeasurements[i + 5],
                        ElectronicsTemperature = Convert.ToDouble((shortMeasurements[i + 6] << 8) + shortMeasurements[i + 7]) / 100,
                        ResonatorTemperature = Convert.ToDouble((shortMeasurements[i + 8] << 8) + shortMeasurements[i + 9]) / 100
                    };
                    result.Add(a);
                }

                return new KeyValuePair<DateTime, List<ShortMeasurement>>( DateTime.Now,result);
            }
            catch
            {
                return new KeyValuePair<DateTime, List<ShortMeasurement>>(new DateTime(),new List<ShortMeasurement>());
            }
        }

        /// <summary>
        /// Reads two bytes as a big-endian signed 16-bit value. Example: 0xFF 0x38 gives 65280 + 56
        /// = 65336, and since the high byte is above 127, 65536 is subtracted to give -200. The
        /// caller must leave offset + 1 inside the array.
        /// </summary>
        private int ConvertBitsToInt(byte[] array, int offset)
        {
            if (array[offset] > 127)
            {
                return -65536 + (array[offset] << 8) + array[offset + 1];
            }
            return (array[offset] << 8) + array[offset + 1];
        }


        /// <summary>
        /// Decodes the full data log as 16-byte records: frequency in 4 bytes, amplitude in 2, then
        /// the five mode values in the order F, A, V, E and I, each signed and in hundredths.
        /// Example: mode bytes 0xFF 0x38 give -2.00. A partial trailing record throws, and an empty
        /// list with a default timestamp is returned.
        /// </summary>
        public KeyValuePair<DateTime, List<FullMeasurement>> GetFullMeasurements(string SensorID)
        {
            try
            {
                Sensor sensor = GetSensorByID(SensorID);
                List<FullMeasurement> result = new List<FullMeasurement>();
                byte[] fullMeasurements = sensor.ResetDataLogMultiple();
                for (int i = 0; i < fullMeasurements.Length; i += 16)
                {
                    
                    FullMeasurement a = new FullMeasurement
                    {
                        Frequency = (fullMeasurements[i] << 24) + (fullMeasurements[i + 1] << 16) + (fullMeasurements[i + 2] << 8) + fullMeasurements[i + 3],
                        Amplitude = (fullMeasurements[i + 4] << 8) + fullMeasurements[i + 5],
                        ModeF = Convert.ToDouble(ConvertBitsToInt(fullMeasurements, i+6))/100,
                        ModeA = Convert.ToDouble(ConvertBitsToInt(fullMeasurements, i + 8)) / 100,
                        ModeV = Convert.ToDouble(ConvertBitsToInt(fullMeasurements, i + 10)) / 100,
                        ModeE = Convert.ToDouble(ConvertBitsToInt(fullMeasurements, i + 12)) / 100,
                        ModeI = Convert.ToDouble(ConvertBitsToInt(fullMeasurements, i + 14)) / 100
                    };
                    result.Add(a);
                }

                return new KeyValuePair<DateTime, List<FullMeasurement>>(DateTime.Now, result);
            }
            catch
            {
                return new KeyValuePair<DateTime, List<FullMeasurement>>(new DateTime(), new List<FullMeasurement>());
             }
        }


        /// <summary>
        /// Same 16-byte layout as GetFullMeasurements, but the mode values are read unsigned, so
        /// bytes 0xFF 0x38 give 653.36 here instead of -2.00.
        /// </summary>
        public KeyValuePair<DateTime, List<FullMeasurement>> GetFullMeasurementsFilteredUnscaled(string SensorID)
        {
            try
            {
                Sensor sensor = GetSensorByID(SensorID);
                List<FullMeasurement> result = new List<FullMeasurement>();
                byte[] fullMeasurements = sensor.ResetDataLogMultipleFilteredUnscaled();
                for (int i = 0; i < fullMeasurements.Length; i += 16)
                {
                    
                    FullMeasurement a = new FullMeasurement
                    {
                        Frequency = (fullMeasurements[i] << 24) + (fullMeasurements[i + 1] << 16) + (fullMeasurements[i + 2] << 8) + fullMeasurements[i + 3],
                        Amplitude = (fullMeasurements[i + 4] << 8) + fullMeasurements[i + 5],
                        ModeF = Convert.ToDouble(((fullMeasurements[i + 6]) << 8) + fullMeasurements[i + 7])/100,
                        ModeA = Convert.ToDouble(((fullMeasurements[i + 8]) << 8) + fullMeasurements[i + 9])/100,
                        ModeV = Convert.ToDouble(((fullMeasurements[i + 10]) << 8) + fullMeasurements[i + 11])/100,
                        ModeE = Convert.ToDouble(((fullMeasurements[i + 12]) << 8) + fullMeasurements[i + 13])/100,
                        ModeI = Convert.ToDouble(((fullMeasurements[i + 14]) << 8) + fullMeasurements[i + 15])/100
                    };
                    result.Add(a);
                }

                return new KeyValuePair<DateTime, List<FullMeasurement>>(DateTime.Now, result);
            }
            catch
            {
                return new KeyValuePair<DateTime, List<FullMeasurement>>(new DateTime(), new List<FullMeasurement>());
            }
        }

        /// <summary>
        /// Decodes 10-byte records into raw integers with no scaling; Temperature here is the plain
        /// 16-bit value, unlike the hundredths used in GetShortMeasurements.
        /// </summary>
        public KeyValuePair<DateTime, List<DataLog>> GetDataLog(string SensorID)
        {
            try
            {
                Sensor sensor = GetSensorByID(SensorID);
                List<DataLog> result = new List<DataLog>();
                byte[] dataLog = sensor.ResetDataLog();
                for (int i = 0; i < dataLog.Length; i += 10)
                {
                    DataLog a = new DataLog{
                        Frequency = (dataLog[i] << 24) + (dataLog[i + 1] << 16) + (dataLog[i + 2] << 8) + dataLog[i + 3],
                        Amplitude = (dataLog[i + 4] << 8) + dataLog[i + 5],
                        Reference = (dataLog[i + 6] << 8) + dataLog[i + 7],
                        Temperature = (dataLog[i + 8] << 8) + dataLog[i + 9]
                    };
                    
                   result.Add(a);
                }
                return new KeyValuePair<DateTime, List<DataLog>>( DateTime.Now, result);
            }
            catch
            {
                return new KeyValuePair<DateTime, List<DataLog>>(new DateTime(), new List<DataLog>());
            }
        }

        /// <summary>
        /// 14-byte records: the DataLog fields plus a 4-byte Bandwidth in bytes 10 to 13, all
        /// unscaled.
        /// </summary>
        public KeyValuePair<DateTime, List<DataLogExtended>> GetDataLogExtended(string SensorID)
        {
            try
            {
                Sensor sensor = GetSensorByID(SensorID);
                List<DataLogExtended> result = new List<DataLogExtended>();
                byte[] dataLogExtended = sensor.ResetDataLogExtended();
                for (int i = 0; i < dataLogExtended.Length; i += 14)
                {
                    DataLogExtended a = new DataLogExtended
                    {
                        Frequency = (dataLogExtended[i] << 24) + (dataLogExtended[i + 1] << 16) + (dataLogExtended[i + 2] << 8) + dataLogExtended[i + 3],
                        Amplitude = (dataLogExtended[i + 4] << 8) + dataLogExtended[i + 5],
                        Reference = ((dataLogExtended[i + 6]) << 8) + dataLogExtended[i + 7],
                        Temperature = ((dataLogExtended[i + 8]) << 8) + dataLogExtended[i + 9],
                        Bandwidth = (dataLogExtended[i + 10] << 24) + (dataLogExtended[i + 11] << 16) + (dataLogExtended[i + 12] << 8) + dataLogExtended[i + 13]
                    };
                    result.Add(a);
                }
                return new KeyValuePair<DateTime, List<DataLogExtended>>(DateTime.Now, result);
            }
            catch
            {
                return new KeyValuePair<DateTime, List<DataLogExtended>>(new DateTime(), new List<DataLogExtended>());
            }
        }

        /// <summary>
        /// 20-byte records. Frequency, amplitude and reference are raw, while temperatures,
        /// bandwidth and the three unscaled values are 2-byte unsigned values in hundredths;
        /// Bandwidth here is 2 bytes and scaled, unlike the 4-byte raw value in GetDataLogExtended.
        /// </summary>
        public KeyValuePair<DateTime, List<DataLogDoubleExtended>> GetDataLogDoubleExtended(string SensorID)
        {
            try
            {
                Sensor sensor = GetSensorByID(SensorID);
                List<DataLogDoubleExtended> result = new List<DataLogDoubleExtended>();
                byte[] dataLogDoubleExtended = sensor.ResetDataLogDoubleExtended();
                for (int i = 0; i < dataLogDoubleExtended.Length; i += 20)
                {
                    DataLogDoubleExtended a = new DataLogDoubleExtended
                    {
                        Frequency = (dataLogDoubleExtended[i] << 24) + (dataLogDoubleExtended[i + 1] << 16) + (dataLogDoubleExtended[i + 2] << 8) + dataLogDoubleExtended[i + 3],
                        Amplitude = (dataLogDoubleExtended[i + 4] << 8) + dataLogDoubleExtended[i + 5],
                        Reference = ((dataLogDoubleExtended[i + 6]) << 8) + dataLogDoubleExtended[i + 7],
                        ElectronicsTemperature = Convert.ToDouble(((dataLogDoubleExtended[i + 8]) << 8) + dataLogDoubleExtended[i + 9])/100,
                        ResonatorTemperature = Convert.ToDouble(((dataLogDoubleExtended[i + 10]) << 8) + dataLogDoubleExtended[i + 11])/100,
                        Bandwidth = Convert.ToDouble(((dataLogDoubleExtended[i + 12]) << 8) + dataLogDoubleExtended[i + 13])/100,
                        RawUnscaled = Convert.ToDouble(((dataLogDoubleExtended[i + 14]) << 8) + dataLogDoubleExtended[i + 15])/100,
                        FilteredUnscaled = Convert.ToDouble(((dataLogDoubleExtended[i + 16]) << 8) + dataLogDoubleExtended[i + 17])/100,
                        AverageUnscaled = Convert.ToDouble(((dataLogDoubleExtended[i + 18]) << 8) + dataLogDoubleExtended[i + 19])/100
                    };
                    result.Add(a);
                }

                return new KeyValuePair<DateTime, List<DataLogDoubleExtended>>(DateTime.Now, result);
            }
            catch
            {
                return new KeyValuePair<DateTime, List<DataLogDoubleExtended>>(new DateTime(), new List<DataLogDoubleExtended>());
            }
        }
        /// <summary>
        /// Null on failure, distinct from any name the device returns.
        /// </summary>
        public string GetCalibrationName(string SensorID)
        {
            try
            {
                return GetSensorByID(SensorID).ReadConfigCalibrationName();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// True only for a NoError status.
        /// </summary>
        public bool SetCalibrationName(string SensorID, string CalibrationName)
        {
            try
            {
                return GetSensorByID(SensorID).WriteConfigCalibrationName(CalibrationName) == Sensor.HS_STATUS.NoError;
            }
            catch
            {
                return false;
            }
        }

        public Guid GetCurrentCalibrationInUseID(string SensorID)
        {
            try
            {
                return GetSensorByID(SensorID).ReadCurrentCalibrationInUse();
            }
            catch
            {
                return new Guid();
            }
        }

        /// <summary>
        /// True only when writing the calibration ID reports NoError.
        /// </summary>
        public bool SetCurrentCalibrationInUseID(string SensorID, Guid CalibrationID)
        {
            try
            {
                return GetSensorByID(SensorID).WriteCurrentCalibrationInUse(CalibrationID) == Sensor.HS_STATUS.NoError;
            }
            catch
            {
                return false;
            }
        }
        #region "Calibration"

        /// <summary>
        /// Reads the calibration coefficients and the unscaled type into a new Sensor and snapshots
        /// it; other fields keep the new Sensor's values.
        /// </summary>
        public SensorConfiguration GetCalibrationCoefficients(string SensorID)
        {
            try
            {
                Sensor sens = GetSensorByID(SensorID);
                sens.ReadCalibrationCoefficients();
                sens.ReadUnscaledType(); 
                return new SensorConfiguration( sens);
            }
            catch
            {
                return new SensorConfiguration();
            }
        }

        /// <summary>
        /// Reads the four Brix coefficients, the unscaled type and the input use; for M6, T6 and M2
        /// configurations it also reads the calibration type and rules before the snapshot.
        /// </summary>
        public SensorConfiguration GetCalibrationCoefficientsBrix(string SensorID)
        {
            try
            {
                Sensor sens = GetSensorByID(SensorID);
                sens.ReadBRIXCoefficientA();
                sens.ReadBRIXCoefficientB();
                sens.ReadBRIXCoefficientC();
                sens.ReadBRIXCoefficientD();
                sens.ReadUnscaledType();
                sens.ReadInputUse();
                if (sens.CustomConfigs == Sensor.SensorConfig.M6 || sens.CustomConfigs == Sensor.SensorConfig.T6 || sens.CustomConfigs == Sensor.SensorConfig.M2)
                {
                    sens.ReadConfigCalibrationType();
                    sens.ReadConfigCalibrationRules();
                }
                return new SensorConfiguration(sens);
            }
            catch
            {
                return new SensorConfiguration();
            }
        }

        /// <summary>
        /// Writes calibration coefficients according to the sensor kind. The SSD value is written
        /// first for every sensor, then the calibration type and rules for multi-mode and
        /// mode-restricted sensors, then the coefficients, then Brix coefficients for some
        /// configurations. Unlike the grouped setters, it ends without ActionCommitToFlash. The
        /// statuses of the writes are not examined, so true means only that no exception occurred.
        /// </summary>
        public bool SetCalibrationCoefficients(SensorConfiguration sensorConfigurationToSet, bool FileRestore)
        {
            try
            {
                Sensor sens = GetSensorByID(sensorConfigurationToSet.ID);
                sens.WriteCalibrationSSD(sensorConfigurationToSet.CalibrationSSD);
                if (sens.IsMultiMode || sens.IsModeRestricted)
                {
                    // Calibration type and rules are written before any coefficient.
                    sens.WriteConfigCalibrationType(0, sensorConfigurationToSet.ConfigCalibrationType);
                    sens.WriteConfigCalibrationRules(0, sensorConfigurationToSet.ConfigCalibrationRules);
                }
                // Multi-mode sensors get fifteen per-mode writes, A, B and C for each of the modes
                // F, A, V, E and I.
                if (sens.IsMultiMode)
                {
                    sens.WriteCalibrationCoefficientA(sensorConfigurationToSet.CalibrationCoefficientAModeF, 0, Sensor.Mode.F);
                    sens.WriteCalibrationCoefficientB(sensorConfigurationToSet.CalibrationCoefficientBModeF, 0, Sensor.Mode.F);
                    sens.WriteCalibrationCoefficientC(sensorConfigurationToSet.CalibrationCoefficientCModeF, 0, Sensor.Mode.F);
                    sens.WriteCalibrationCoefficientA(sensorConfigurationToSet.CalibrationCoefficientAModeA, 0, Sensor.Mode.A);
                    sens.WriteCalibrationCoefficientB(sensorConfigurationToSet.CalibrationCoefficientBModeA, 0, Sensor.Mode.A);
                    sens.WriteCalibrationCoefficientC(sensorConfigurationToSet.CalibrationCoefficientCModeA, 0, Sensor.Mode.A);
                    sens.WriteCalibrationCoefficientA(sensorConfigurationToSet.CalibrationCoefficientAModeV, 0, Sensor.Mode.V);
                    sens.WriteCalibrationCoefficientB(sensorConfigurationToSet.CalibrationCoefficientBModeV, 0, Sensor.Mode.V);
                    sens.WriteCalibrationCoefficientC(sensorConfigurationToSet.CalibrationCoefficientCModeV, 0, Sensor.Mode.V);
                    sens.WriteCalibrationCoefficientA(sensorConfigurationToSet.CalibrationCoefficientAModeE, 0, Sensor.Mode.E);
                    sens.WriteCalibrationCoefficientB(sensorConfigurationToSet.CalibrationCoefficientBModeE, 0, Sensor.Mode.E);
                    sens.WriteCalibrationCoefficientC(sensorConfigurationToSet.CalibrationCoefficientCModeE, 0, Sensor.Mode.E);
                    sens.WriteCalibrationCoefficientA(sensorConfigurationToSet.CalibrationCoefficientAModeI, 0, Sensor.Mode.I);
                    sens.WriteCalibrationCoefficientB(sensorConfigurationToSet.CalibrationCoefficientBModeI, 0, Sensor.Mode.I);
                    sens.WriteCalibrationCoefficientC(sensorConfigurationToSet.CalibrationCoefficientCModeI, 0, Sensor.Mode.I);

                    // The coefficients without a mode are written as zero unless FileRestore is
                    // set, in which case the configuration's values are written.
                    if (!FileRestore)
                    {

                        sens.WriteCalibrationCoefficientA(0);
                        sens.WriteCalibrationCoefficientB(0);
                        sens.WriteCalibrationCoefficientC(0);
                    }
                    else
                    {
                        sens.WriteCalibrationCoefficientA(sensorConfigurationToSet.CalibrationCoefficientA);
                        sens.WriteCalibrationCoefficientB(sensorConfigurationToSet.CalibrationCoefficientB);
                        sens.WriteCalibrationCoefficientC(sensorConfigurationToSet.CalibrationCoefficientC);
                    }
                }
                else if (sens.IsModeRestricted)
                {
                    // Mode-restricted sensors get per-mode coefficients for mode F only; the other
                    // modes' values in the configuration are not written.
                    sens.WriteCalibrationCoefficientA(sensorConfigurationToSet.CalibrationCoefficientAModeF, 0, Sensor.Mode.F);
                    sens.WriteCalibrationCoefficientB(sensorConfigurationToSet.CalibrationCoefficientBModeF, 0, Sensor.Mode.F);
                    sens.WriteCalibrationCoefficientC(sensorConfigurationToSet.CalibrationCoefficientCModeF, 0, Sensor.Mode.F);

                    if (!FileRestore)
                    {
                        sens.WriteCalibrationCoefficientA(0);
                        sens.WriteCalibrationCoefficientB(0);
                        sens.WriteCalibrationCoefficientC(0);
                    }
                    else
                    {
                        sens.WriteCalibrationCoefficientA(sensorConfigurationToSet.CalibrationCoefficientA);
                        sens.WriteCalibrationCoefficientB(sensorConfigurationToSet.CalibrationCoefficientB);
                        sens.WriteCalibrationCoefficientC(sensorConfigurationToSet.CalibrationCoefficientC);
                    }
                }
                else
                {
                    // Sensors that are neither multi-mode nor mode-restricted only have the
                    // coefficients without a mode.
                    sens.WriteCalibrationCoefficientA(sensorConfigurationToSet.CalibrationCoefficientA);
                    sens.WriteCalibrationCoefficientB(sensorConfigurationToSet.CalibrationCoefficientB);
                    sens.WriteCalibrationCoefficientC(sensorConfigurationToSet.CalibrationCoefficientC);
                }
                if (sens.CustomConfigs == Sensor.SensorConfig.M7 || sens.CustomConfigs == Sensor.SensorConfig.T7 ||
                     sens.CustomConfigs == Sensor.SensorConfig.M6 || sens.CustomConfigs == Sensor.SensorConfig.T9 ||
                     sens.CustomConfigs == Sensor.SensorConfig.T6 || sens.CustomConfigs == Sensor.SensorConfig.M2)
                {
                    // If all four Brix values are zero the writes are skipped and the device keeps
                    // its current Brix coefficients; if any one is nonzero, all four are written,
                    // zeros included.
                    if ((sensorConfigurationToSet.BrixCoeffA != 0) || (sensorConfigurationToSet.BrixCoeffB != 0) ||
                         (sensorConfigurationToSet.BrixCoeffC != 0) || (sensorConfigurationToSet.BrixCoeffD != 0))
                    {
                        sens.WriteBRIXCoefficientA(sensorConfigurationToSet.BrixCoeffA);
                        sens.WriteBRIXCoefficientB(sensorConfigurationToSet.BrixCoeffB);
                        sens.WriteBRIXCoefficientC(sensorConfigurationToSet.BrixCoeffC);
                        sens.WriteBRIXCoefficientD(sensorConfigurationToSet.BrixCoeffD);
                    }
                }
                // The value from ReadInputUse is discarded here.
                sens.ReadInputUse();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads one calibration point for multi-mode or mode-restricted sensors; any other sensor
        /// gets an empty record. The record text is split on whitespace into five mode values,
        /// moisture, sample time, an include flag and a note, with numbers parsed using the
        /// invariant culture. A record with fewer than nine tokens, or any bad number, gives an
        /// empty record through the catch.
        /// </summary>
        public CalibrationRecord GetCalibrationPoint(string SensorID, int CalibrationPointNumber, int TableNumber = 0)
        {
            try {
                Sensor sens = GetSensorByID(SensorID);
                if (sens.IsMultiMode || sens.IsModeRestricted)
                {
                    // TrimStart keeps leading whitespace from producing an empty first token that
                    // would shift every field by one.
                    string[] calibrationRecord = Regex.Split(sens.ReadCalibrationRecord(TableNumber, CalibrationPointNumber).TrimStart(), @"\s+");
                    // Tokens after index 8 are joined back into the note with single spaces, so a
                    // note may contain words. Example: "1.00 2.00 3.00 4.00 5.00 12.50 30 1 wet
                    // sand" gives Note "wet sand", SampleTime 30 and Include true.
                    if (calibrationRecord.Length > 9)
                    {
                        for (int i = 9; i < calibrationRecord.Length; i++)
                        {
                            calibrationRecord[8] += " " + calibrationRecord[i];
                        }
                    }
                    return new CalibrationRecord
                    {
                        ModeF = Convert.ToDouble(calibrationRecord[0], CultureInfo.InvariantCulture),
                        ModeA = Convert.ToDouble(calibrationRecord[1], CultureInfo.InvariantCulture),
                        ModeV = Convert.ToDouble(calibrationRecord[2], CultureInfo.InvariantCulture),
                        ModeE = Convert.ToDouble(calibrationRecord[3], CultureInfo.InvariantCulture),
                        ModeI = Convert.ToDouble(calibrationRecord[4], CultureInfo.InvariantCulture),
                        Moisture = Convert.ToDouble(calibrationRecord[5], CultureInfo.InvariantCulture),
                        SampleTime = Convert.ToInt32(calibrationRecord[6]),
                        Include = Convert.ToBoolean(Convert.ToInt32(calibrationRecord[7])),
                        Note = calibrationRecord[8]
                    };
                }
                return new CalibrationRecord();
            }
            catch
            {
                return new CalibrationRecord();
            }
        }

        /// <summary>
        /// Returns 20 records for multi-mode or mode-restricted sensors and an empty list
        /// otherwise. Each point resolves the sensor again, and a point that fails comes back as an
        /// empty record, so the count stays 20.
        /// </summary>
        public List<CalibrationRecord> GetAllCalibrationPoints(string SensorID, int TableNumber = 0)
        {
            try
            {
                List<CalibrationRecord> records = new List<CalibrationRecord>();

                Sensor sens = GetSensorByID(SensorID);
                if (sens.IsModeRestricted || sens.IsMultiMode)
                {
                    for (int i = 0; i < 20; i++)
                    {
                        records.Add(GetCalibrationPoint(SensorID, i, TableNumber));
                    }
                }
                return records;
            }
            catch
            {
                return new List<CalibrationRecord>();
            }
        }

        /// <summary>
        /// Builds the record text in the layout GetCalibrationPoint reads back: five mode values
        /// and moisture with two decimals, then the sample time and include flag as integers, then
        /// the note. Example: ModeF 12.5 becomes "12.50" and Include true becomes "1". True only
        /// when the device reports NoError.
        /// </summary>
        public bool SetCalibrationPoint(string SensorID, int RecordNumber, CalibrationRecord RecordToWrite, int TableNumber = 0)
        {
            try
            {
                Sensor sens = GetSensorByID(SensorID);
                // An empty note becomes a single space, so the written text always has a character
                // after its last separator.
                if (RecordToWrite.Note == string.Empty)
                {
                    RecordToWrite.Note = " ";
                }
                string dat = RecordToWrite.ModeF.ToString("F2") + " " +
                    RecordToWrite.ModeA.ToString("F2") + " " +
                    RecordToWrite.ModeV.ToString("F2") + " " +
                    RecordToWrite.ModeE.ToString("F2") + " " +
                    RecordToWrite.ModeI.ToString("F2") + " " +
                    RecordToWrite.Moisture.ToString("F2") + " " +
                    Convert.ToInt32(RecordToWrite.SampleTime).ToString() + " " +
                    Convert.ToInt32(RecordToWrite.Include).ToString() + " " +
                    RecordToWrite.Note;

                return sens.WriteCalibrationRecord(TableNumber, RecordNumber, dat) == Sensor.HS_STATUS.NoError;
            }
            catch
            {
                return false;
            }
        }
        #endregion
        #region "Averaging"
        /// <summary>
        /// -1 on failure; otherwise the device's input configuration value.
        /// </summary>
        public int GetDigitalInputConfiguration(string SensorID)
        {
            try
            {
                return GetSensorByID(SensorID).ReadInputUse();
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Errors are swallowed; StopAveraging below behaves the same way.
        /// </summary>
        public void StartAveraging(string SensorID)
        {
            try
            {
                GetSensorByID(SensorID).ActionAverageON();
            }
            catch
            {
            }
        }

        public void StopAveraging(string SensorID)
        {

            try
            {
                GetSensorByID(SensorID).ActionAverageOFF();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Multi-mode sensors report averages for all five modes. Mode-restricted sensors fill only
        /// ModeF from a mode-F read, and plain sensors fill only ModeF from the read without a
        /// mode. On those last two paths the other modes keep their defaults, while a failure sets
        /// all five to -99.
        /// </summary>
        public FullMeasurement GetAverageUnscaledValues(string SensorID)
        {
            try
            {
                Sensor sens = GetSensorByID(SensorID);
                if (sens.IsMultiMode)
                {
                    return new FullMeasurement
                    {
                        ModeF = sens.ReadAverageUnscaled(Sensor.Mode.F),
                        ModeA = sens.ReadAverageUnscaled(Sensor.Mode.A),
                        ModeV = sens.ReadAverageUnscaled(Sensor.Mode.V),
                        ModeE = sens.ReadAverageUnscaled(Sensor.Mode.E),
                        ModeI = sens.ReadAverageUnscaled(Sensor.Mode.I)
                    };
                }
                else
                {
                    // IsMultiMode is already false here, so this condition holds only for
                    // mode-restricted sensors.
                    if (sens.IsMultiMode || sens.IsModeRestricted)
                    {
                        return new FullMeasurement { ModeF = sens.ReadAverageUnscaled(Sensor.Mode.F) };
                    }
                    else
                    {
                        return new FullMeasurement { ModeF = sens.ReadAverageUnscaled() };
                    }
                }
            }
            catch
            {
                return new FullMeasurement { ModeF = -99, ModeV = -99, ModeE = -99, ModeI = -99, ModeA = -99 };
            }
        }

        /// <summary>
        /// Same branching and -99 fallback as GetAverageUnscaledValues, for filtered rather than
        /// average unscaled values.
        /// </summary>
        public FullMeasurement GetFilteredUnscaledValues(string SensorID)
        {
            try
            {
                Sensor sens = GetSensorByID(SensorID);
                if (sens.IsMultiMode)
                {
                    return new FullMeasurement
                    {
                        ModeF = sens.ReadFilteredUnscaled(Sensor.Mode.F),
                        ModeA = sens.ReadFilteredUnscaled(Sensor.Mode.A),
                        ModeV = sens.ReadFilteredUnscaled(Sensor.Mode.V),
                        ModeE = sens.ReadFilteredUnscaled(Sensor.Mode.E),
                        ModeI = sens.ReadFilteredUnscaled(Sensor.Mode.I)
                    };
                }
                else
                {
                    if (sens.IsMultiMode || sens.IsModeRestricted)
                    {
                        return new FullMeasurement { ModeF = sens.ReadFilteredUnscaled(Sensor.Mode.F) };
                    }
                    else
                    {
                        return new FullMeasurement { ModeF = sens.ReadFilteredUnscaled() };
                    }
                }
            }
            catch
            {
                return new FullMeasurement { ModeF = -99, ModeV = -99, ModeE = -99, ModeI = -99, ModeA = -99 };
            }
        }

        public AllUnscaledData GetAllUnscaledData(string SensorID)
        {
            
            try
            {
                Sensor sens = GetSensorByID(SensorID);
                if (sens.IsMultiMode || sens.IsModeRestricted)
                {
                    string[] allUnscaledTokens = Regex.Split(sens.ReadAllUnscaledDataString(), @"\s+");
                    // Fewer than 19 tokens give the all -99 result below; tokens after the
                    // nineteenth are ignored.
                    if (allUnscaledTokens.Count() >= 19)
                    {
                        return new AllUnscaledData
                        {
                            RawUnscaledModeF = Convert.ToDouble(allUnscaledTokens[0], CultureInfo.InvariantCulture),
                            FilteredUnscaledModeF = Convert.ToDouble(allUnscaledTokens[1], CultureInfo.InvariantCulture),
                            AverageUnscaledModeF = Convert.ToDouble(allUnscaledTokens[2], CultureInfo.InvariantCulture),
                            RawUnscaledModeA = Convert.ToDouble(allUnscaledTokens[3], CultureInfo.InvariantCulture),
                            FilteredUnscaledModeA = Convert.ToDouble(allUnscaledTokens[4], CultureInfo.InvariantCulture),
                            AverageUnscaledModeA = Convert.ToDouble(allUnscaledTokens[5], CultureInfo.InvariantCulture),
                            RawUnscaledModeV = Convert.ToDouble(allUnscaledTokens[6], CultureInfo.InvariantCulture),
                            FilteredUnscaledModeV = Convert.ToDouble(allUnscaledTokens[7], CultureInfo.InvariantCulture),
                            AverageUnscaledModeV = Convert.ToDouble(allUnscaledTokens[8], CultureInfo.InvariantCulture),
                            RawUnscaledModeE = Convert.ToDouble(allUnscaledTokens[9], CultureInfo.InvariantCulture),
                            FilteredUnscaledModeE = Convert.ToDouble(allUnscaledTokens[10], CultureInfo.InvariantCulture),
                            AverageUnscaledModeE = Convert.ToDouble(allUnscaledTokens[11], CultureInfo.InvariantCulture),
                            RawUnscaledModeI = Convert.ToDouble(allUnscaledTokens[12], CultureInfo.InvariantCulture),
                            FilteredUnscaledModeI = Convert.ToDouble(allUnscaledTokens[13], CultureInfo.InvariantCulture),
                            AverageUnscaledModeI = Convert.ToDouble(allUnscaledTokens[14], CultureInfo.InvariantCulture),
                            ElectronicsTemperature = Convert.ToDouble(allUnscaledTokens[15], CultureInfo.InvariantCulture),
                            ResonatorTemperature = Convert.ToDouble(allUnscaledTokens[16], CultureInfo.InvariantCulture),
                            MaterialTemperature = Convert.ToDouble(allUnscaledTokens[17], CultureInfo.InvariantCulture),
                            AveragingStatus = Convert.ToBoolean(Convert.ToInt32(allUnscaledTokens[18]))
                        };
                    }
                    return new AllUnscaledData
                    {
                        RawUnscaledModeF = -99,
                        FilteredUnscaledModeF = -99,
                        AverageUnscaledModeF = -99,
                        RawUnscaledModeA = -99,
                        FilteredUnscaledModeA = -99,
                        AverageUnscaledModeA = -99,
                        RawUnscaledModeV = -99,
                        FilteredUnscaledModeV = -99,
                        AverageUnscaledModeV = -99,
                        RawUnscaledModeE = -99,
                        FilteredUnscaledModeE = -99,
                        AverageUnscaledModeE = -99,
                        RawUnscaledModeI = -99,
                        FilteredUnscaledModeI = -99,
                        AverageUnscaledModeI = -99,
                        ElectronicsTemperature = -99,
                        ResonatorTemperature = -99,
                        MaterialTemperature = -99,
                        AveragingStatus = false
                    };
                }
                else
                {
                    AllUnscaledData liveData = new AllUnscaledData();
                    List<double> CommonLiveData = StringToDoubleList(sens.PrivateSignalParameters());
                    // This list does not include T9, so T9 sensors take the mode-F branch here,
                    // although GetCommonLiveParameters treats them as typed.
                    if (sens.CustomConfigs == Sensor.SensorConfig.M9 || sens.CustomConfigs == Sensor.SensorConfig.M7 ||
                        sens.CustomConfigs == Sensor.SensorConfig.K9 || sens.CustomConfigs == Sensor.SensorConfig.C9)
                    {
                        sens.ReadUnscaledType();
                        sens.ReadUnscaledType2();
                        liveData.GetType().GetProperty("RawUnscaledMode" + ((Sensor.Mode)sens.UnscaledType).ToString()).SetValue(liveData, CommonLiveData[3], null);
                        liveData.GetType().GetProperty("FilteredUnscaledMode" + ((Sensor.Mode)sens.UnscaledType).ToString()).SetValue(liveData, CommonLiveData[4], null);
                        liveData.GetType().GetProperty("AverageUnscaledMode" + ((Sensor.Mode)sens.UnscaledType).ToString()).SetValue(liveData, CommonLiveData[5], null);
                    
                        // If UnscaledType2 names the same mode as UnscaledType, these two writes
                        // overwrite the filtered and raw values set just above.
                        liveData.GetType().GetProperty("FilteredUnscaledMode" + ((Sensor.Mode)sens.UnscaledType2).ToString()).SetValue(liveData, sens.ReadFilteredUnscaled2(), null);
                        liveData.GetType().GetProperty("RawUnscaledMode" + ((Sensor.Mode)sens.UnscaledType2).ToString()).SetValue(liveData, sens.ReadRawUnscaled2(), null);
                        return liveData;
                    }
                    else
                    {
                        // Only the mode-F fields are set; all other fields keep their defaults
                        // rather than -99.
                        liveData.RawUnscaledModeF = CommonLiveData[3];
                        liveData.FilteredUnscaledModeF = CommonLiveData[4];
                        liveData.AverageUnscaledModeF = CommonLiveData[5];
                        return liveData;
                    }
                 }
            }
            catch
            {
                return new AllUnscaledData(){
                    RawUnscaledModeF = -99,
                    FilteredUnscaledModeF = -99,
                    AverageUnscaledModeF = -99,
                    RawUnscaledModeA = -99,
                    FilteredUnscaledModeA = -99,
                    AverageUnscaledModeA = -99,
                    RawUnscaledModeV = -99,
                    FilteredUnscaledModeV = -99,
                    AverageUnscaledModeV = -99,
                    RawUnscaledModeE = -99,
                    FilteredUnscaledModeE = -99,
                    AverageUnscaledModeE = -99,
                    RawUnscaledModeI = -99,
                    FilteredUnscaledModeI = -99,
                    AverageUnscaledModeI = -99,
                    ElectronicsTemperature = -99,
                    ResonatorTemperature = -99,
                    MaterialTemperature = -99,
                    AveragingStatus = false
                };
            }
        }

        /// <summary>
        /// Same nineteen-token layout and -99 fallback as GetAllUnscaledData, with moisture instead
        /// of unscaled values.
        /// </summary>
        public AllMoistureData GetAllMoistureData(string SensorID)
        {
            try
            {
                Sensor sens = GetSensorByID(SensorID);
                if (sens.IsMultiMode || sens.IsModeRestricted)
                {
                    string[] allMoistureTokens = Regex.Split(sens.ReadAllMoistureDataString(), @"\s+");
                    if (allMoistureTokens.Count() >= 19)
                    {
                        return new AllMoistureData
                        {
                            RawMoistureModeF = Convert.ToDouble(allMoistureTokens[0], CultureInfo.InvariantCulture),
                            FilteredMoistureModeF = Convert.ToDouble(allMoistureTokens[1], CultureInfo.InvariantCulture),
                            AverageMoistureModeF = Convert.ToDouble(allMoistureTokens[2], CultureInfo.InvariantCulture),
                            RawMoistureModeA = Convert.ToDouble(allMoistureTokens[3], CultureInfo.InvariantCulture),
                            FilteredMoistureModeA = Convert.ToDouble(allMoistureTokens[4], CultureInfo.InvariantCulture),
                            AverageMoistureModeA = Convert.ToDouble(allMoistureTokens[5], CultureInfo.InvariantCulture),
                            RawMoistureModeV = Convert.ToDouble(allMoistureTokens[6], CultureInfo.InvariantCulture),
                            FilteredMoistureModeV = Convert.ToDouble(allMoistureTokens[7], CultureInfo.InvariantCulture),
                            AverageMoistureModeV = Convert.ToDouble(allMoistureTokens[8], CultureInfo.InvariantCulture),
                            RawMoistureModeE = Convert.ToDouble(allMoistureTokens[9], CultureInfo.InvariantCulture),
                            FilteredMoistureModeE = Convert.ToDouble(allMoistureTokens[10], CultureInfo.InvariantCulture),
                            AverageMoistureModeE = Convert.ToDouble(allMoistureTokens[11], CultureInfo.InvariantCulture),
                            RawMoistureModeI = Convert.ToDouble(allMoistureTokens[12], CultureInfo.InvariantCulture),
                            FilteredMoistureModeI = Convert.ToDouble(allMoistureTokens[13], CultureInfo.InvariantCulture),
                            AverageMoistureModeI = Convert.ToDouble(allMoistureTokens[14], CultureInfo.InvariantCulture),
                            ElectronicsTemperature = Convert.ToDouble(allMoistureTokens[15], CultureInfo.InvariantCulture),
                            ResonatorTemperature = Convert.ToDouble(allMoistureTokens[16], CultureInfo.InvariantCulture),
                            MaterialTemperature = Convert.ToDouble(allMoistureTokens[17], CultureInfo.InvariantCulture),
                            AveragingStatus = Convert.ToBoolean(Convert.ToInt32(allMoistureTokens[18]))
                        };
                    }
                    else
                    {
                        return new AllMoistureData
                        {
                            RawMoistureModeF = -99,
                            FilteredMoistureModeF = -99,
                            AverageMoistureModeF = -99,
                            RawMoistureModeA = -99,
                            FilteredMoistureModeA = -99,
                            AverageMoistureModeA = -99,
                            RawMoistureModeV = -99,
                            FilteredMoistureModeV = -99,
                            AverageMoistureModeV = -99,
                            RawMoistureModeE = -99,
                            FilteredMoistureModeE = -99,
                            AverageMoistureModeE = -99,
                            RawMoistureModeI = -99,
                            FilteredMoistureModeI = -99,
                            AverageMoistureModeI = -99,
                            ElectronicsTemperature = -99,
                            ResonatorTemperature = -99,
                            MaterialTemperature = -99,
                            AveragingStatus = false
                        };
                    }
                }
                else
                {
                    // Only UnscaledType is read, and moisture is placed under that mode alone; the
                    // second type plays no part here.
                    if (sens.CustomConfigs == Sensor.SensorConfig.M9 
                        || sens.CustomConfigs == Sensor.SensorConfig.M7
                        || sens.CustomConfigs == Sensor.SensorConfig.K9
                        || sens.CustomConfigs == Sensor.SensorConfig.C9)
                    {
                        AllMoistureData liveData = new AllMoistureData();
                        sens.ReadUnscaledType();
                        List<double> CommonLiveData = StringToDoubleList( sens.PrivateSignalParameters());
                        liveData.GetType().GetProperty("RawMoistureMode" + ((Sensor.Mode)sens.UnscaledType).ToString()).SetValue(liveData, CommonLiveData[0], null);
                        liveData.GetType().GetProperty("FilteredMoistureMode" + ((Sensor.Mode)sens.UnscaledType).ToString()).SetValue(liveData, CommonLiveData[1], null);
                        liveData.GetType().GetProperty("AverageMoistureMode" + ((Sensor.Mode)sens.UnscaledType).ToString()).SetValue(liveData, CommonLiveData[2], null);                    
                        return liveData;
                    }
                    else
                    {
                        // Other configurations fill the three mode-F moisture fields from tokens 0
                        // to 2 and leave the rest at their defaults.
                        List<double> CommonLiveData = StringToDoubleList(sens.PrivateSignalParameters());
                        return new AllMoistureData()
                        {
                            RawMoistureModeF = CommonLiveData[0],
                            FilteredMoistureModeF = CommonLiveData[1],
                            AverageMoistureModeF = CommonLiveData[2],

                        };

                    }

                }
            }
            catch
            {
                return new AllMoistureData()
                {
                    RawMoistureModeF = -99,
                    FilteredMoistureModeF = -99,
                    AverageMoistureModeF = -99,
                    RawMoistureModeA = -99,
                    FilteredMoistureModeA = -99,
                    AverageMoistureModeA = -99,
                    RawMoistureModeV = -99,
                    FilteredMoistureModeV = -99,
                    AverageMoistureModeV = -99,
                    RawMoistureModeE = -99,
                    FilteredMoistureModeE = -99,
                    AverageMoistureModeE = -99,
                    RawMoistureModeI = -99,
                    FilteredMoistureModeI = -99,
                    AverageMoistureModeI = -99,
                    ElectronicsTemperature = -99,
                    ResonatorTemperature = -99,
                    MaterialTemperature = -99,
                    AveragingStatus = false
                };
            }
        }

        /// <summary>
        /// Multi-mode and mode-restricted sensors send fourteen tokens: value and deviation pairs
        /// for F, A, V, E and I, three temperatures and a status flag. Other sensors get a
        /// default-constructed object, not the -99 fallback.
        /// </summary>
        public AllAutoTrackData GetAllAutoTrackData(string SensorID)
        {
            // GetSensorByID catches its own exceptions, so this lookup outside the try does not
            // throw; a null result fails at IsMultiMode inside the try and yields the -99 values.
            Sensor sens = GetSensorByID(SensorID);
            try
            {
                if (sens.IsMultiMode || sens.IsModeRestricted)
                {
                    // The token count is not checked; fewer than fourteen tokens throw, and the
                    // -99 result is returned.
                    string[] allAutoTrackTokens = Regex.Split(sens.ReadAllAutoTrackDataString(), @"\s+");
                    return new AllAutoTrackData
                    {
                        AutoTrackValueModeF = Convert.ToDouble(allAutoTrackTokens[0], CultureInfo.InvariantCulture),
                        AutoTrackDeviationModeF = Convert.ToDouble(allAutoTrackTokens[1], CultureInfo.InvariantCulture),
                        AutoTrackValueModeA = Convert.ToDouble(allAutoTrackTokens[2], CultureInfo.InvariantCulture),
                        AutoTrackDeviationModeA = Convert.ToDouble(allAutoTrackTokens[3], CultureInfo.InvariantCulture),
                        AutoTrackValueModeV = Convert.ToDouble(allAutoTrackTokens[4], CultureInfo.InvariantCulture),
                        AutoTrackDeviationModeV = Convert.ToDouble(allAutoTrackTokens[5], CultureInfo.InvariantCulture),
                        AutoTrackValueModeE = Convert.ToDouble(allAutoTrackTokens[6], CultureInfo.InvariantCulture),
                        AutoTrackDeviationModeE = Convert.ToDouble(allAutoTrackTokens[7], CultureInfo.InvariantCulture),
                        AutoTrackValueModeI = Convert.ToDouble(allAutoTrackTokens[8], CultureInfo.InvariantCulture),
                        AutoTrackDeviationModeI = Convert.ToDouble(allAutoTrackTokens[9], CultureInfo.InvariantCulture),
                        ElectronicsTemperature = Convert.ToDouble(allAutoTrackTokens[10], CultureInfo.InvariantCulture),
                        ResonatorTemperature = Convert.ToDouble(allAutoTrackTokens[11], CultureInfo.InvariantCulture),
                        MaterialTemperature = Convert.ToDouble(allAutoTrackTokens[12], CultureInfo.InvariantCulture),
                        AutoTrackStatus = Convert.ToBoolean(Convert.ToInt32(allAutoTrackTokens[13]))
                    };
                }
            }
            catch
            {
                return new AllAutoTrackData()
                {
                    AutoTrackValueModeF = -99,
                    AutoTrackDeviationModeF = -99,
                    AutoTrackValueModeA = -99,
                    AutoTrackDeviationModeA = -99,
                    AutoTrackValueModeV = -99,
                    AutoTrackDeviationModeV = -99,
                    AutoTrackValueModeE = -99,
                    AutoTrackDeviationModeE = -99,
                    AutoTrackValueModeI = -99,
                    AutoTrackDeviationModeI = -99,
                    ElectronicsTemperature = -99,
                    ResonatorTemperature = -99,
                    MaterialTemperature = -99,
                    AutoTrackStatus = false
                };
            }
            return new AllAutoTrackData();
        }
        #endregion
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Sends raw bytes on an open network and returns the reply. There is no try block, so an
        /// unknown or closed network name throws to the caller; the status returned by SendMessage
        /// is not examined.
        /// </summary>
        public byte[] SendRawMessage(string networkName, byte[] message, int timeout)
        {
           HydroLink link = networks.FirstOrDefault(x => x.Key.ChannelAddress == networkName).Key;
           byte[] reply = new byte[1];
           // The cast to uint wraps negative timeouts, so -1 becomes 4294967295.
           link.SendMessage(message, out reply, (uint)timeout);
           return reply;

        }
    }
}
