namespace BelraBex.Properties {
    
    
    // The addresses of the web services the business classes post to. The defaults point at this
    // machine; the applicationSettings section BelraBex.Properties.Settings of the program's .config
    // file overrides them.
    internal sealed partial class Settings {
        
        /// <summary>The accounting web API (TaxType/Save, TaxInvoice/Save, Allocation/Save, AccountCategory/Get...).</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8561/api/")]
        public string AccountingApiUrl {
            get {
                return ((string)(this["AccountingApiUrl"]));
            }
        }
        
        /// <summary>The tablet POS integration API (payments, accounts).</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8562/integration/1/")]
        public string TabletPOSUrl {
            get {
                return ((string)(this["TabletPOSUrl"]));
            }
        }
    }
}
