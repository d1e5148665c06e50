/*
 * Three application-scoped service addresses are read through one shared settings instance. Each
 * property looks its value up by name in the ApplicationSettingsBase indexer, which answers with
 * the value from the .config file or, when that is absent, the DefaultSettingValue on the
 * attribute.
 */
namespace Everlytic.Properties {
    
    
    /// <summary>
    /// The addresses of the mailing services. The defaults point at this machine; the
    /// applicationSettings section Everlytic.Properties.Settings of the program's .config file
    /// overrides them. ActiveCampaignBaseUrl takes the account name as {0}.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the instance so that indexer reads from several threads are
        /// serialized through one lock; Default always hands back this same wrapper.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Application scope gives the property no setter, so the value can only change by editing
        /// the .config file and restarting.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8551/api/2.0/")]
        public string EverlyticBaseUrl {
            get {
                // The indexer key must match the property name exactly, or the lookup fails
                // instead of returning the setting.
                return ((string)(this["EverlyticBaseUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8552/{0}/api/3")]
        public string ActiveCampaignBaseUrl {
            get {
                return ((string)(this["ActiveCampaignBaseUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8553/api_rest/datavault/import")]
        public string TorqueUrl {
            // Unlike the two base addresses, this is the complete import endpoint and has no
            // placeholder to fill.
            get {
                return ((string)(this["TorqueUrl"]));
            }
        }
    }
}
