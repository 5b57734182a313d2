using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using HydroLinkProtocol;
using MVVMFramework;
using System.Resources;
using System.Reflection;
using FenveRia.Contracts;
using FenveRia.ViewModels.SensorSetup;
using FenveRia.ViewModels.NavigationTreeView;
using SensorCommunication.Contracts;
using FenveRia.ViewModels.SensorManagementDisplay;
using FenveRia.ViewModels.Helpers;

namespace FenveRia.ViewModels.XML
{

    /// <summary>
    /// Every public method loads the file fresh from disk and, when it changes anything, saves the
    /// whole document back. No state is cached between calls, so two calls that overlap can each
    /// save and the later save wins.
    /// </summary>
    public static class FenveRiaResourcesXML
    {
        static ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        /// <summary>
        /// The folder sits under the all-users application data folder, so every Windows account on
        /// the machine shares one resources file.
        /// </summary>
        static string datapath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\Dalvevio\FenveRia_NET";
        /// <summary>
        /// All methods below read and write this one path. The root element is always expected to
        /// be FenveRiaResources.
        /// </summary>
        static string fenveRiaResources = datapath + @"\FenveRiaResources.xml";

        /// <summary>
        /// Returns the text as an XPath string literal that matches it exactly.
        /// </summary>
        private static string XPathLiteral(string value)
        {
            if (value == null) value = string.Empty;
            if (!value.Contains('\''))
                return "'" + value + "'";
            if (!value.Contains('"'))
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        #region Resources

        /// <summary>
        /// This method will create the main FenveRiaResources.xml file containing all the Adapter information and Bookmarks
        /// </summary>
        public static void CreateResourcesFile()
        {
            if (!Directory.Exists(datapath))
            {
                Directory.CreateDirectory(datapath);
            }

            // File.Create truncates an existing file. Calling this on a populated file discards
            // all adapters, bookmarks and displays and leaves only the three empty adapter
            // containers.
            using (FileStream fs = File.Create(fenveRiaResources))
            {
                // UTF-8 with indentation. The same settings are used wherever this class writes
                // through an XmlWriter.
                XmlWriterSettings settings = new XmlWriterSettings() { Indent = true, Encoding = Encoding.UTF8 };

                using (XmlWriter writer = XmlWriter.Create(fs, settings))
                {
                    // WriteStartDocument(true) writes standalone="yes" into the XML declaration.
                    writer.WriteStartDocument(true);
                    writer.WriteStartElement("FenveRiaResources");
                    writer.WriteStartElement("SerialAdapters");
                    // WriteFullEndElement writes an explicit closing tag, so the container appears
                    // as an open and close pair rather than a self-closing tag.
                    writer.WriteFullEndElement();
                    writer.WriteStartElement("EthernetAdapters");
                    writer.WriteFullEndElement();
                    writer.WriteStartElement("USBAdapters");
                    writer.WriteFullEndElement();
                    // This closes the FenveRiaResources root. The adapter containers are created
                    // here, while AppSettings, Bookmarks, SensorManagementDisplays and
                    // LiveDisplays are only added later by the methods that need them.
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
        }

        /// <summary>
        /// Gets if the Resources xml file exists
        /// </summary>
        public static bool ResourceFileExists()
        {
            return File.Exists(fenveRiaResources);
        }

        /// <summary>
        /// Programatically writes a new child element given the parent node, child element name and value. Has the option to
        /// overwrite if specified.
        /// </summary>
        /// <param name="key">The xml element node name.</param>
        /// <param name="val">The xml node element value</param>
        /// <param name="overwrite">If the element value should be updated if it currently exists.</param>
        public static void WriteElementString(string key, string val, bool overwrite = false)
        {
            // With XmlResolver set to null, the parser resolves no external DTDs or entities while
            // loading. Every load in this class uses the same setting.
            XmlDocument Resources = new XmlDocument() { XmlResolver = null };
            Resources.Load(fenveRiaResources);

            // The element below is only added when no node matches the key as an XPath against
            // the loaded document.
            if (Resources.SelectSingleNode(key) == null)
            {
                XmlElement element = Resources.CreateElement(key);
                element.InnerText = val;
                Resources.DocumentElement.AppendChild(element);
                Resources.Save(fenveRiaResources);
            }
            // The overwrite acts on the document loaded at the start of this call and saves it
            // with XmlDocument.Save.
            else if (overwrite)
            {
                Resources.SelectSingleNode(key).InnerText = val;
                Resources.Save(fenveRiaResources);
            }
        }

        /// <summary>
        /// Writes an empty XML element to the Resource xml file
        /// </summary>
        /// <param name="ElementName">XML tag name</param>
        public static void WriteFullElement(string ElementName)
        {
            XmlDocument Resources = new XmlDocument() { XmlResolver = null };
            Resources.Load(fenveRiaResources);
            // The element is written only when no node matches the name as an XPath. An element
            // that already exists is left alone.
            if (Resources.SelectSingleNode(ElementName) == null)
            {
                Resources.DocumentElement.AppendChild(Resources.CreateElement(ElementName));
                Resources.Save(fenveRiaResources);
            }
        }

        /// <summary>
        /// Recursively remove all child nodes belonging to the parent node provided the node exists.
        /// </summary>
        /// <param name="nodeAddress"></param>
        public static bool RemoveElement(string nodeAddress)
        {
            XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
            resourceXml.Load(fenveRiaResources);
            // Only the first match is touched. When the expression matches several nodes, the
            // others stay in the file.
            XmlNode node = resourceXml.SelectSingleNode(nodeAddress);
            if (node != null)
            {
                // RemoveAll strips the children and attributes before the node is detached. Only
                // the detach has an effect on what gets saved.
                node.RemoveAll();
                node.ParentNode.RemoveChild(node);
                resourceXml.Save(fenveRiaResources);
                // Returns true only when a node was found and the file was saved. A missing node
                // leaves the file unwritten and returns false.
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region Product ID

        /// <summary>
        /// Checks to see that a ProductID has been allocated. If not one will be allocated and ran. 
        /// </summary>
        public static Guid CheckProductID()
        {
            // Placeholder only. Every path below assigns either the stored value or a newly
            // generated one before returning.
            Guid guid = new Guid();
            XmlDocument ResourceXml = new XmlDocument() { XmlResolver = null };
            ResourceXml.Load(fenveRiaResources);
            XmlElement root = ResourceXml.DocumentElement;

            //create appsettings node if not existant
            XmlNode appSettings = ResourceXml.SelectSingleNode("/FenveRiaResources/AppSettings");
            if (appSettings == null)
            {
                appSettings = ResourceXml.CreateElement("AppSettings");
                root.AppendChild(appSettings);
                // This saves the new AppSettings element on its own. If ProductID is also missing,
                // the file is saved a second time below.
                ResourceXml.Save(fenveRiaResources);
            }

            //find productID and create if not found
            XmlNode productIDNode = ResourceXml.SelectSingleNode("/FenveRiaResources/AppSettings/ProductID");
            if (productIDNode != null)
            {
                // The Guid constructor throws FormatException on text that is not a GUID. Nothing
                // here catches it, so a corrupted ProductID reaches the caller.
                guid = new Guid(productIDNode.InnerText);
            }
            else
            {
                productIDNode = ResourceXml.CreateElement("ProductID");
                // The identifier is generated only when none is stored and is persisted at once.
                // Later calls return the same value for as long as the file exists.
                guid = Guid.NewGuid();
                productIDNode.InnerText = guid.ToString();
                appSettings.AppendChild(productIDNode);
                ResourceXml.Save(fenveRiaResources);
            }
            return guid;
        }

        #endregion

        #region Adapter

        /// <summary>
        /// Accepts a new adapter and persists it to the Resources xml file
        /// </summary>
        public static bool AddAdapter(Guid SiteID, string Address, HydroLink.IfaceType _AdapterType, 
            bool IsExternalAdapter, BaudRate baudRate = BaudRate.Baud9600, bool IsDHCP = false, string Gateway = "0.0.0.0")
        {
            try
            {
                XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
                resourceXml.Load(fenveRiaResources);
                XmlElement xmlSiteID = resourceXml.CreateElement("SiteID");
                XmlElement xmlIsExternalAdapter = resourceXml.CreateElement("ExternalAdapter");
                XmlElement xmlAddress = resourceXml.CreateElement("Address");
                XmlElement xmlBaudRate = resourceXml.CreateElement("BaudRate");
                XmlElement xmlDHCP = resourceXml.CreateElement("DHCP");
                XmlElement xmlGateway = resourceXml.CreateElement("Gateway");
                xmlSiteID.InnerText = SiteID.ToString();
                xmlIsExternalAdapter.InnerText = IsExternalAdapter.ToString();
                xmlAddress.InnerText = Address;
                // The baud rate is stored as the enum's integer value, for example 9600, not as
                // its name. GetAdapter reads it back with Convert.ToInt32.
                xmlBaudRate.InnerText = ((int)baudRate).ToString();
                xmlDHCP.InnerText = IsDHCP.ToString();
                xmlGateway.InnerText = Gateway;

                XmlElement AdapterElement;
                XmlNode locationNode;

                // Interface types other than Serial, Ethernet and Usb fall back to the serial
                // container. RemoveAdapter, GetAdapters and GetAdapterNode use the same fallback,
                // so such adapters can still be found and removed.
                switch (_AdapterType)
                {
                    case HydroLink.IfaceType.Serial:
                        AdapterElement = resourceXml.CreateElement("SerialAdapter");         //get the serial adapter element
                        locationNode = resourceXml.SelectSingleNode("/FenveRiaResources/SerialAdapters");    //find the adapters root xml node
                        break;
                    case HydroLink.IfaceType.Ethernet:
                        AdapterElement = resourceXml.CreateElement("EthernetAdapter");       //get the Ethernet adapter element
                        locationNode = resourceXml.SelectSingleNode("/FenveRiaResources/EthernetAdapters");
                        break;
                    case HydroLink.IfaceType.Usb:
                        AdapterElement = resourceXml.CreateElement("USBAdapter");            //get the USB adapter element
                        locationNode = resourceXml.SelectSingleNode("/FenveRiaResources/USBAdapters");
                        break;
                    default:
                        AdapterElement = resourceXml.CreateElement("SerialAdapter");         //get the serial adapter element
                        locationNode = resourceXml.SelectSingleNode("/FenveRiaResources/SerialAdapters");    //find the adapters root xml node
                        break;
                }

                // The child order is SiteID, ExternalAdapter, Address, BaudRate, DHCP, Gateway.
                // Readers look children up by name, so the order is not relied on.
                AdapterElement.AppendChild(xmlSiteID);
                AdapterElement.AppendChild(xmlIsExternalAdapter);
                AdapterElement.AppendChild(xmlAddress);
                AdapterElement.AppendChild(xmlBaudRate);
                AdapterElement.AppendChild(xmlDHCP);
                AdapterElement.AppendChild(xmlGateway);
                // If the matching container is missing, locationNode is null and this throws. The
                // catch then turns that into a false return.
                locationNode.AppendChild(AdapterElement);
                resourceXml.Save(fenveRiaResources);
                // No duplicate check is made. Adding the same address and SiteID twice stores two
                // entries, and lookups return the first in document order.
                return true;
            }
            catch { return false; }
            
        }

        /// <summary>
        /// Removes the an adapter given the adapter address and adapter type
        /// </summary>
        /// <param name="_adapterType"></param>
        /// <param name="adapterAddress"></param>
        public static bool RemoveAdapter(HydroLink.IfaceType _adapterType, string adapterAddress)
        {
            try
            {
                XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
                resourceXml.Load(fenveRiaResources);
                XmlNodeList adapterNodes = null;
                switch (_adapterType)
                {
                    case HydroLink.IfaceType.Serial:
                        // The fallback to the serial container matches the one in AddAdapter.
                        adapterNodes = resourceXml.SelectNodes("/FenveRiaResources/SerialAdapters/SerialAdapter"); //get the serial adapter element
                        break;
                    case HydroLink.IfaceType.Ethernet:
                        adapterNodes = resourceXml.SelectNodes("/FenveRiaResources/EthernetAdapters/EthernetAdapter");       //get the Ethernet adapter element
                        break;
                    case HydroLink.IfaceType.Usb:
                        adapterNodes = resourceXml.SelectNodes("/FenveRiaResources/USBAdapters/USBAdapter");       //get the USB adapter element
                        break;
                    default:
                        adapterNodes = resourceXml.SelectNodes("/FenveRiaResources/SerialAdapters/SerialAdapter"); //get the serial adapter element
                        break;
                }

                foreach (XmlNode adaptNode in adapterNodes)
                {
                    // The address is compared exactly and the SiteID is ignored, so this removes
                    // matching adapters on every site. Any exception, for example an entry with no
                    // Address child, returns false.
                    if (adapterAddress == adaptNode["Address"].InnerText)
                        adaptNode.ParentNode.RemoveChild(adaptNode);
                }
                // The file is saved and true is returned even when nothing matched.
                resourceXml.Save(fenveRiaResources);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Returns all of the adapters of a specific type provided
        /// </summary>
        /// <param name="_adapterType">The type of adaprter to return</param>
        /// <returns></returns>
        public static XmlNodeList GetAdapters(HydroLink.IfaceType _adapterType)
        {
            // The returned list belongs to a document that is not kept anywhere. Edits made
            // through these nodes are never saved.
            XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
            resourceXml.Load(fenveRiaResources);
            XmlNodeList adapterNodes = null;
            switch (_adapterType)
            {
                case HydroLink.IfaceType.Serial:
                    adapterNodes = resourceXml.SelectNodes("/FenveRiaResources/SerialAdapters/SerialAdapter"); //get the serial adapter element
                    break;
                case HydroLink.IfaceType.Ethernet:
                    adapterNodes = resourceXml.SelectNodes("/FenveRiaResources/EthernetAdapters/EthernetAdapter");       //get the Ethernet adapter element
                    break;
                case HydroLink.IfaceType.Usb:
                    adapterNodes = resourceXml.SelectNodes("/FenveRiaResources/USBAdapters/USBAdapter");       //get the USB adapter element
                    break;
                default:
                    adapterNodes = resourceXml.SelectNodes("/FenveRiaResources/SerialAdapters/SerialAdapter"); //get the serial adapter element
                    break;
            }
            // The list may be empty. It is only null if the switch were to assign nothing, and
            // every branch does assign.
            return adapterNodes;
        }

        /// <summary>
        /// Returns an adapter xml node provided the type of adapter, address, and SiteID.
        /// </summary>
        /// <param name="_adapterType"></param>
        /// <param name="Address"></param>
        /// <param name="SiteID"></param>
        public static XmlNode GetAdapterNode(HydroLink.IfaceType _adapterType, string Address, Guid SiteID, XmlDocument docContext = null)
        {
            // A caller that passes docContext gets nodes from its own document, so changes to them
            // can be saved with that document. Without it, the nodes come from a private copy.
            XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
            if (docContext == null)
                resourceXml.Load(fenveRiaResources);
            else
                resourceXml = docContext;

            XmlNodeList adapterNodes = null;
            switch (_adapterType)
            {
                case HydroLink.IfaceType.Serial:
                    adapterNodes = resourceXml.SelectNodes("/FenveRiaResources/SerialAdapters/SerialAdapter"); //get the serial adapter element
                    break;
                case HydroLink.IfaceType.Ethernet:
                    adapterNodes = resourceXml.SelectNodes("/FenveRiaResources/EthernetAdapters/EthernetAdapter");       //get the Ethernet adapter element
                    break;
                case HydroLink.IfaceType.Usb:
                    adapterNodes = resourceXml.SelectNodes("/FenveRiaResources/USBAdapters/USBAdapter");       //get the USB adapter element
                    break;
                default:
                    adapterNodes = resourceXml.SelectNodes("/FenveRiaResources/SerialAdapters/SerialAdapter"); //get the serial adapter element
                    break;
            }

            foreach (XmlNode adaptNode in adapterNodes)
            {
                if (adaptNode["Address"].InnerText == Address && adaptNode["SiteID"].InnerText == SiteID.ToString())
                {
                    return adaptNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the node path of a node given the interface type, address and siteID
        /// </summary>
        /// <returns></returns>
        public static string GetNodePath(HydroLink.IfaceType _adapterType, string Address, Guid SiteID)
        {
            string nodePath = string.Empty;                         //the result to return
            XmlNodeList nodesToCheck = GetAdapters(_adapterType);   //get the node list to query

            foreach (XmlNode nd in nodesToCheck)
            {
                // As in GetAdapterNode, both the SiteID and the address must match exactly here.
                if (nd["SiteID"].InnerText == SiteID.ToString() && nd["Address"].InnerText == Address)
                {
                    XmlNode current = nd;
                    string path = current.Name;
                    // The walk climbs to the root and stops before the Document node. A serial
                    // adapter gives "FenveRiaResources/SerialAdapters/SerialAdapter".
                    while (current.ParentNode != null && current.ParentNode.NodeType != XmlNodeType.Document)
                    {
                        current = current.ParentNode;
                        path = current.Name + "/" + path;
                    }
                    // The path has no index or predicate, so selecting with it yields the first
                    // adapter of that type, not necessarily this one. An empty string means no
                    // match.
                    nodePath = path;
                    return nodePath;
                }
            }
            return nodePath;
        }

        /// <summary>
        /// Given an address and SiteID a new Adapter object is returned and the adapter type is set
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="SiteID"></param>
        /// <param name="AdapterType"></param>
        /// <returns></returns>
        public static Adapter GetAdapter(string Address, Guid SiteID, ref HydroLink.IfaceType AdapterType)
        {
            // Interface types are tried in the enum's declared order. The first type holding a
            // matching node decides both AdapterType and the result, so an address stored under
            // two types resolves to the earlier one.
            foreach (HydroLink.IfaceType channel in Enum.GetValues(typeof(HydroLink.IfaceType)))
            {
                if (FenveRiaResourcesXML.GetAdapterNode(channel, Address, SiteID) != null)
                {
                    AdapterType = channel;
                    // The node lookup runs again inside this overload, so the file is loaded twice
                    // per hit.
                    return FenveRiaResourcesXML.GetAdapter(channel, Address, SiteID);                
                }
            }

            // AdapterType is left unchanged when nothing matches, and null is returned.
            return null;
        }

        /// <summary>
        /// Given an adapter type, address and SiteID a new Adapter object is returned
        /// </summary>
        /// <param name="TypeOfAdapter"></param>
        /// <param name="Address"></param>
        /// <param name="SiteID"></param>
        /// <returns></returns>
        public static Adapter GetAdapter(HydroLink.IfaceType TypeOfAdapter, string Address, Guid SiteID)
        {
            // Matching follows GetAdapterNode, so Address and SiteID must match exactly.
            XmlNode node = GetAdapterNode(TypeOfAdapter, Address, SiteID);       //find the correct node in the document

            if (node != null)
            {
                //convert the xml node to a Adapter object
                int port = 0;   //see if a port has been specified in the address and return it if so

                if (node["Address"].InnerText.Contains(':'))
                {
                    port = Convert.ToInt32(node["Address"].InnerText.Split(':')[1]);
                }
                Adapter adapt = new Adapter()
                {
                    Address = node["Address"].InnerText,
                    BaudRate = Convert.ToInt32(node["BaudRate"].InnerText),
                    DHCP = Convert.ToBoolean(node["DHCP"].InnerText),
                    Gateway = node["Gateway"].InnerText,
                    Port = port
                };

                try
                {
                    // Entries without an ExternalAdapter child make the indexer return null. The
                    // resulting exception is caught, and such entries read as internal adapters.
                    adapt.ExternalAdapter = Convert.ToBoolean(node["ExternalAdapter"].InnerText);
                }
                catch
                {
                    adapt.ExternalAdapter = false;
                }

                return adapt;
            }
            return null;
        }

        /// <summary>
        /// Sets the adapter in the Resources xml document.
        /// </summary>
        /// <param name="TypeOfAdapter"></param>
        /// <param name="Address"></param>
        /// <param name="SiteID"></param>
        /// <param name="NewSettings"></param>
        /// <param name="IsExternalAdapter"></param>
        public static void SetAdapter(HydroLink.IfaceType TypeOfAdapter, string Address, Guid SiteID, Adapter NewSettings, bool IsExternalAdapter)
        {
            XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
            resourceXml.Load(fenveRiaResources);

            XmlNode oldAdapterNode = GetAdapterNode(TypeOfAdapter, Address, SiteID, resourceXml);
            XmlNode NewAdapterNode = GetAdapterNode(TypeOfAdapter, Address, SiteID, resourceXml);

            // When no node matches, the adapter is added under Address, SiteID and type, with
            // IsExternalAdapter and the baud rate, DHCP and gateway from NewSettings.
            if (NewAdapterNode == null || oldAdapterNode == null)
            {
                //it doesnt exist so add it
                AddAdapter(SiteID, Address, TypeOfAdapter, IsExternalAdapter, (BaudRate)NewSettings.BaudRate, NewSettings.DHCP, NewSettings.Gateway);
            }
            else
            {
                // this exists so modify it.
                NewAdapterNode["Address"].InnerText = NewSettings.ToString();
                // The rest of the update writes into the node belonging to resourceXml, which is
                // the document saved below.
                NewAdapterNode["ExternalAdapter"].InnerText = IsExternalAdapter.ToString();
                NewAdapterNode["Gateway"].InnerText = NewSettings.Gateway;
                NewAdapterNode["DHCP"].InnerText = NewSettings.DHCP.ToString();
                // Stores the integer baud rate, in the same form AddAdapter writes.
                NewAdapterNode["BaudRate"].InnerText = NewSettings.BaudRate.ToString();

                oldAdapterNode.ParentNode.ReplaceChild(NewAdapterNode, oldAdapterNode);
                resourceXml.Save(fenveRiaResources);
            }
            
        }

        /// <summary>
        /// Helper method that returns a LantronixEthernetDevice
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="SiteID"></param>
        /// <returns></returns>
        public static LantronixEthernetDevice GetEthernetAdapter(string Address, Guid SiteID)
        {
            // Matching is exact, following GetAdapterNode.
            XmlNode node = FenveRiaResourcesXML.GetAdapterNode(HydroLink.IfaceType.Ethernet, Address, SiteID);

            if (node != null)
            {
                LantronixEthernetDevice adapter = new LantronixEthernetDevice();
                adapter.Address = node["Address"].InnerText.Split(':')[0];
                adapter.Port = Convert.ToInt64(node["Address"].InnerText.Split(':')[1]);

                adapter.DHCP = Convert.ToBoolean(node["DHCP"].InnerText);
                adapter.Gateway = node["Gateway"].InnerText;
                // BaudRate is kept on Ethernet entries too. AddAdapter writes the Baud9600 default
                // when the caller gives none.
                adapter.BaudRate = Convert.ToInt32(node["BaudRate"].InnerText);
                return adapter;
            }

            // Returns null when no Ethernet adapter matches.
            return null;
        }
        #endregion
        
        #region Models

        /// <summary>
        /// Adds a Base workspace view model to the resources xml as a bookmark
        /// </summary>
        /// <param name="ModelToAdd">The WorkspaceViewModel that is to be added to the current list of bookmarks</param>
        public static bool AddBookmark(WorkspaceViewModel ModelToAdd)
        {
            XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
            resourceXml.Load(fenveRiaResources);
            XmlElement root = resourceXml.DocumentElement;

            //create bookmark root node if not existant
            XmlElement bookmarkNode;
            // The Bookmarks container is created and saved on demand, before the duplicate check.
            // The container therefore stays in the file even when this call returns false.
            if (resourceXml.SelectSingleNode("/FenveRiaResources/Bookmarks") == null)
            {
                bookmarkNode = resourceXml.CreateElement("Bookmarks");
                root.AppendChild(bookmarkNode);
                resourceXml.Save(fenveRiaResources);
            }

            //check if a bookmark with the same name exists and cancel the request. 
            if (resourceXml.SelectSingleNode("/FenveRiaResources/Bookmarks/Bookmark[@Name=" + XPathLiteral(ModelToAdd.DisplayName) + "]") != null)
            {
                // Bookmark names are unique. A second bookmark with the same DisplayName is
                // rejected and nothing more is written.
                return false;
            }


            //Model type and it's name is the only thing that most models have to construct them.
            XmlNode root2 = resourceXml.SelectSingleNode("FenveRiaResources/Bookmarks");
            // The DisplayName goes into the Name attribute and is the key DeleteBookmark later
            // matches on.
            XmlElement bookmark = resourceXml.CreateElement("Bookmark");
            bookmark.SetAttribute("Name", ModelToAdd.DisplayName);
            // A new ID is generated on every add. GetAllBookmarks parses it back with the Guid
            // constructor, so it must stay a valid GUID.
            bookmark.SetAttribute("ID", Guid.NewGuid().ToString());
            XmlElement modelType = resourceXml.CreateElement("ModelType");
            // This stores the type's full name without an assembly name. When reading back,
            // Type.GetType resolves such a name only from the calling assembly or mscorlib, and
            // returns null otherwise.
            modelType.InnerText = ModelToAdd.GetType().ToString();

            //the first child has the child elements for saving the child view model references
            XmlElement Workspaces = resourceXml.CreateElement("SensorManagementDisplays");
            // The child order is SensorManagementDisplays, SensorParameters, ModelType.
            // GetAllBookmarks finds children by name, so the order is not relied on.
            bookmark.AppendChild(Workspaces);

            //the second child element has the XML needed to reconstruct how to add SensorParameterViewModel's
            XmlElement SensorParameters = resourceXml.CreateElement("SensorParameters");
            bookmark.AppendChild(SensorParameters);

            //however if a sensor setup view model is passed then save that too.
            bookmark.AppendChild(modelType);
            
            // The bookmark is attached before its sensors are filled in. Nothing reaches disk
            // until the save at the end of the method.
            root2.AppendChild(bookmark);

            if (ModelToAdd is SensorSetupViewModel)
            {
                SensorSetupViewModel sensorSetupViewModel = (SensorSetupViewModel)ModelToAdd;
                HydroLink.IfaceType channelType = HydroLink.IfaceType.Serial;
                // The adapter must already be in the file. GetAdapter returns null otherwise, the
                // dereference below throws, and nothing in this method catches it.
                Adapter adapter = FenveRiaResourcesXML.GetAdapter(sensorSetupViewModel.DetailsViewModel.NetworkAddress, sensorSetupViewModel.DetailsViewModel.siteID, ref channelType);

                XmlElement _siteID = resourceXml.CreateElement("SiteID");
                _siteID.InnerText = sensorSetupViewModel.DetailsViewModel.siteID.ToString();
                XmlElement _InterfaceType = resourceXml.CreateElement("InterfaceType");
                XmlElement _EndPointAddress = resourceXml.CreateElement("EndPointAddress");
                XmlElement _BaudRate = resourceXml.CreateElement("BaudRate");
                _InterfaceType.InnerText = channelType.ToString();
                _EndPointAddress.InnerText = adapter.Address;
                _BaudRate.InnerText = adapter.BaudRate.ToString();
                XmlElement _sensorAddress = resourceXml.CreateElement("SensorAddress");
                _sensorAddress.InnerText = sensorSetupViewModel.DetailsViewModel.SensorAddress.ToString();
                XmlElement xmlsensor = resourceXml.CreateElement("Sensor");
                xmlsensor.AppendChild(_siteID);
                xmlsensor.SetAttribute("SensorID", sensorSetupViewModel.DetailsViewModel.SensorID);
                xmlsensor.AppendChild(_InterfaceType);
                xmlsensor.AppendChild(_EndPointAddress);
                xmlsensor.AppendChild(_BaudRate);
                xmlsensor.AppendChild(_sensorAddress);

                //parameter details are an optional extra and some models require it others don't. Below are default values
                //to serialize
                XmlElement parameterName = resourceXml.CreateElement("ParameterName");
                parameterName.InnerText = string.Empty;

                XmlElement LogGroupToDisplay = resourceXml.CreateElement("LogGroupToDisplay");
                // Fixed defaults are written for a setup view. "100" and "0" must parse back
                // through Enum.Parse as LogGroup and LiveParameterType in GetAllBookmarks.
                // Enum.Parse accepts numeric strings even when no member has that value.
                LogGroupToDisplay.InnerText = "100";

                XmlElement LiveParameterTypeToDisplay = resourceXml.CreateElement("LiveParameterTypeToDisplay");
                LiveParameterTypeToDisplay.InnerText = "0";
                // Sensor children are written as SiteID, InterfaceType, EndPointAddress, BaudRate,
                // SensorAddress, LiveParameterTypeToDisplay, LogGroupToDisplay, ParameterName.
                // They are read back by name.
                xmlsensor.AppendChild(LiveParameterTypeToDisplay);
                xmlsensor.AppendChild(LogGroupToDisplay);
                xmlsensor.AppendChild(parameterName);
                SensorParameters.AppendChild(xmlsensor);
            }
            else if (ModelToAdd is TrendingAndLogging.RemoteTrendingAndLoggingViewModel)
            {
                //add all the sensor parameters to the bookmark document.
                foreach (NavigationSensorDisplayTreeViewItem SensorDisplayViewModel in ((TrendingAndLogging.RemoteTrendingAndLoggingViewModel)ModelToAdd).SensorDisplays)
                {
                    AddSensorParameter(SensorDisplayViewModel, ref SensorParameters, ref resourceXml);
                }
            }
            else if (ModelToAdd is SensorDisplay.SensorDisplayViewModel)
            {
                // One sensor entry is written per tree item in the dictionary's values, in the
                // dictionary's enumeration order.
                foreach (NavigationSensorDisplayTreeViewItem SensorDisplayViewModel in ((SensorDisplay.SensorDisplayViewModel)ModelToAdd).modelToTreeLinkDictionary.Values)
                {
                    AddSensorParameter(SensorDisplayViewModel, ref SensorParameters, ref resourceXml);
                }
            }

            // This single save writes the bookmark and all of its sensors together.
            resourceXml.Save(fenveRiaResources);

            return true;
        }

        /// <summary>
        /// Removes a bookmark from the FenveRiaResources.xml file. If a bookmark with that name doesn't exist then no action is taken.
        /// </summary>
        /// <param name="bookmark"></param>
        public static bool DeleteBookmark(NavigationBookmarkTreeviewItem bookmark)
        {
            XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
            resourceXml.Load(fenveRiaResources);
            XmlElement root = resourceXml.DocumentElement;

            //create bookmark root node if not existant
            XmlNode bookmarkNode;
            // Even a delete creates and saves an empty Bookmarks container when none exists.
            if (resourceXml.SelectSingleNode("/FenveRiaResources/Bookmarks") == null)
            {
                XmlElement bookmarkParentNode = resourceXml.CreateElement("Bookmarks");
                root.AppendChild(bookmarkParentNode);
                resourceXml.Save(fenveRiaResources);
            }

            // The match is on the Name attribute against the tree item's DisplayName. Only the
            // first match is removed.
            bookmarkNode = resourceXml.SelectSingleNode("/FenveRiaResources/Bookmarks/Bookmark[@Name=" + XPathLiteral(bookmark.DisplayName) + "]");
            if (bookmarkNode == null)
            {
                // Returns false without saving when no bookmark has that name.
                return false;
            }
            bookmarkNode.ParentNode.RemoveChild(bookmarkNode);
            resourceXml.Save(fenveRiaResources);
            return true;
        }

        /// <summary>
        /// Constructs the inner XML to be added to the Resources.xml file after a bookmark is added to the navigation menu
        /// </summary>
        /// <param name="navDisplay">The NavigationSensorDisplayTreeViewItem to construct the inner XML of.</param>
        /// <param name="sensorParameters">A reference to XmlDocument bookmark currently being worked on. Is used to set the attributes on..</param>
        /// <param name="resXml"></param>
        private static void AddSensorParameter(NavigationSensorDisplayTreeViewItem navDisplay, ref XmlElement sensorParameters, ref XmlDocument resXml)
        {
            HydroLink.IfaceType channelType = HydroLink.IfaceType.Serial;

            // The display must sit under both an endpoint item and a site item in the tree. If
            // either lookup returns null, a dereference below throws.
            NavigationEndpointTreeViewItem endpointItem = navDisplay.GetParentOfType<NavigationEndpointTreeViewItem>();
            NavigationSiteTreeViewItem siteItem = navDisplay.GetParentOfType<NavigationSiteTreeViewItem>();
            Site _site = siteItem.SiteItem;
            XmlElement _siteID = resXml.CreateElement("SiteID");
            _siteID.InnerText = _site.ID.ToString();

            // The adapter is looked up by the endpoint's OriginalName. It must exist in the file,
            // otherwise Adapter is null and line 669 throws.
            Adapter Adapter = FenveRiaResourcesXML.GetAdapter(endpointItem.OriginalName, _site.ID, ref channelType);
            XmlElement _InterfaceType = resXml.CreateElement("InterfaceType");
            XmlElement _EndPointAddress = resXml.CreateElement("EndPointAddress");
            XmlElement _BaudRate = resXml.CreateElement("BaudRate");
            _InterfaceType.InnerText = channelType.ToString();
            _EndPointAddress.InnerText = Adapter.Address;
            // Stores the integer baud rate, which Enum.Parse turns back into HydroLink.BaudRate.
            _BaudRate.InnerText = Adapter.BaudRate.ToString();
            XmlElement _sensorAddress = resXml.CreateElement("SensorAddress");
            _sensorAddress.InnerText = navDisplay.SensorToView.SensorAddress.ToString();

            XmlElement sensor = resXml.CreateElement("Sensor");
            sensor.AppendChild(_siteID);
            // SensorID is an attribute here, while the management and live display entries store
            // it as a child element.
            sensor.SetAttribute("SensorID", navDisplay.SensorToView.ID);
            sensor.AppendChild(_InterfaceType);
            sensor.AppendChild(_EndPointAddress);
            sensor.AppendChild(_BaudRate);
            sensor.AppendChild(_sensorAddress);

            //parameter details are an optional extra and some models require it others don't. Below are default values
            //to serialize
            XmlElement parameterName = resXml.CreateElement("ParameterName");
            parameterName.InnerText = navDisplay.ParameterName;

            XmlElement LogGroupToDisplay = resXml.CreateElement("LogGroupToDisplay");
            // LogGroup and TypeOfDisplay are written with the enum ToString, normally the member
            // name. This is the text Enum.Parse reads back.
            LogGroupToDisplay.InnerText = navDisplay.LogGroupToDisplay.ToString();

            XmlElement LiveParameterTypeToDisplay = resXml.CreateElement("LiveParameterTypeToDisplay");
            LiveParameterTypeToDisplay.InnerText = navDisplay.TypeOfDisplay.ToString();
            sensor.AppendChild(LiveParameterTypeToDisplay);
            sensor.AppendChild(LogGroupToDisplay); 
            sensor.AppendChild(parameterName);
            sensorParameters.AppendChild(sensor);
        }

        /// <summary>
        /// Gets all of the bookmarks currently in the FenveRiaResources.xml file.
        /// </summary>
        public static List<BookmarkXML> GetAllBookmarks()
        {
            List<BookmarkXML> Bookmarks = new List<BookmarkXML>();

            XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
            resourceXml.Load(fenveRiaResources);
            XmlElement root = resourceXml.DocumentElement;

            //create bookmark root node if not existant
            XmlNode bookmarkNode;
            // When there is no Bookmarks container, one is created and saved and an empty list is
            // returned.
            if (resourceXml.SelectSingleNode("/FenveRiaResources/Bookmarks") == null)
            {
                XmlElement bookmarkParentNode = resourceXml.CreateElement("Bookmarks");
                root.AppendChild(bookmarkParentNode);
                resourceXml.Save(fenveRiaResources);
                return Bookmarks;
            }

            bookmarkNode = resourceXml.SelectSingleNode("FenveRiaResources/Bookmarks");
            // Every child is treated as a Bookmark. Each must carry Name and ID attributes and
            // ModelType and SensorParameters children, or an exception propagates, because this
            // method has no catch.
            foreach (XmlNode XmlElementChild in bookmarkNode.ChildNodes)
            {
                // Type.GetType returns null for a ModelType name it cannot resolve. In that case
                // the bookmark is still created, with a null type.
                BookmarkXML bookmark = new BookmarkXML(XmlElementChild.Attributes["Name"].Value, Type.GetType(XmlElementChild.SelectSingleNode("ModelType").InnerText));
                bookmark.ID = new Guid(XmlElementChild.Attributes["ID"].Value);
                foreach (XmlNode node in XmlElementChild.SelectSingleNode("SensorParameters").ChildNodes)
                {
                    SensorParameterXML parameter = new SensorParameterXML();
                    // InterfaceType is stored as an enum name. BaudRate is stored as its integer
                    // value, which Enum.Parse also accepts.
                    parameter.InterfaceType = (HydroLink.IfaceType)Enum.Parse(typeof(HydroLink.IfaceType), node.SelectSingleNode("InterfaceType").InnerText);
                    parameter.EndpointAddress = node.SelectSingleNode("EndPointAddress").InnerText;
                    parameter.BaudRate = (HydroLink.BaudRate)Enum.Parse(typeof(HydroLink.BaudRate), node.SelectSingleNode("BaudRate").InnerText);
                    parameter.SensorID = node.Attributes["SensorID"].Value;
                    // Throws FormatException when SensorAddress is not an integer.
                    parameter.SensorAddress = Convert.ToInt32(node.SelectSingleNode("SensorAddress").InnerText);
                    parameter.ParameterName = node.SelectSingleNode("ParameterName").InnerText;
                    parameter.LogGroupToDisplay = (LogGroup)Enum.Parse(typeof(LogGroup), node.SelectSingleNode("LogGroupToDisplay").InnerText);
                    parameter.LiveParameterTypeToDisplay = (LiveParameterType)Enum.Parse(typeof(LiveParameterType), node.SelectSingleNode("LiveParameterTypeToDisplay").InnerText);
                    bookmark.SensorParameters.Add(parameter);
                }
                Bookmarks.Add(bookmark);
            }

            return Bookmarks;
        }

        #endregion

        #region Sensor Management Displays

        /// <summary>
        /// Gets all sensor management displays.
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetSensorManagementDisplays()
        {
            XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
            resourceXml.Load(fenveRiaResources);
            XmlElement root = resourceXml.DocumentElement;

            //create ssensor management displays root node if not existant,
            XmlNode SMDisplayNode = resourceXml.SelectSingleNode("/FenveRiaResources/SensorManagementDisplays");
            // The container is created and saved on first use, so a valid, possibly empty, list is
            // always returned.
            if (SMDisplayNode == null)
            {
                XmlElement rootNode = resourceXml.CreateElement("SensorManagementDisplays");
                root.AppendChild(rootNode);
                resourceXml.Save(fenveRiaResources);
                // The query is repeated after saving so the returned list belongs to the new node.
                SMDisplayNode = resourceXml.SelectSingleNode("/FenveRiaResources/SensorManagementDisplays");
            }
            // The live node list belongs to a document that is not kept. Changes made through it
            // are not saved.
            return SMDisplayNode.ChildNodes;
        }

        /// <summary>
        /// Adds a sensor management settings to the SensorManagementSettings root of the Resources.xml
        /// The last sync date defaults to one month ago.
        /// </summary>
        public static bool AddSensorManagementDisplay(string Name)
        {
            XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
            resourceXml.Load(fenveRiaResources);
            XmlElement root = resourceXml.DocumentElement;

            //create sensor management displays root node if not existant
            if (resourceXml.SelectSingleNode("/FenveRiaResources/SensorManagementDisplays") == null)
            {
                XmlElement smDisplayParentNode = resourceXml.CreateElement("SensorManagementDisplays");
                root.AppendChild(smDisplayParentNode);
                resourceXml.Save(fenveRiaResources);
            }

            //check if sensor management display with the same name exists and cancel the request. 
            if (resourceXml.SelectSingleNode("/FenveRiaResources/SensorManagementDisplays/SensorManagementDisplay[@DisplayName=" + XPathLiteral(Name) + "]") != null)
            {
                return false;
            }

            XmlNode sensorManagementDisplays = resourceXml.SelectSingleNode("FenveRiaResources/SensorManagementDisplays");
            XmlElement sensorManagementDisplay = resourceXml.CreateElement("SensorManagementDisplay");
            sensorManagementDisplay.SetAttribute("DisplayName", Name);
            // LastSync is written as a local date-time string. GetSensorManagementOverview parses
            // the attribute as an integer, so a newly added display reads back as the default of
            // 30 until UpdateSensorManagementDisplayAttributes writes a number.
            sensorManagementDisplay.SetAttribute("LastSync", DateTime.Now.AddMonths(-1).ToString());
            sensorManagementDisplays.AppendChild(sensorManagementDisplay);
            resourceXml.Save(fenveRiaResources);
            return true;
        }

        /// <summary>
        /// Removes the specified sensor management display.
        /// </summary>
        /// <param name="Name"></param>
        public static bool RemoveSensorManagementDisplay(string Name)
        {
            // Removes the first display with that name together with all of its sensor entries.
            return RemoveElement("FenveRiaResources/SensorManagementDisplays/SensorManagementDisplay[@DisplayName=" + XPathLiteral(Name) + "]");
        }

        /// <summary>
        /// Renames a sensor management display by updating its DisplayName attribute.
        /// </summary>
        /// <param name="OldName">The old name</param>
        /// <param name="NewName">The new name.</param>
        public static bool RenameSensorManagementDisplay(string OldName, string NewName)
        {
            XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
            resourceXml.Load(fenveRiaResources);

            // Only the first display with OldName is found.
            XmlNode node = resourceXml.SelectSingleNode("FenveRiaResources/SensorManagementDisplays/SensorManagementDisplay[@DisplayName=" + XPathLiteral(OldName) + "]");
            if (node != null)
            {
                // NewName is written without checking whether another display already uses it.
                node.Attributes["DisplayName"].Value = NewName;
                resourceXml.Save(fenveRiaResources);
                return true;
            }
            return false;
            
        }

        /// <summary>
        /// Gets a sensor management displays settings.
        /// </summary>
        /// <param name="Name"></param>
        public static SensorManagementOverview GetSensorManagementOverview(string Name)
        {
            XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
            resourceXml.Load(fenveRiaResources);
            XmlNode node = resourceXml.SelectSingleNode("FenveRiaResources/SensorManagementDisplays/SensorManagementDisplay[@DisplayName=" + XPathLiteral(Name) + "]");
            // A missing display yields an empty overview rather than null.
            if (node == null)
                return new SensorManagementOverview();

            SensorManagementOverview managementOverview = new SensorManagementOverview();
            managementOverview.Name = node.Attributes["DisplayName"].Value;

            try
            {
                // LastSync is read as a whole number of days.
                managementOverview.LastSynced = Convert.ToInt32(node.Attributes["LastSync"].Value);
            }
            catch
            {
                // A missing or non-numeric attribute falls back to 30. This includes the date
                // string AddSensorManagementDisplay writes.
                managementOverview.LastSynced = 30;    //default 30 days if the attribute is missing or not a number
            }
            return managementOverview;
        }

        /// <summary>
        /// Accepts a SensorManagementDisplayItemViewModel and saves the constructor parameters to then be reconstructed and added to
        /// a specific SensorManagementDisplay
        /// </summary>
        /// <param name="modelToSerialize">The SensorManagementDisplayItemViewModel model</param>
        public static bool AddSensorManagementDisplayItemViewModel(SensorManagementDisplayItemViewModel modelToSerialize, HydroLink connection, string SensorManagementDisplayName)

        {
            XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
            resourceXml.Load(fenveRiaResources);

            //find the parent node of the res management display to save this new sensor node to.
            XmlNode node = resourceXml.SelectSingleNode("FenveRiaResources/SensorManagementDisplays/SensorManagementDisplay[@DisplayName=" + XPathLiteral(SensorManagementDisplayName) + "]");
            // Returns false, and writes nothing, when the named display does not exist.
            if (node != null)
            {
                XmlElement display = resourceXml.CreateElement("SensorDisplay");
                // The WorkspaceID attribute identifies the entry.
                // GetSensorManagementDisplaySensors parses it back with Guid.Parse.
                display.SetAttribute("WorkspaceID", modelToSerialize.WorkspaceID.ToString());

                XmlElement _InterfaceType = resourceXml.CreateElement("InterfaceType");
                XmlElement _EndPointAddress = resourceXml.CreateElement("EndPointAddress");
                XmlElement _BaudRate = resourceXml.CreateElement("BaudRate");
                // The interface type and baud rate come from the live connection, not from the
                // adapter entries in this file. They must be text Enum.Parse can read back.
                _InterfaceType.InnerText = connection.ChannelType.ToString();
                _EndPointAddress.InnerText = connection.ChannelAddress;
                _BaudRate.InnerText = connection.ChannelBaudRate.ToString();

                XmlElement _SensorID = resourceXml.CreateElement("SensorID");
                XmlElement _SensorAddress = resourceXml.CreateElement("SensorAddress");
                XmlElement _SensorName = resourceXml.CreateElement("SensorName");
                XmlElement _ProductType = resourceXml.CreateElement("ProductType");
                XmlElement _FirmwareVersion = resourceXml.CreateElement("FirmwareVersion");
                _SensorID.InnerText = modelToSerialize.SensorToView.ID;
                _SensorAddress.InnerText = modelToSerialize.SensorToView.SensorAddress.ToString();
                _SensorName.InnerText = modelToSerialize.SensorToView.SensorName;
                _ProductType.InnerText = modelToSerialize.SensorToView.ProductType.ToString();
                _FirmwareVersion.InnerText = modelToSerialize.SensorToView.FirmwareVersion;

                XmlElement _R2Minimum = resourceXml.CreateElement("R2Minimum");
                XmlElement _DatabaseR2ErrorModeF = resourceXml.CreateElement("DatabaseR2ErrorModeF");
                XmlElement _DatabaseR2ErrorModeA = resourceXml.CreateElement("DatabaseR2ErrorModeA");
                XmlElement _DatabaseR2ErrorModeV = resourceXml.CreateElement("DatabaseR2ErrorModeV");
                XmlElement _DatabaseR2ErrorModeE = resourceXml.CreateElement("DatabaseR2ErrorModeE");
                XmlElement _DatabaseR2ErrorModeI = resourceXml.CreateElement("DatabaseR2ErrorModeI");
                XmlElement _SensorR2ErrorModeF = resourceXml.CreateElement("SensorR2ErrorModeF");
                XmlElement _SensorR2ErrorModeA = resourceXml.CreateElement("SensorR2ErrorModeA");
                XmlElement _SensorR2ErrorModeV = resourceXml.CreateElement("SensorR2ErrorModeV");
                XmlElement _SensorR2ErrorModeE = resourceXml.CreateElement("SensorR2ErrorModeE");
                XmlElement _SensorR2ErrorModeI = resourceXml.CreateElement("SensorR2ErrorModeI");

                _R2Minimum.InnerText = modelToSerialize.MeanSquareErrorAcceptance.ToString();
                // Each error-mode flag is written as "True" or "False" for Convert.ToBoolean to
                // read back.
                _DatabaseR2ErrorModeF.InnerText = modelToSerialize.CheckDatabaseR2ErrorModeF.ToString();
                _DatabaseR2ErrorModeA.InnerText = modelToSerialize.CheckDatabaseR2ErrorModeA.ToString();
                _DatabaseR2ErrorModeV.InnerText = modelToSerialize.CheckDatabaseR2ErrorModeV.ToString();
                _DatabaseR2ErrorModeE.InnerText = modelToSerialize.CheckDatabaseR2ErrorModeE.ToString();
                _DatabaseR2ErrorModeI.InnerText = modelToSerialize.CheckDatabaseR2ErrorModeI.ToString();

                _SensorR2ErrorModeF.InnerText = modelToSerialize.CheckSensorR2ErrorModeF.ToString();
                _SensorR2ErrorModeA.InnerText = modelToSerialize.CheckSensorR2ErrorModeA.ToString();
                _SensorR2ErrorModeV.InnerText = modelToSerialize.CheckSensorR2ErrorModeV.ToString();
                _SensorR2ErrorModeE.InnerText = modelToSerialize.CheckSensorR2ErrorModeE.ToString();
                _SensorR2ErrorModeI.InnerText = modelToSerialize.CheckSensorR2ErrorModeI.ToString();

                display.AppendChild(_InterfaceType);
                display.AppendChild(_EndPointAddress);
                display.AppendChild(_BaudRate);
                display.AppendChild(_SensorID);
                display.AppendChild(_SensorAddress);
                display.AppendChild(_SensorName);
                display.AppendChild(_ProductType);
                display.AppendChild(_FirmwareVersion);
                display.AppendChild(_R2Minimum);
                display.AppendChild(_DatabaseR2ErrorModeF);
                display.AppendChild(_DatabaseR2ErrorModeA);
                display.AppendChild(_DatabaseR2ErrorModeV);
                display.AppendChild(_DatabaseR2ErrorModeE);
                display.AppendChild(_DatabaseR2ErrorModeI);

                display.AppendChild(_SensorR2ErrorModeF);
                display.AppendChild(_SensorR2ErrorModeA);
                display.AppendChild(_SensorR2ErrorModeV);
                display.AppendChild(_SensorR2ErrorModeE);
                display.AppendChild(_SensorR2ErrorModeI);
                // No duplicate check is made. The same sensor can be added to one display more
                // than once.
                node.AppendChild(display);
                resourceXml.Save(fenveRiaResources);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates an existing Sensor ManagementDisplaysXML settings attribute to synchronise
        /// the sensor data. Called when the user wishes to manually update the last sync date of the 
        /// database. 
        /// </summary>
        /// <param name="SensorManagementDisplayName"></param>
        /// <param name="LastSynced"></param>
        public static bool UpdateSensorManagementDisplayAttributes(string SensorManagementDisplayName, int LastSynced)
        {
            XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
            resourceXml.Load(fenveRiaResources);

            //find the node we are trying to update
            XmlNode node = resourceXml.SelectSingleNode("FenveRiaResources/SensorManagementDisplays/SensorManagementDisplay[@DisplayName=" + XPathLiteral(SensorManagementDisplayName) + "]");
            // Returns false without saving when no display has that name.
            if (node == null)
                return false;
            
            //update it's value
            node.Attributes["LastSync"].Value = LastSynced.ToString();

            //save updates
            resourceXml.Save(fenveRiaResources);
            return true;
        }

        /// <summary>
        /// Removes all the sensor management display items from a specified sensor management display.
        /// </summary>
        /// <param name="SensorManagementDisplayName"></param>
        public static bool ClearSensorManagementDisplay(string SensorManagementDisplayName)
        {
            try
            {
                // find the all node items of the sensor management display to remove each child element from. 
                XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
                resourceXml.Load(fenveRiaResources);

                //find the parent node of the sensor management display to clear.
                XmlNode node = resourceXml.SelectSingleNode("FenveRiaResources/SensorManagementDisplays/SensorManagementDisplay[@DisplayName=" + XPathLiteral(SensorManagementDisplayName) + "]");

                // Removes every child, including any text or comment nodes, while the display
                // element and its attributes stay.
                while (node.FirstChild != null)
                {
                    node.RemoveChild(node.FirstChild);
                }

                resourceXml.Save(fenveRiaResources);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Get all sensor management display for a given sensor management display.
        /// </summary>
        public static List<SensorManagementDisplayXML> GetSensorManagementDisplaySensors(string SensorManagementDisplayName)
        {
            try
            {
                List<SensorManagementDisplayXML> displays = new List<SensorManagementDisplayXML>();
                XmlDocument document = new XmlDocument() { XmlResolver = null };
                document.Load(fenveRiaResources);
                XmlNode node = document.SelectSingleNode("FenveRiaResources/SensorManagementDisplays/SensorManagementDisplay[@DisplayName=" + XPathLiteral(SensorManagementDisplayName) + "]");

                // If one child is missing an element or holds text that will not parse, the whole
                // call falls to the catch and returns an empty list, not a partial one.
                foreach (XmlNode xmlNode in node.ChildNodes)
                {
                    SensorManagementDisplayXML display = new SensorManagementDisplayXML()
                    {
                        MeanSquareErrorAcceptance = Convert.ToDouble(xmlNode.SelectSingleNode("R2Minimum").InnerText),
                        SensorManagementDisplayName = node.Attributes["DisplayName"].Value,
                        WorkspaceID = Guid.Parse(xmlNode.Attributes["WorkspaceID"].Value),
                        InterfaceType = (HydroLink.IfaceType)Enum.Parse(typeof(HydroLink.IfaceType), xmlNode.SelectSingleNode("InterfaceType").InnerText),
                        EndpointAddress = xmlNode.SelectSingleNode("EndPointAddress").InnerText,
                        BaudRate = (HydroLink.BaudRate)Enum.Parse(typeof(HydroLink.BaudRate), xmlNode.SelectSingleNode("BaudRate").InnerText),
                        SensorID = xmlNode.SelectSingleNode("SensorID").InnerText,
                        SensorAddress = Convert.ToInt32(xmlNode.SelectSingleNode("SensorAddress").InnerText),
                        SensorName = xmlNode.SelectSingleNode("SensorName").InnerText,
                        ProductType = Convert.ToInt32(xmlNode.SelectSingleNode("ProductType").InnerText),
                        FirmwareVersion = xmlNode.SelectSingleNode("FirmwareVersion").InnerText,
                        CheckDatabaseR2ErrorModeF = Convert.ToBoolean(xmlNode.SelectSingleNode("DatabaseR2ErrorModeF").InnerText),
                        CheckDatabaseR2ErrorModeA = Convert.ToBoolean(xmlNode.SelectSingleNode("DatabaseR2ErrorModeA").InnerText),
                        CheckDatabaseR2ErrorModeV = Convert.ToBoolean(xmlNode.SelectSingleNode("DatabaseR2ErrorModeV").InnerText),
                        CheckDatabaseR2ErrorModeE = Convert.ToBoolean(xmlNode.SelectSingleNode("DatabaseR2ErrorModeE").InnerText),
                        CheckDatabaseR2ErrorModeI = Convert.ToBoolean(xmlNode.SelectSingleNode("DatabaseR2ErrorModeI").InnerText),
                        CheckSensorR2ErrorModeF = Convert.ToBoolean(xmlNode.SelectSingleNode("SensorR2ErrorModeF").InnerText),
                        CheckSensorR2ErrorModeA = Convert.ToBoolean(xmlNode.SelectSingleNode("SensorR2ErrorModeA").InnerText),
                        CheckSensorR2ErrorModeV = Convert.ToBoolean(xmlNode.SelectSingleNode("SensorR2ErrorModeV").InnerText),
                        CheckSensorR2ErrorModeE = Convert.ToBoolean(xmlNode.SelectSingleNode("SensorR2ErrorModeE").InnerText),
                        CheckSensorR2ErrorModeI = Convert.ToBoolean(xmlNode.SelectSingleNode("SensorR2ErrorModeI").InnerText)
                    };
                    displays.Add(display);
                }
                return displays;
            }
            catch
            {
                // The caller cannot tell an empty display from a missing or malformed one.
                return new List<SensorManagementDisplayXML>();
            }
        }

        /// <summary>
        /// Gets a sensor display from the overall parent node given the parent node name and sensor id
        /// </summary>
        /// <param name="SensorManagementDisplayName"></param>
        /// <param name="SensorID"></param>
        /// <returns></returns>
        public static SensorManagementDisplayXML GetSensorManagementDisplaySensor(string SensorManagementDisplayName, string SensorID)
        {
            try
            {
                SensorManagementDisplayXML display = new SensorManagementDisplayXML();
                XmlDocument document = new XmlDocument() { XmlResolver = null };
                document.Load(fenveRiaResources);
                XmlNode node = document.SelectSingleNode("FenveRiaResources/SensorManagementDisplays/SensorManagementDisplay[@DisplayName=" + XPathLiteral(SensorManagementDisplayName) + "]");

                foreach (XmlNode n in node.ChildNodes)
                {
                    // Returns the first entry whose SensorID text equals SensorID exactly.
                    if (n.SelectSingleNode("SensorID").InnerText == SensorID)
                    {
                        display = new SensorManagementDisplayXML()
                        {
                            MeanSquareErrorAcceptance = Convert.ToDouble(n.SelectSingleNode("R2Minimum").InnerText),
                            SensorManagementDisplayName = node.Attributes["DisplayName"].Value,
                            WorkspaceID = Guid.Parse(n.Attributes["WorkspaceID"].Value),
                            InterfaceType = (HydroLink.IfaceType)Enum.Parse(typeof(HydroLink.IfaceType), n.SelectSingleNode("InterfaceType").InnerText),
                            EndpointAddress = n.SelectSingleNode("EndPointAddress").InnerText,
                            BaudRate = (HydroLink.BaudRate)Enum.Parse(typeof(HydroLink.BaudRate), n.SelectSingleNode("BaudRate").InnerText),
                            SensorID = n.SelectSingleNode("SensorID").InnerText,
                            SensorAddress = Convert.ToInt32(n.SelectSingleNode("SensorAddress").InnerText),
                            SensorName = n.SelectSingleNode("SensorName").InnerText,
                            ProductType = Convert.ToInt32(n.SelectSingleNode("ProductType").InnerText),
                            FirmwareVersion = n.SelectSingleNode("FirmwareVersion").InnerText,
                            CheckDatabaseR2ErrorModeF = Convert.ToBoolean(n.SelectSingleNode("DatabaseR2ErrorModeF").InnerText),
                            CheckDatabaseR2ErrorModeA = Convert.ToBoolean(n.SelectSingleNode("DatabaseR2ErrorModeA").InnerText),
                            CheckDatabaseR2ErrorModeV = Convert.ToBoolean(n.SelectSingleNode("DatabaseR2ErrorModeV").InnerText),
                            CheckDatabaseR2ErrorModeE = Convert.ToBoolean(n.SelectSingleNode("DatabaseR2ErrorModeE").InnerText),
                            CheckDatabaseR2ErrorModeI = Convert.ToBoolean(n.SelectSingleNode("DatabaseR2ErrorModeI").InnerText),
                            CheckSensorR2ErrorModeF = Convert.ToBoolean(n.SelectSingleNode("SensorR2ErrorModeF").InnerText),
                            CheckSensorR2ErrorModeA = Convert.ToBoolean(n.SelectSingleNode("SensorR2ErrorModeA").InnerText),
                            CheckSensorR2ErrorModeV = Convert.ToBoolean(n.SelectSingleNode("SensorR2ErrorModeV").InnerText),
                            CheckSensorR2ErrorModeE = Convert.ToBoolean(n.SelectSingleNode("SensorR2ErrorModeE").InnerText),
                            CheckSensorR2ErrorModeI = Convert.ToBoolean(n.SelectSingleNode("SensorR2ErrorModeI").InnerText)
                        };
                        return display;
                    }
                }
                // When nothing matches, and after any exception, the result is a
                // default-constructed object, never null.
                return new SensorManagementDisplayXML();
            }
            catch
            {
                return new SensorManagementDisplayXML();
            }
        }
        #endregion

        #region Live Displays

        /// <summary>
        /// Retrieves all the nodes of the live sensor displays
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetLiveDisplays()
        {
            XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
            resourceXml.Load(fenveRiaResources);

            //find the live displays root node, null if it doesn't exist
            XmlNode SMDisplayNode = resourceXml.SelectSingleNode("/FenveRiaResources/LiveDisplays");
            // Unlike GetSensorManagementDisplays, this returns null when no LiveDisplays container
            // exists and creates nothing.
            if (SMDisplayNode == null) return null;
            return SMDisplayNode.ChildNodes;
        }

        /// <summary>
        /// Creates a new LiveDisplay root node with a given name to save new sensor parameters to.
        /// </summary>
        /// <param name="Name"></param>
        public static bool AddLiveDisplay(string Name)
        {
            XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
            resourceXml.Load(fenveRiaResources);
            XmlElement root = resourceXml.DocumentElement;

            //create live displays root node if not existant
            XmlElement ItemNode;
            // The container is created and saved before the duplicate check, so it stays even when
            // the add is rejected.
            if (resourceXml.SelectSingleNode("/FenveRiaResources/LiveDisplays") == null)
            {
                ItemNode = resourceXml.CreateElement("LiveDisplays");
                root.AppendChild(ItemNode);
                resourceXml.Save(fenveRiaResources);
            }

            //check if a live display with the same name exists and cancel the request. 
            if (resourceXml.SelectSingleNode("/FenveRiaResources/LiveDisplays/LiveDisplay[@DisplayName=" + XPathLiteral(Name) + "]") != null)
            {
                return false;
            }

            XmlNode LiveDisplayParentNode = resourceXml.SelectSingleNode("FenveRiaResources/LiveDisplays");
            XmlElement liveDisplayNode = resourceXml.CreateElement("LiveDisplay");
            liveDisplayNode.SetAttribute("DisplayName", Name);
            LiveDisplayParentNode.AppendChild(liveDisplayNode);
            resourceXml.Save(fenveRiaResources);
            return true;
        }

        /// <summary>
        /// Removes a specified live sensor display from the sensor overview.
        /// </summary>
        /// <param name="Name"></param>
        public static bool RemoveLiveDisplay(string Name)
        {
            // Removes the first live display with that name and every parameter display inside it.
            return RemoveElement("FenveRiaResources/LiveDisplays/LiveDisplay[@DisplayName=" + XPathLiteral(Name) + "]");
        }

        /// <summary>
        /// Renames a specified live sensor display in the Resources.xml file.
        /// </summary>
        /// <param name="OldName"></param>
        /// <param name="NewName"></param>
        public static bool RenameLiveDisplay(string OldName, string NewName)
        {
            XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
            resourceXml.Load(fenveRiaResources);

            XmlNode node = resourceXml.SelectSingleNode("FenveRiaResources/LiveDisplays/LiveDisplay[@DisplayName=" + XPathLiteral(OldName) + "]");
            if (node != null)
            {
                // NewName is written without checking whether another live display already uses
                // it.
                node.Attributes["DisplayName"].Value = NewName;
                resourceXml.Save(fenveRiaResources);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Saves the initial constructor parameters of a SensorParameterViewModel object to the Resources.xml document.
        /// </summary>
        /// <param name="modelToSerialize">The model to save the parameters of.</param>
        /// <param name="navItem">The navigation tree item that generated the model. Only used for the log group and display type.</param>
        public static bool AddSensorParamterViewModel(Dalvevio.WPF.Controls.ViewModels.FrontPageDisplay.SensorParameterViewModel modelToSerialize, NavigationSensorDisplayTreeViewItem navItem, HydroLink connection, string LiveDisplayName)
        {
            XmlDocument resourceXml = new XmlDocument() { XmlResolver = null };
            resourceXml.Load(fenveRiaResources);

            //find the parent node of the live display to save this new sensor node to.
            XmlNode node = resourceXml.SelectSingleNode("FenveRiaResources/LiveDisplays/LiveDisplay[@DisplayName=" + XPathLiteral(LiveDisplayName) + "]");
            // Returns false, writing nothing, when the live display does not exist.
            if (node != null)
            {
                XmlElement display = resourceXml.CreateElement("ParameterDisplay");
                display.SetAttribute("WorkspaceID", modelToSerialize.WorkspaceID.ToString());

                XmlElement _InterfaceType = resourceXml.CreateElement("InterfaceType");
                XmlElement _EndPointAddress = resourceXml.CreateElement("EndPointAddress");
                XmlElement _BaudRate = resourceXml.CreateElement("BaudRate");
                _InterfaceType.InnerText = connection.ChannelType.ToString();
                _EndPointAddress.InnerText = connection.ChannelAddress;
                _BaudRate.InnerText = connection.ChannelBaudRate.ToString();

                XmlElement _SensorID = resourceXml.CreateElement("SensorID");
                XmlElement _SensorAddress = resourceXml.CreateElement("SensorAddress");
                _SensorID.InnerText = modelToSerialize.Sensor.ID;
                _SensorAddress.InnerText = modelToSerialize.Sensor.SensorAddress.ToString();

                XmlElement _ParameterName = resourceXml.CreateElement("ParameterName");
                _ParameterName.InnerText = modelToSerialize.BaseParameter;
                XmlElement _LogGroupToDisplay = resourceXml.CreateElement("LogGroupToDisplay");
                // The log group and display type come from the tree item, not from
                // modelToSerialize.
                _LogGroupToDisplay.InnerText = navItem.LogGroupToDisplay.ToString();
                XmlElement _LiveParameterTypeToDisplay = resourceXml.CreateElement("LiveParameterTypeToDisplay");
                _LiveParameterTypeToDisplay.InnerText = navItem.TypeOfDisplay.ToString();

                display.AppendChild(_InterfaceType);
                display.AppendChild(_EndPointAddress);
                display.AppendChild(_BaudRate);
                display.AppendChild(_SensorID);
                display.AppendChild(_SensorAddress);
                display.AppendChild(_ParameterName);
                display.AppendChild(_LogGroupToDisplay);
                display.AppendChild(_LiveParameterTypeToDisplay);
                // No duplicate check is made on WorkspaceID. Removal uses only the first match.
                node.AppendChild(display);
                resourceXml.Save(fenveRiaResources);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes a specified sensor parameter from a live display in the Resources.xml file
        /// </summary>
        /// <param name="WorkspaceID"></param>
        /// <param name="LiveDisplayName"></param>
        public static bool RemoveSensorParameterViewModel(Guid WorkspaceID, string LiveDisplayName)
        {
            // Both the display name and the WorkspaceID must match. Only the first matching
            // parameter display is removed.
            return RemoveElement("FenveRiaResources/LiveDisplays/LiveDisplay[@DisplayName=" + XPathLiteral(LiveDisplayName) + "]/ParameterDisplay[@WorkspaceID='" + WorkspaceID.ToString() + "']");
        }

        /// <summary>
        /// Gets the sensor parameters of all live sensor displays.
        /// </summary>
        /// <returns></returns>
        public static List<SensorParameterXML> GetLiveDisplaySensorParameters()
        {
            try{
                List<SensorParameterXML> Sensors = new List<SensorParameterXML>();
                XmlDocument Resources = new XmlDocument() { XmlResolver = null };
                Resources.Load(fenveRiaResources);
                // A missing LiveDisplays container makes this throw, and the catch returns an
                // empty list. One malformed entry also empties the whole result.
                foreach (XmlNode node in Resources.SelectSingleNode("FenveRiaResources/LiveDisplays").ChildNodes)
                {
                    foreach (XmlNode paramdisplay in node.ChildNodes)
                    {
                        SensorParameterXML display = new SensorParameterXML()
                        {
                            LiveDisplayName = node.Attributes["DisplayName"].Value,
                            WorkspaceID = Guid.Parse(paramdisplay.Attributes["WorkspaceID"].Value),
                            InterfaceType = (HydroLink.IfaceType)Enum.Parse(typeof(HydroLink.IfaceType), paramdisplay.SelectSingleNode("InterfaceType").InnerText),
                            EndpointAddress = paramdisplay.SelectSingleNode("EndPointAddress").InnerText,
                            BaudRate = (HydroLink.BaudRate)Enum.Parse(typeof(HydroLink.BaudRate), paramdisplay.SelectSingleNode("BaudRate").InnerText),
                            SensorID = paramdisplay.SelectSingleNode("SensorID").InnerText,
                            SensorAddress = Convert.ToInt32(paramdisplay.SelectSingleNode("SensorAddress").InnerText),
                            ParameterName = paramdisplay.SelectSingleNode("ParameterName").InnerText,
                            LogGroupToDisplay = (LogGroup)Enum.Parse(typeof(LogGroup), paramdisplay.SelectSingleNode("LogGroupToDisplay").InnerText),
                            LiveParameterTypeToDisplay = (LiveParameterType)Enum.Parse(typeof(LiveParameterType), paramdisplay.SelectSingleNode("LiveParameterTypeToDisplay").InnerText)
                        };
                        Sensors.Add(display);
                    }
                }
                return Sensors; 
            }
            catch { return new List<SensorParameterXML>(); }
        }

        /// <summary>
        /// Gets a live sensor display given a specified name.
        /// </summary>
        /// <param name="Name">The name of the live sensor display to retreive.</param>
        public static List<SensorParameterXML> GetLiveSensorDisplay(string Name)
        {
            List<SensorParameterXML> Sensors = new List<SensorParameterXML>();
            XmlDocument Resources = new XmlDocument() { XmlResolver = null };
            Resources.Load(fenveRiaResources);
            // No try block here. If the display does not exist, node is null and the loop throws
            // to the caller. Unparsable entries throw as well.
            XmlNode node = Resources.SelectSingleNode("/FenveRiaResources/LiveDisplays/LiveDisplay[@DisplayName=" + XPathLiteral(Name) + "]");
            
            foreach( XmlNode paramdisplay in node.ChildNodes )
            {
                SensorParameterXML display = new SensorParameterXML()
                {
                    LiveDisplayName = node.Attributes["DisplayName"].Value,
                    WorkspaceID = Guid.Parse(paramdisplay.Attributes["WorkspaceID"].Value),
                    InterfaceType = (HydroLink.IfaceType)Enum.Parse(typeof(HydroLink.IfaceType), paramdisplay.SelectSingleNode("InterfaceType").InnerText),
                    EndpointAddress = paramdisplay.SelectSingleNode("EndPointAddress").InnerText,
                    BaudRate = (HydroLink.BaudRate)Enum.Parse(typeof(HydroLink.BaudRate), paramdisplay.SelectSingleNode("BaudRate").InnerText),
                    SensorID = paramdisplay.SelectSingleNode("SensorID").InnerText,
                    SensorAddress = Convert.ToInt32(paramdisplay.SelectSingleNode("SensorAddress").InnerText),
                    ParameterName = paramdisplay.SelectSingleNode("ParameterName").InnerText,
                    LogGroupToDisplay = (LogGroup)Enum.Parse(typeof(LogGroup), paramdisplay.SelectSingleNode("LogGroupToDisplay").InnerText),
                    LiveParameterTypeToDisplay = (LiveParameterType)Enum.Parse(typeof(LiveParameterType), paramdisplay.SelectSingleNode("LiveParameterTypeToDisplay").InnerText)
                };
                Sensors.Add(display);
            }
            return Sensors; 
        }

		#endregion
    }

}
