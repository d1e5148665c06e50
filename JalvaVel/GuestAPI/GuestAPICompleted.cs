// The delegates and event-argument classes of the GuestAPI proxy's asynchronous operations, in the form wsdl.exe
// gives them (one pair per *OperationCompleted field; a void operation's event takes AsyncCompletedEventArgs).
// Written one to a line from the operations in GuestAPI.cs; typed properties where the operation is declared.
namespace JalvaVel.GuestAPI {
    /// <summary>
    /// Operations with no return value get no derived event class; a handler sees only the Error,
    /// Cancelled and UserState that AsyncCompletedEventArgs carries.
    /// </summary>
    public delegate void RequestCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    /// <summary>
    /// SaveRemark is another void operation, so its handler has no typed result to read.
    /// </summary>
    public delegate void SaveRemarkCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    /// <summary>
    /// SaveNewPayment likewise completes with plain event arguments and no Result property.
    /// </summary>
    public delegate void SaveNewPaymentCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    /// <summary>
    /// Result casts Get(0) to bool and outDataBuffer casts Get(1) to byte[], result first and out
    /// value second; if Get(0) returns null the unboxing throws a NullReferenceException, while a
    /// null from Get(1) reaches the caller as null.
    /// </summary>
    public delegate void DownloadRequestsCompletedEventHandler(object sender, DownloadRequestsCompletedEventArgs e);
    public partial class DownloadRequestsCompletedEventArgs : SoapCompletedEventArgs { internal DownloadRequestsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } public bool Result { get { return ((bool)(this.Get(0))); } } public byte[] outDataBuffer { get { return ((byte[])(this.Get(1))); } } }
    /// <summary>
    /// SaveResponse returns only a bool, so its arguments expose just Result, taken from Get(0).
    /// </summary>
    public delegate void SaveResponseCompletedEventHandler(object sender, SaveResponseCompletedEventArgs e);
    public partial class SaveResponseCompletedEventArgs : SoapCompletedEventArgs { internal SaveResponseCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } public bool Result { get { return ((bool)(this.Get(0))); } } }
    /// <summary>
    /// The event argument constructors are internal, so only this assembly creates instances;
    /// handlers elsewhere can read them but not build them.
    /// </summary>
    public delegate void RemoveRequestCompletedEventHandler(object sender, RemoveRequestCompletedEventArgs e);
    public partial class RemoveRequestCompletedEventArgs : SoapCompletedEventArgs { internal RemoveRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } public bool Result { get { return ((bool)(this.Get(0))); } } }
    /// <summary>
    /// GetGuestRegSetupInfo pairs with plain event arguments, although
    /// DownloadGuestRegistrationSetupInfo below returns a result and a buffer; the two are separate
    /// operations with separate handler types.
    /// </summary>
    public delegate void GetGuestRegSetupInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    /// <summary>
    /// Like the other void operations, SaveGuestsRegistration completes with no typed result to
    /// read.
    /// </summary>
    public delegate void SaveGuestsRegistrationCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    /// <summary>
    /// RemoveGuestRegistrationForm reports its outcome as a bool in Result, read from slot 0.
    /// </summary>
    public delegate void RemoveGuestRegistrationFormCompletedEventHandler(object sender, RemoveGuestRegistrationFormCompletedEventArgs e);
    public partial class RemoveGuestRegistrationFormCompletedEventArgs : SoapCompletedEventArgs { internal RemoveGuestRegistrationFormCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } public bool Result { get { return ((bool)(this.Get(0))); } } }
    /// <summary>
    /// Both download operations that follow return a bool plus the data as bytes, so their argument
    /// classes have outDataBuffer from Get(1) beside Result.
    /// </summary>
    public delegate void DownloadGuestRegistrationSetupInfoCompletedEventHandler(object sender, DownloadGuestRegistrationSetupInfoCompletedEventArgs e);
    public partial class DownloadGuestRegistrationSetupInfoCompletedEventArgs : SoapCompletedEventArgs { internal DownloadGuestRegistrationSetupInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } public bool Result { get { return ((bool)(this.Get(0))); } } public byte[] outDataBuffer { get { return ((byte[])(this.Get(1))); } } }
    /// <summary>
    /// SaveGuestRegistrationSetupInfo exposes only the bool Result.
    /// </summary>
    public delegate void SaveGuestRegistrationSetupInfoCompletedEventHandler(object sender, SaveGuestRegistrationSetupInfoCompletedEventArgs e);
    public partial class SaveGuestRegistrationSetupInfoCompletedEventArgs : SoapCompletedEventArgs { internal SaveGuestRegistrationSetupInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } public bool Result { get { return ((bool)(this.Get(0))); } } }
    /// <summary>
    /// DownloadGuestRegistrationForms has the same two-value shape as the other downloads: Result
    /// first, outDataBuffer second.
    /// </summary>
    public delegate void DownloadGuestRegistrationFormsCompletedEventHandler(object sender, DownloadGuestRegistrationFormsCompletedEventArgs e);
    public partial class DownloadGuestRegistrationFormsCompletedEventArgs : SoapCompletedEventArgs { internal DownloadGuestRegistrationFormsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } public bool Result { get { return ((bool)(this.Get(0))); } } public byte[] outDataBuffer { get { return ((byte[])(this.Get(1))); } } }
    /// <summary>
    /// WriteLog gives no result, so its completion only signals that the call ended, failed or was
    /// cancelled.
    /// </summary>
    public delegate void WriteLogCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    /// <summary>
    /// SaveBackupRequest returns a bool, exposed as Result from Get(0).
    /// </summary>
    public delegate void SaveBackupRequestCompletedEventHandler(object sender, SaveBackupRequestCompletedEventArgs e);
    public partial class SaveBackupRequestCompletedEventArgs : SoapCompletedEventArgs { internal SaveBackupRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } public bool Result { get { return ((bool)(this.Get(0))); } } }
}
