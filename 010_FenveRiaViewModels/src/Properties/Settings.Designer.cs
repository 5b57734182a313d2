namespace FenveRia.ViewModels.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("localhost")]
        public string ServiceAddress {
            get {
                return ((string)(this["ServiceAddress"]));
            }
            set {
                this["ServiceAddress"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8770")]
        public int DatabaseConnectionPort {
            get {
                return ((int)(this["DatabaseConnectionPort"]));
            }
            set {
                this["DatabaseConnectionPort"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DalvevioTest")]
        public string DatabaseDNSIdentity {
            get {
                return ((string)(this["DatabaseDNSIdentity"]));
            }
            set {
                this["DatabaseDNSIdentity"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BasicHttpConnection")]
        public global::FenveRia.ViewModels.Helpers.LocalConnectionEndpointType DatabaseLocalConnectionType {
            get {
                return ((global::FenveRia.ViewModels.Helpers.LocalConnectionEndpointType)(this["DatabaseLocalConnectionType"]));
            }
            set {
                this["DatabaseLocalConnectionType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8775")]
        public int ConfigurationServicePort {
            get {
                return ((int)(this["ConfigurationServicePort"]));
            }
            set {
                this["ConfigurationServicePort"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DalvevioTest")]
        public string ConfigurationServiceDNSIdentity {
            get {
                return ((string)(this["ConfigurationServiceDNSIdentity"]));
            }
            set {
                this["ConfigurationServiceDNSIdentity"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DalvevioTest")]
        public string DNSIdentity {
            get {
                return ((string)(this["DNSIdentity"]));
            }
            set {
                this["DNSIdentity"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BasicHttpConnection")]
        public global::FenveRia.ViewModels.Helpers.LocalConnectionEndpointType LocalConnectionType {
            get {
                return ((global::FenveRia.ViewModels.Helpers.LocalConnectionEndpointType)(this["LocalConnectionType"]));
            }
            set {
                this["LocalConnectionType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8732")]
        public int LocalConnectionNetworkDiscoveryPort {
            get {
                return ((int)(this["LocalConnectionNetworkDiscoveryPort"]));
            }
            set {
                this["LocalConnectionNetworkDiscoveryPort"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8733")]
        public int LocalConnectionSensorCommsPort {
            get {
                return ((int)(this["LocalConnectionSensorCommsPort"]));
            }
            set {
                this["LocalConnectionSensorCommsPort"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableRemoteSites {
            get {
                return ((bool)(this["EnableRemoteSites"]));
            }
            set {
                this["EnableRemoteSites"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PersistLiveDisplay {
            get {
                return ((bool)(this["PersistLiveDisplay"]));
            }
            set {
                this["PersistLiveDisplay"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int GraphLineThickness {
            get {
                return ((int)(this["GraphLineThickness"]));
            }
            set {
                this["GraphLineThickness"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en")]
        public global::FenveRia.ViewModels.Database.Language UserLanguage {
            get {
                return ((global::FenveRia.ViewModels.Database.Language)(this["UserLanguage"]));
            }
            set {
                this["UserLanguage"] = value;
            }
        }
    }
}
