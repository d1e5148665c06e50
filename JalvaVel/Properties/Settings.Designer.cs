namespace JalvaVel.Properties {
    
    
    /// <summary>
    /// The addresses of the SOAP services (PMS2WEB, LANBERIX, GuestAPI) and the host whose name lookup tells that
    /// the internet is there (SdlDB.IsConnectedToInternet). The defaults point at this machine; the
    /// applicationSettings section JalvaVel.Properties.Settings of the program's .config file overrides them.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8541/crs/PMS2WEB.asmx")]
        public string JalvaVel_PMS2WEB_PMS2WEB {
            get {
                return ((string)(this["JalvaVel_PMS2WEB_PMS2WEB"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8542/LanbeRix/LanbeRix.asmx")]
        public string JalvaVel_LANBERIX_LANBERIX {
            get {
                return ((string)(this["JalvaVel_LANBERIX_LANBERIX"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8543/GuestAPI/GuestAPI.asmx")]
        public string JalvaVel_GuestAPI_GuestAPI {
            get {
                return ((string)(this["JalvaVel_GuestAPI_GuestAPI"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1")]
        public string InternetCheckHost {
            get {
                return ((string)(this["InternetCheckHost"]));
            }
        }
    }
}
