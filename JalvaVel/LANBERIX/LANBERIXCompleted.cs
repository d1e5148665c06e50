// The delegates and event-argument classes of the LANBERIX proxy's asynchronous operations, in the form wsdl.exe
// gives them (one pair per *OperationCompleted field; a void operation's event takes AsyncCompletedEventArgs).
// Written one to a line from the operations in LANBERIX.cs; typed properties where the operation is declared.
namespace JalvaVel.LANBERIX {
    /// <summary>
    /// Declares, for each asynchronous service operation, a handler delegate and a matching
    /// event-argument class, so that a caller can subscribe to that operation's completion and
    /// receive its outcome. Every argument class takes the raw result array, any exception, a
    /// cancelled flag and the caller's user state, and hands all four unchanged to
    /// SoapCompletedEventArgs without keeping fields of its own. The classes are partial and their
    /// constructors internal, so only code in this assembly creates them, and other parts of the
    /// same class can add members. GetePayIdWeb alone has no class and passes
    /// System.ComponentModel.AsyncCompletedEventArgs instead. No type here calls another; each
    /// delegate is tied to its class only through the type of its second parameter.
    /// </summary>
    public delegate void IsAgentCompletedEventHandler(object sender, IsAgentCompletedEventArgs e);
    public partial class IsAgentCompletedEventArgs : SoapCompletedEventArgs { internal IsAgentCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadUserStatuses gets its own delegate type even though its shape matches IsAgent's. C#
    /// delegate types are nominal, so an IsAgentCompletedEventHandler instance cannot be stored in
    /// a LoadUserStatusesCompletedEventHandler variable without wrapping it in a new delegate.
    /// </summary>
    public delegate void LoadUserStatusesCompletedEventHandler(object sender, LoadUserStatusesCompletedEventArgs e);
    public partial class LoadUserStatusesCompletedEventArgs : SoapCompletedEventArgs { internal LoadUserStatusesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// A method declared as void H(object sender, SoapCompletedEventArgs e) can still be bound to
    /// TicketsReportCompletedEventHandler, because method group conversion accepts a parameter of a
    /// base type. Such a shared handler sees only base-class members, not members that another part
    /// adds to TicketsReportCompletedEventArgs.
    /// </summary>
    public delegate void TicketsReportCompletedEventHandler(object sender, TicketsReportCompletedEventArgs e);
    public partial class TicketsReportCompletedEventArgs : SoapCompletedEventArgs { internal TicketsReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SRSReportCompletedEventArgs has an internal constructor. Code in another assembly, such as a
    /// separate test project, can receive and read these args but cannot construct one.
    /// </summary>
    public delegate void SRSReportCompletedEventHandler(object sender, SRSReportCompletedEventArgs e);
    public partial class SRSReportCompletedEventArgs : SoapCompletedEventArgs { internal SRSReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// The constructor hands values to the base in the order results, exception, cancelled,
    /// userState. InvoiceReportCompletedEventArgs stores none of them itself, so what the base
    /// keeps is all a handler of this event can read.
    /// </summary>
    public delegate void InvoiceReportCompletedEventHandler(object sender, InvoiceReportCompletedEventArgs e);
    public partial class InvoiceReportCompletedEventArgs : SoapCompletedEventArgs { internal InvoiceReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// AccountReportCompletedEventHandler returns void. When several handlers are combined on one
    /// event, each runs in turn with the same sender and the same AccountReportCompletedEventArgs
    /// instance, and no return value is gathered.
    /// </summary>
    public delegate void AccountReportCompletedEventHandler(object sender, AccountReportCompletedEventArgs e);
    public partial class AccountReportCompletedEventArgs : SoapCompletedEventArgs { internal AccountReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// ProductsSalesReportCompletedEventArgs is a class, so every handler in a combined invocation
    /// list receives the same object reference rather than its own copy.
    /// </summary>
    public delegate void ProductsSalesReportCompletedEventHandler(object sender, ProductsSalesReportCompletedEventArgs e);
    public partial class ProductsSalesReportCompletedEventArgs : SoapCompletedEventArgs { internal ProductsSalesReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// The file has no using directives, so SoapCompletedEventArgs must resolve from
    /// JalvaVel.LANBERIX, JalvaVel or the global namespace. For the same reason System.Exception is
    /// spelled out in full in ClientByDateReport's constructor and in every other one.
    /// </summary>
    public delegate void ClientByDateReportCompletedEventHandler(object sender, ClientByDateReportCompletedEventArgs e);
    public partial class ClientByDateReportCompletedEventArgs : SoapCompletedEventArgs { internal ClientByDateReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// Both type names keep the operation name's capitalisation exactly. C# is case-sensitive, so
    /// any reference spelled with a different case would name a type that is not declared here.
    /// </summary>
    public delegate void GetClientsActiveIXVIZOProductsCompletedEventHandler(object sender, GetClientsActiveIXVIZOProductsCompletedEventArgs e);
    public partial class GetClientsActiveIXVIZOProductsCompletedEventArgs : SoapCompletedEventArgs { internal GetClientsActiveIXVIZOProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// Every other declaration of GetProductsForSerialCompletedEventArgs must be marked partial and
    /// sit in the same assembly and namespace. If another part names a base class, it has to be
    /// SoapCompletedEventArgs, or the parts will not compile together.
    /// </summary>
    public delegate void GetProductsForSerialCompletedEventHandler(object sender, GetProductsForSerialCompletedEventArgs e);
    public partial class GetProductsForSerialCompletedEventArgs : SoapCompletedEventArgs { internal GetProductsForSerialCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// The results parameter is an object[] that reaches the base as the same array reference this
    /// constructor was given. This class neither copies nor inspects it, so the layout of
    /// GetClientsWCFConnectionString's results depends only on the code that packs the array.
    /// </summary>
    public delegate void GetClientsWCFConnectionStringCompletedEventHandler(object sender, GetClientsWCFConnectionStringCompletedEventArgs e);
    public partial class GetClientsWCFConnectionStringCompletedEventArgs : SoapCompletedEventArgs { internal GetClientsWCFConnectionStringCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetClientBackupsFileNames and the GetClientBackupsFileDetails pair below are unrelated
    /// types. Neither args class derives from the other, so a handler whose second parameter is one
    /// of them cannot be bound to the other delegate.
    /// </summary>
    public delegate void GetClientBackupsFileNamesCompletedEventHandler(object sender, GetClientBackupsFileNamesCompletedEventArgs e);
    public partial class GetClientBackupsFileNamesCompletedEventArgs : SoapCompletedEventArgs { internal GetClientBackupsFileNamesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void GetClientBackupsFileDetailsCompletedEventHandler(object sender, GetClientBackupsFileDetailsCompletedEventArgs e);
    public partial class GetClientBackupsFileDetailsCompletedEventArgs : SoapCompletedEventArgs { internal GetClientBackupsFileDetailsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// Nothing here validates the four values. A null exception, a false cancelled flag, or a null
    /// or empty results array are all forwarded to the base for GetLatestClientBackupDetails
    /// exactly as given.
    /// </summary>
    public delegate void GetLatestClientBackupDetailsCompletedEventHandler(object sender, GetLatestClientBackupDetailsCompletedEventArgs e);
    public partial class GetLatestClientBackupDetailsCompletedEventArgs : SoapCompletedEventArgs { internal GetLatestClientBackupDetailsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// The userState object is forwarded to the base untouched and is not kept anywhere else in
    /// this class. Any matching of a GetClientDocumentation completion to the call that started it
    /// has to go through what the base stores.
    /// </summary>
    public delegate void GetClientDocumentationCompletedEventHandler(object sender, GetClientDocumentationCompletedEventArgs e);
    public partial class GetClientDocumentationCompletedEventArgs : SoapCompletedEventArgs { internal GetClientDocumentationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveTicketWeb and the SaveTicket pair further down have identical shapes but are separate
    /// types. To use one handler for both, convert the method group to each delegate type; an
    /// existing SaveTicketWeb delegate instance will not convert to the other.
    /// </summary>
    public delegate void SaveTicketWebCompletedEventHandler(object sender, SaveTicketWebCompletedEventArgs e);
    public partial class SaveTicketWebCompletedEventArgs : SoapCompletedEventArgs { internal SaveTicketWebCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadTicketContactMethods and LoadContactMethodsCache further down have separate delegate and
    /// args types. Adding members to one args class through another partial part leaves the other
    /// unchanged.
    /// </summary>
    public delegate void LoadTicketContactMethodsCompletedEventHandler(object sender, LoadTicketContactMethodsCompletedEventArgs e);
    public partial class LoadTicketContactMethodsCompletedEventArgs : SoapCompletedEventArgs { internal LoadTicketContactMethodsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadTicketStatuses and LoadTicketStatusesCache further down are unrelated to the compiler.
    /// Subscribing to one event with the other's delegate type is a compile error, not a runtime
    /// mismatch.
    /// </summary>
    public delegate void LoadTicketStatusesCompletedEventHandler(object sender, LoadTicketStatusesCompletedEventArgs e);
    public partial class LoadTicketStatusesCompletedEventArgs : SoapCompletedEventArgs { internal LoadTicketStatusesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// One method can serve both LoadTicketPriorities and LoadTicketPrioritiesCache only if its
    /// second parameter accepts both args types, for example SoapCompletedEventArgs, because
    /// neither args class derives from the other.
    /// </summary>
    public delegate void LoadTicketPrioritiesCompletedEventHandler(object sender, LoadTicketPrioritiesCompletedEventArgs e);
    public partial class LoadTicketPrioritiesCompletedEventArgs : SoapCompletedEventArgs { internal LoadTicketPrioritiesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetUserWeb is separate from the GetUser and LoadUser pairs further down. Each pair has its
    /// own args type, so a handler typed for GetUserWebCompletedEventArgs binds only to this
    /// delegate.
    /// </summary>
    public delegate void GetUserWebCompletedEventHandler(object sender, GetUserWebCompletedEventArgs e);
    public partial class GetUserWebCompletedEventArgs : SoapCompletedEventArgs { internal GetUserWebCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveUserWeb, SaveUser and SaveUserAreas are three unrelated handler types. Renaming any one
    /// of them requires updating every place that names it, because no alias links them.
    /// </summary>
    public delegate void SaveUserWebCompletedEventHandler(object sender, SaveUserWebCompletedEventArgs e);
    public partial class SaveUserWebCompletedEventArgs : SoapCompletedEventArgs { internal SaveUserWebCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveUserProfilePicCompletedEventArgs follows the same four-argument constructor as the rest.
    /// The results array is forwarded whatever its length, including zero.
    /// </summary>
    public delegate void SaveUserProfilePicCompletedEventHandler(object sender, SaveUserProfilePicCompletedEventArgs e);
    public partial class SaveUserProfilePicCompletedEventArgs : SoapCompletedEventArgs { internal SaveUserProfilePicCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// DeleteLead's args class still receives a results array like every other class here. This
    /// class does not make the array empty or null for delete operations.
    /// </summary>
    public delegate void DeleteLeadCompletedEventHandler(object sender, DeleteLeadCompletedEventArgs e);
    public partial class DeleteLeadCompletedEventArgs : SoapCompletedEventArgs { internal DeleteLeadCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// DeleteAction and the DeleteProspectAction pair that follows are distinct. A handler written
    /// for DeleteActionCompletedEventArgs cannot be attached to the DeleteProspectAction delegate.
    /// </summary>
    public delegate void DeleteActionCompletedEventHandler(object sender, DeleteActionCompletedEventArgs e);
    public partial class DeleteActionCompletedEventArgs : SoapCompletedEventArgs { internal DeleteActionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// DeleteProspectActionCompletedEventArgs passes its cancelled flag straight to the base. The
    /// class never combines it with the exception argument, so both may arrive set at once.
    /// </summary>
    public delegate void DeleteProspectActionCompletedEventHandler(object sender, DeleteProspectActionCompletedEventArgs e);
    public partial class DeleteProspectActionCompletedEventArgs : SoapCompletedEventArgs { internal DeleteProspectActionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadContactTypes and LoadContactTypesCache further down share a shape only. C# gives no
    /// implicit conversion between the two delegate types, and none between the two args types.
    /// </summary>
    public delegate void LoadContactTypesCompletedEventHandler(object sender, LoadContactTypesCompletedEventArgs e);
    public partial class LoadContactTypesCompletedEventArgs : SoapCompletedEventArgs { internal LoadContactTypesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveMessageWeb is one of several message-saving pairs, along with SaveProspectMessageWeb,
    /// SaveMessage, SaveProspectMessage and SaveMessages. Each needs its own subscription with its
    /// own delegate type.
    /// </summary>
    public delegate void SaveMessageWebCompletedEventHandler(object sender, SaveMessageWebCompletedEventArgs e);
    public partial class SaveMessageWebCompletedEventArgs : SoapCompletedEventArgs { internal SaveMessageWebCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveProductLeadCompletedEventArgs is internal to construct and public to read. Handlers
    /// anywhere can inspect an instance, but only this assembly can create one.
    /// </summary>
    public delegate void SaveProductLeadCompletedEventHandler(object sender, SaveProductLeadCompletedEventArgs e);
    public partial class SaveProductLeadCompletedEventArgs : SoapCompletedEventArgs { internal SaveProductLeadCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveProspectMessageWeb keeps its own pair even though SaveMessageWeb has the same signature
    /// two lines above. Merging the two would change the public type names that callers reference.
    /// </summary>
    public delegate void SaveProspectMessageWebCompletedEventHandler(object sender, SaveProspectMessageWebCompletedEventArgs e);
    public partial class SaveProspectMessageWebCompletedEventArgs : SoapCompletedEventArgs { internal SaveProspectMessageWebCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadActions and the LoadProspectActions pair that follows are separate. One shared handler
    /// can serve both only if its second parameter is declared as SoapCompletedEventArgs or a base
    /// type of it.
    /// </summary>
    public delegate void LoadActionsCompletedEventHandler(object sender, LoadActionsCompletedEventArgs e);
    public partial class LoadActionsCompletedEventArgs : SoapCompletedEventArgs { internal LoadActionsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadProspectActionsCompletedEventHandler(object sender, LoadProspectActionsCompletedEventArgs e);
    public partial class LoadProspectActionsCompletedEventArgs : SoapCompletedEventArgs { internal LoadProspectActionsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetSerialCompletedEventArgs adds no state of its own. Whatever GetSerial returns can only be
    /// reached through the results array that the base receives.
    /// </summary>
    public delegate void GetSerialCompletedEventHandler(object sender, GetSerialCompletedEventArgs e);
    public partial class GetSerialCompletedEventArgs : SoapCompletedEventArgs { internal GetSerialCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadAllUsers and LoadUsersCache further down are distinct pairs. A handler that declares
    /// LoadAllUsersCompletedEventArgs as its second parameter binds only to this delegate.
    /// </summary>
    public delegate void LoadAllUsersCompletedEventHandler(object sender, LoadAllUsersCompletedEventArgs e);
    public partial class LoadAllUsersCompletedEventArgs : SoapCompletedEventArgs { internal LoadAllUsersCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadUserSupportAreas, LoadSupportAreas, LoadSupportAreasCache, LoadSupportArea and
    /// GetSupportArea each have their own pair. Choosing the wrong delegate type for an event is
    /// caught at compile time.
    /// </summary>
    public delegate void LoadUserSupportAreasCompletedEventHandler(object sender, LoadUserSupportAreasCompletedEventArgs e);
    public partial class LoadUserSupportAreasCompletedEventArgs : SoapCompletedEventArgs { internal LoadUserSupportAreasCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadSupportAreasCompletedEventHandler(object sender, LoadSupportAreasCompletedEventArgs e);
    public partial class LoadSupportAreasCompletedEventArgs : SoapCompletedEventArgs { internal LoadSupportAreasCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadAllTickets, LoadTickets and LoadTicket are three unrelated pairs. Adding a typed
    /// property to one args class through another partial part does not make it available on the
    /// others.
    /// </summary>
    public delegate void LoadAllTicketsCompletedEventHandler(object sender, LoadAllTicketsCompletedEventArgs e);
    public partial class LoadAllTicketsCompletedEventArgs : SoapCompletedEventArgs { internal LoadAllTicketsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetSupportAreaCompletedEventArgs forwards userState unchanged. The class keeps no reference
    /// to it, so keeping it alive is left to the base.
    /// </summary>
    public delegate void GetSupportAreaCompletedEventHandler(object sender, GetSupportAreaCompletedEventArgs e);
    public partial class GetSupportAreaCompletedEventArgs : SoapCompletedEventArgs { internal GetSupportAreaCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetUserDetailsWeb follows the same pattern. The sender parameter is typed object, so a
    /// handler has to cast it to use anything beyond object's members.
    /// </summary>
    public delegate void GetUserDetailsWebCompletedEventHandler(object sender, GetUserDetailsWebCompletedEventArgs e);
    public partial class GetUserDetailsWebCompletedEventArgs : SoapCompletedEventArgs { internal GetUserDetailsWebCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// The four constructor values are the only inputs to LoginAuthenticateCompletedEventArgs.
    /// Nothing here checks them against each other, so an exception and a non-empty results array
    /// can both be passed and both are forwarded.
    /// </summary>
    public delegate void LoginAuthenticateCompletedEventHandler(object sender, LoginAuthenticateCompletedEventArgs e);
    public partial class LoginAuthenticateCompletedEventArgs : SoapCompletedEventArgs { internal LoginAuthenticateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadClientProducts, LoadProspectProducts and the singular LoadProspectProduct further down
    /// are three separate pairs. A method bound to one delegate is not bound to the others.
    /// </summary>
    public delegate void LoadClientProductsCompletedEventHandler(object sender, LoadClientProductsCompletedEventArgs e);
    public partial class LoadClientProductsCompletedEventArgs : SoapCompletedEventArgs { internal LoadClientProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadProspectProductsCompletedEventHandler(object sender, LoadProspectProductsCompletedEventArgs e);
    public partial class LoadProspectProductsCompletedEventArgs : SoapCompletedEventArgs { internal LoadProspectProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadProductLeadsWeb and LoadProductLeads further down share a shape but not a type. A single
    /// handler covering both has to take SoapCompletedEventArgs or a base type of it as its second
    /// parameter.
    /// </summary>
    public delegate void LoadProductLeadsWebCompletedEventHandler(object sender, LoadProductLeadsWebCompletedEventArgs e);
    public partial class LoadProductLeadsWebCompletedEventArgs : SoapCompletedEventArgs { internal LoadProductLeadsWebCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadUserLeadsCompletedEventArgs is partial, so members added in another part become part of
    /// this same type. They are not a subclass, and the internal constructor here still applies to
    /// them.
    /// </summary>
    public delegate void LoadUserLeadsCompletedEventHandler(object sender, LoadUserLeadsCompletedEventArgs e);
    public partial class LoadUserLeadsCompletedEventArgs : SoapCompletedEventArgs { internal LoadUserLeadsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadAllVenues and LoadAllVenuesNames are separate pairs. Because delegate types are nominal,
    /// a LoadAllVenues handler instance cannot be reused for LoadAllVenuesNames without wrapping
    /// it.
    /// </summary>
    public delegate void LoadAllVenuesCompletedEventHandler(object sender, LoadAllVenuesCompletedEventArgs e);
    public partial class LoadAllVenuesCompletedEventArgs : SoapCompletedEventArgs { internal LoadAllVenuesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadAllProductsCompletedEventArgs forwards its arguments in base order. Any typed result
    /// view belongs in another partial part, since this declaration has only the constructor.
    /// </summary>
    public delegate void LoadAllProductsCompletedEventHandler(object sender, LoadAllProductsCompletedEventArgs e);
    public partial class LoadAllProductsCompletedEventArgs : SoapCompletedEventArgs { internal LoadAllProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadAllProspectsCompletedEventHandler is a public delegate, so code in any assembly can
    /// declare handlers of this type. Only the args instances are restricted to this assembly's
    /// construction.
    /// </summary>
    public delegate void LoadAllProspectsCompletedEventHandler(object sender, LoadAllProspectsCompletedEventArgs e);
    public partial class LoadAllProspectsCompletedEventArgs : SoapCompletedEventArgs { internal LoadAllProspectsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadAllVenuesNamesCompletedEventHandler(object sender, LoadAllVenuesNamesCompletedEventArgs e);
    public partial class LoadAllVenuesNamesCompletedEventArgs : SoapCompletedEventArgs { internal LoadAllVenuesNamesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadClientWeb and LoadClient further down are distinct pairs. Code that switches between
    /// them must change both the delegate type it subscribes with and the args type its handler
    /// declares.
    /// </summary>
    public delegate void LoadClientWebCompletedEventHandler(object sender, LoadClientWebCompletedEventArgs e);
    public partial class LoadClientWebCompletedEventArgs : SoapCompletedEventArgs { internal LoadClientWebCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveClientWeb and SaveClient further down are separate types. A handler written for
    /// SaveClientCompletedEventArgs will not convert to SaveClientWebCompletedEventHandler.
    /// </summary>
    public delegate void SaveClientWebCompletedEventHandler(object sender, SaveClientWebCompletedEventArgs e);
    public partial class SaveClientWebCompletedEventArgs : SoapCompletedEventArgs { internal SaveClientWebCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveProspectWeb sits beside SaveProspect further down with the same signature. Each pair
    /// must be kept in step separately if its constructor shape ever changes.
    /// </summary>
    public delegate void SaveProspectWebCompletedEventHandler(object sender, SaveProspectWebCompletedEventArgs e);
    public partial class SaveProspectWebCompletedEventArgs : SoapCompletedEventArgs { internal SaveProspectWebCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveRemarkWeb, SaveRemark, SaveRemarks, SaveProspectRemark and SaveProspectRemarks are five
    /// separate pairs. The singular and plural forms are distinct names to the compiler.
    /// </summary>
    public delegate void SaveRemarkWebCompletedEventHandler(object sender, SaveRemarkWebCompletedEventArgs e);
    public partial class SaveRemarkWebCompletedEventArgs : SoapCompletedEventArgs { internal SaveRemarkWebCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void SaveProspectRemarkCompletedEventHandler(object sender, SaveProspectRemarkCompletedEventArgs e);
    public partial class SaveProspectRemarkCompletedEventArgs : SoapCompletedEventArgs { internal SaveProspectRemarkCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetIncomeSplitClass is separate from LoadIncomeSplit, LoadIncomeSplits, SaveIncomSplits and
    /// GetUserLinkedIncomesplits. No args class among them derives from another.
    /// </summary>
    public delegate void GetIncomeSplitClassCompletedEventHandler(object sender, GetIncomeSplitClassCompletedEventArgs e);
    public partial class GetIncomeSplitClassCompletedEventArgs : SoapCompletedEventArgs { internal GetIncomeSplitClassCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveNewProductWeb, SaveNewProduct, SaveNewProductLead and SaveCreatedProduct each have their
    /// own pair. Subscribing with the wrong delegate type fails to compile.
    /// </summary>
    public delegate void SaveNewProductWebCompletedEventHandler(object sender, SaveNewProductWebCompletedEventArgs e);
    public partial class SaveNewProductWebCompletedEventArgs : SoapCompletedEventArgs { internal SaveNewProductWebCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// VenueAuthorisedForProductWeb is spelled as written in both type names. Any reference to
    /// these types must use that exact spelling.
    /// </summary>
    public delegate void VenueAuthorisedForProductWebCompletedEventHandler(object sender, VenueAuthorisedForProductWebCompletedEventArgs e);
    public partial class VenueAuthorisedForProductWebCompletedEventArgs : SoapCompletedEventArgs { internal VenueAuthorisedForProductWebCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetNextValueCompletedEventArgs takes the results array as given. It does not pick out or
    /// convert a single value, so any typed access must come from another part or from the base.
    /// </summary>
    public delegate void GetNextValueCompletedEventHandler(object sender, GetNextValueCompletedEventArgs e);
    public partial class GetNextValueCompletedEventArgs : SoapCompletedEventArgs { internal GetNextValueCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveTicketCompletedEventArgs has the same internal constructor as SaveTicketWeb's class
    /// above, but the two are unrelated types. Neither can be passed where the other is expected.
    /// </summary>
    public delegate void SaveTicketCompletedEventHandler(object sender, SaveTicketCompletedEventArgs e);
    public partial class SaveTicketCompletedEventArgs : SoapCompletedEventArgs { internal SaveTicketCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveUserAreasCompletedEventHandler returns void. Combined handlers on the event run in order
    /// with the same args object, and an exception thrown by one stops the rest of the invocation
    /// list.
    /// </summary>
    public delegate void SaveUserAreasCompletedEventHandler(object sender, SaveUserAreasCompletedEventArgs e);
    public partial class SaveUserAreasCompletedEventArgs : SoapCompletedEventArgs { internal SaveUserAreasCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// The name SaveIncomSplits, as written, is part of both type names. Renaming it here alone
    /// would leave every other reference pointing at a type that no longer exists.
    /// </summary>
    public delegate void SaveIncomSplitsCompletedEventHandler(object sender, SaveIncomSplitsCompletedEventArgs e);
    public partial class SaveIncomSplitsCompletedEventArgs : SoapCompletedEventArgs { internal SaveIncomSplitsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveRemarksCompletedEventArgs stores nothing itself. Its only job is to give SaveRemarks
    /// completions a distinct type while passing all four values to the base.
    /// </summary>
    public delegate void SaveRemarksCompletedEventHandler(object sender, SaveRemarksCompletedEventArgs e);
    public partial class SaveRemarksCompletedEventArgs : SoapCompletedEventArgs { internal SaveRemarksCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// ConvertProducts and ConvertProspect further down are separate pairs. A handler for
    /// ConvertProductsCompletedEventArgs cannot serve the ConvertProspect delegate.
    /// </summary>
    public delegate void ConvertProductsCompletedEventHandler(object sender, ConvertProductsCompletedEventArgs e);
    public partial class ConvertProductsCompletedEventArgs : SoapCompletedEventArgs { internal ConvertProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveNewProduct is distinct from SaveNewProductWeb above and from SaveNewProductLead below.
    /// Keep the three apart when wiring handlers, because the compiler will reject any mix-up.
    /// </summary>
    public delegate void SaveNewProductCompletedEventHandler(object sender, SaveNewProductCompletedEventArgs e);
    public partial class SaveNewProductCompletedEventArgs : SoapCompletedEventArgs { internal SaveNewProductCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveProspectProductsCompletedEventArgs forwards exception as given. A null there and a
    /// non-null one are both passed through unchanged.
    /// </summary>
    public delegate void SaveProspectProductsCompletedEventHandler(object sender, SaveProspectProductsCompletedEventArgs e);
    public partial class SaveProspectProductsCompletedEventArgs : SoapCompletedEventArgs { internal SaveProspectProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveNewProductLead has its own pair even though SaveProductLead above has the same shape.
    /// Partial members added to one do not appear on the other.
    /// </summary>
    public delegate void SaveNewProductLeadCompletedEventHandler(object sender, SaveNewProductLeadCompletedEventArgs e);
    public partial class SaveNewProductLeadCompletedEventArgs : SoapCompletedEventArgs { internal SaveNewProductLeadCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// UpdateProducts, UpdateProductLeads and UpdateIXVIZOProducts are three unrelated pairs. A
    /// single method can serve all three only through a second parameter of a shared base type such
    /// as SoapCompletedEventArgs.
    /// </summary>
    public delegate void UpdateProductsCompletedEventHandler(object sender, UpdateProductsCompletedEventArgs e);
    public partial class UpdateProductsCompletedEventArgs : SoapCompletedEventArgs { internal UpdateProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void UpdateProductLeadsCompletedEventHandler(object sender, UpdateProductLeadsCompletedEventArgs e);
    public partial class UpdateProductLeadsCompletedEventArgs : SoapCompletedEventArgs { internal UpdateProductLeadsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// UpdateAllowedDevicesCompletedEventArgs follows the standard four-value constructor. The
    /// cancelled flag is a plain bool, so no third state beyond true and false can reach the base.
    /// </summary>
    public delegate void UpdateAllowedDevicesCompletedEventHandler(object sender, UpdateAllowedDevicesCompletedEventArgs e);
    public partial class UpdateAllowedDevicesCompletedEventArgs : SoapCompletedEventArgs { internal UpdateAllowedDevicesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// DeleteProducts, DeleteIXVIZOProducts, DeleteProspectProducts and DeleteProductLeads each get
    /// their own pair. Each needs a handler whose second parameter matches its own args type or a
    /// base of it.
    /// </summary>
    public delegate void DeleteProductsCompletedEventHandler(object sender, DeleteProductsCompletedEventArgs e);
    public partial class DeleteProductsCompletedEventArgs : SoapCompletedEventArgs { internal DeleteProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// DeleteIXVIZOProducts keeps the operation's capitalisation in both names. A case-only
    /// difference would produce a new, separate type in C#.
    /// </summary>
    public delegate void DeleteIXVIZOProductsCompletedEventHandler(object sender, DeleteIXVIZOProductsCompletedEventArgs e);
    public partial class DeleteIXVIZOProductsCompletedEventArgs : SoapCompletedEventArgs { internal DeleteIXVIZOProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void DeleteProspectProductsCompletedEventHandler(object sender, DeleteProspectProductsCompletedEventArgs e);
    public partial class DeleteProspectProductsCompletedEventArgs : SoapCompletedEventArgs { internal DeleteProspectProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void DeleteProductLeadsCompletedEventHandler(object sender, DeleteProductLeadsCompletedEventArgs e);
    public partial class DeleteProductLeadsCompletedEventArgs : SoapCompletedEventArgs { internal DeleteProductLeadsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveCreatedProductCompletedEventArgs is constructed only inside this assembly. Its results
    /// array is handed to the base without a copy.
    /// </summary>
    public delegate void SaveCreatedProductCompletedEventHandler(object sender, SaveCreatedProductCompletedEventArgs e);
    public partial class SaveCreatedProductCompletedEventArgs : SoapCompletedEventArgs { internal SaveCreatedProductCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// UpdateIXVIZOProductsCompletedEventArgs and the UpdateProducts args above do not share a
    /// type. Neither delegate type converts to the other, even though the signatures match.
    /// </summary>
    public delegate void UpdateIXVIZOProductsCompletedEventHandler(object sender, UpdateIXVIZOProductsCompletedEventArgs e);
    public partial class UpdateIXVIZOProductsCompletedEventArgs : SoapCompletedEventArgs { internal UpdateIXVIZOProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveClient differs from SaveClientWeb above only in name, and that is enough to make the two
    /// pairs incompatible delegate and args types.
    /// </summary>
    public delegate void SaveClientCompletedEventHandler(object sender, SaveClientCompletedEventArgs e);
    public partial class SaveClientCompletedEventArgs : SoapCompletedEventArgs { internal SaveClientCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// ConvertProspectCompletedEventArgs passes userState on untouched. That value is the only
    /// thing distinguishing one ConvertProspect call's completion from another's, if the caller set
    /// one.
    /// </summary>
    public delegate void ConvertProspectCompletedEventHandler(object sender, ConvertProspectCompletedEventArgs e);
    public partial class ConvertProspectCompletedEventArgs : SoapCompletedEventArgs { internal ConvertProspectCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveProspect and SaveProspectWeb above are separate pairs. A handler subscribed to one is
    /// not invoked through the other's delegate type.
    /// </summary>
    public delegate void SaveProspectCompletedEventHandler(object sender, SaveProspectCompletedEventArgs e);
    public partial class SaveProspectCompletedEventArgs : SoapCompletedEventArgs { internal SaveProspectCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveRemarkCompletedEventArgs is singular; SaveRemarks above is its plural neighbour. The two
    /// are distinct types despite their near-identical names.
    /// </summary>
    public delegate void SaveRemarkCompletedEventHandler(object sender, SaveRemarkCompletedEventArgs e);
    public partial class SaveRemarkCompletedEventArgs : SoapCompletedEventArgs { internal SaveRemarkCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveProspectRemarks and SaveProspectRemark further up are separate pairs. Code must name the
    /// exact one it means.
    /// </summary>
    public delegate void SaveProspectRemarksCompletedEventHandler(object sender, SaveProspectRemarksCompletedEventArgs e);
    public partial class SaveProspectRemarksCompletedEventArgs : SoapCompletedEventArgs { internal SaveProspectRemarksCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// UpdateClientFromPMS and UpdateClientFromPMS1 on the next pair are two independent sets of
    /// types. Neither derives from or converts to the other, so each needs its own handler wiring.
    /// </summary>
    public delegate void UpdateClientFromPMSCompletedEventHandler(object sender, UpdateClientFromPMSCompletedEventArgs e);
    public partial class UpdateClientFromPMSCompletedEventArgs : SoapCompletedEventArgs { internal UpdateClientFromPMSCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// UpdateClientFromPMS1CompletedEventArgs has the same constructor shape as the previous class.
    /// Changing one pair's shape does not change the other's.
    /// </summary>
    public delegate void UpdateClientFromPMS1CompletedEventHandler(object sender, UpdateClientFromPMS1CompletedEventArgs e);
    public partial class UpdateClientFromPMS1CompletedEventArgs : SoapCompletedEventArgs { internal UpdateClientFromPMS1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetAgentsDetailsCompletedEventArgs forwards all four values without inspection. An empty
    /// results array reaches the base the same way a full one does.
    /// </summary>
    public delegate void GetAgentsDetailsCompletedEventHandler(object sender, GetAgentsDetailsCompletedEventArgs e);
    public partial class GetAgentsDetailsCompletedEventArgs : SoapCompletedEventArgs { internal GetAgentsDetailsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetePayID has a typed args class, while GetePayIdWeb on the next line does not. The two
    /// names also differ in the case of Id, so the compiler treats them as unrelated.
    /// </summary>
    public delegate void GetePayIDCompletedEventHandler(object sender, GetePayIDCompletedEventArgs e);
    public partial class GetePayIDCompletedEventArgs : SoapCompletedEventArgs { internal GetePayIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// A handler here gets only what System.ComponentModel.AsyncCompletedEventArgs offers: Error,
    /// Cancelled and UserState, with no results array. A method whose second parameter is
    /// SoapCompletedEventArgs cannot bind to this delegate, because AsyncCompletedEventArgs does
    /// not derive from it.
    /// </summary>
    public delegate void GetePayIdWebCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    /// <summary>
    /// GetmPayID goes back to the usual delegate-and-class pair. GetePayIdWeb has no class of its
    /// own to extend, so giving its handler typed members would first require changing that
    /// delegate's parameter type.
    /// </summary>
    public delegate void GetmPayIDCompletedEventHandler(object sender, GetmPayIDCompletedEventArgs e);
    public partial class GetmPayIDCompletedEventArgs : SoapCompletedEventArgs { internal GetmPayIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveSMS is separate from GetSMSs and GetSummarySMSs further down. The similar names do not
    /// relate the types, and each needs its own delegate.
    /// </summary>
    public delegate void SaveSMSCompletedEventHandler(object sender, SaveSMSCompletedEventArgs e);
    public partial class SaveSMSCompletedEventArgs : SoapCompletedEventArgs { internal SaveSMSCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadAttachment, SaveAttachment and DeleteAttachment are three separate pairs. A handler
    /// typed for one args class cannot be attached to the others' delegates.
    /// </summary>
    public delegate void LoadAttachmentCompletedEventHandler(object sender, LoadAttachmentCompletedEventArgs e);
    public partial class LoadAttachmentCompletedEventArgs : SoapCompletedEventArgs { internal LoadAttachmentCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void SaveAttachmentCompletedEventHandler(object sender, SaveAttachmentCompletedEventArgs e);
    public partial class SaveAttachmentCompletedEventArgs : SoapCompletedEventArgs { internal SaveAttachmentCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveMessageCompletedEventArgs and SaveMessagesCompletedEventArgs below differ by one letter
    /// but are unrelated types. The compiler rejects using one in place of the other.
    /// </summary>
    public delegate void SaveMessageCompletedEventHandler(object sender, SaveMessageCompletedEventArgs e);
    public partial class SaveMessageCompletedEventArgs : SoapCompletedEventArgs { internal SaveMessageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void SaveProspectMessageCompletedEventHandler(object sender, SaveProspectMessageCompletedEventArgs e);
    public partial class SaveProspectMessageCompletedEventArgs : SoapCompletedEventArgs { internal SaveProspectMessageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void SaveMessagesCompletedEventHandler(object sender, SaveMessagesCompletedEventArgs e);
    public partial class SaveMessagesCompletedEventArgs : SoapCompletedEventArgs { internal SaveMessagesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetMessageClientID, GetProspectMessageClientID, GetMessageClientName and
    /// GetProspectMessageClientName are four separate pairs. Each args class reaches its result
    /// only through the array handed to the base.
    /// </summary>
    public delegate void GetMessageClientIDCompletedEventHandler(object sender, GetMessageClientIDCompletedEventArgs e);
    public partial class GetMessageClientIDCompletedEventArgs : SoapCompletedEventArgs { internal GetMessageClientIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void GetProspectMessageClientIDCompletedEventHandler(object sender, GetProspectMessageClientIDCompletedEventArgs e);
    public partial class GetProspectMessageClientIDCompletedEventArgs : SoapCompletedEventArgs { internal GetProspectMessageClientIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void GetMessageClientNameCompletedEventHandler(object sender, GetMessageClientNameCompletedEventArgs e);
    public partial class GetMessageClientNameCompletedEventArgs : SoapCompletedEventArgs { internal GetMessageClientNameCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void GetProspectMessageClientNameCompletedEventHandler(object sender, GetProspectMessageClientNameCompletedEventArgs e);
    public partial class GetProspectMessageClientNameCompletedEventArgs : SoapCompletedEventArgs { internal GetProspectMessageClientNameCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveSupportArea and DeleteArea further down are independent pairs. Their args classes share
    /// only the base class.
    /// </summary>
    public delegate void SaveSupportAreaCompletedEventHandler(object sender, SaveSupportAreaCompletedEventArgs e);
    public partial class SaveSupportAreaCompletedEventArgs : SoapCompletedEventArgs { internal SaveSupportAreaCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveUserCompletedEventArgs has an internal constructor. Test code in another assembly that
    /// needs an instance cannot create one directly.
    /// </summary>
    public delegate void SaveUserCompletedEventHandler(object sender, SaveUserCompletedEventArgs e);
    public partial class SaveUserCompletedEventArgs : SoapCompletedEventArgs { internal SaveUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// SaveActivity and LoadActivity further down are separate pairs. A handler written for one
    /// args type does not compile against the other delegate.
    /// </summary>
    public delegate void SaveActivityCompletedEventHandler(object sender, SaveActivityCompletedEventArgs e);
    public partial class SaveActivityCompletedEventArgs : SoapCompletedEventArgs { internal SaveActivityCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// DeleteClient and DeleteProspect, the next pair, have the same signature but distinct types.
    /// One method can handle both only through a second parameter of a shared base type.
    /// </summary>
    public delegate void DeleteClientCompletedEventHandler(object sender, DeleteClientCompletedEventArgs e);
    public partial class DeleteClientCompletedEventArgs : SoapCompletedEventArgs { internal DeleteClientCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void DeleteProspectCompletedEventHandler(object sender, DeleteProspectCompletedEventArgs e);
    public partial class DeleteProspectCompletedEventArgs : SoapCompletedEventArgs { internal DeleteProspectCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// DeleteRemark and DeleteProspectRemark are distinct. Each args class forwards its four values
    /// in the same fixed order as every other class here.
    /// </summary>
    public delegate void DeleteRemarkCompletedEventHandler(object sender, DeleteRemarkCompletedEventArgs e);
    public partial class DeleteRemarkCompletedEventArgs : SoapCompletedEventArgs { internal DeleteRemarkCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void DeleteProspectRemarkCompletedEventHandler(object sender, DeleteProspectRemarkCompletedEventArgs e);
    public partial class DeleteProspectRemarkCompletedEventArgs : SoapCompletedEventArgs { internal DeleteProspectRemarkCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void DeleteAreaCompletedEventHandler(object sender, DeleteAreaCompletedEventArgs e);
    public partial class DeleteAreaCompletedEventArgs : SoapCompletedEventArgs { internal DeleteAreaCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// DeleteUserCompletedEventArgs forwards the cancelled flag unchanged. This class never derives
    /// it from the exception or the results.
    /// </summary>
    public delegate void DeleteUserCompletedEventHandler(object sender, DeleteUserCompletedEventArgs e);
    public partial class DeleteUserCompletedEventArgs : SoapCompletedEventArgs { internal DeleteUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void DeleteAttachmentCompletedEventHandler(object sender, DeleteAttachmentCompletedEventArgs e);
    public partial class DeleteAttachmentCompletedEventArgs : SoapCompletedEventArgs { internal DeleteAttachmentCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// DeleteMessage and DeleteProspectMessage are separate pairs. A combined invocation list on
    /// one delegate type cannot include a delegate of the other type.
    /// </summary>
    public delegate void DeleteMessageCompletedEventHandler(object sender, DeleteMessageCompletedEventArgs e);
    public partial class DeleteMessageCompletedEventArgs : SoapCompletedEventArgs { internal DeleteMessageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void DeleteProspectMessageCompletedEventHandler(object sender, DeleteProspectMessageCompletedEventArgs e);
    public partial class DeleteProspectMessageCompletedEventArgs : SoapCompletedEventArgs { internal DeleteProspectMessageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetEmailClientDetailsCompletedEventArgs follows the same forwarding constructor. The results
    /// array is passed by reference, not duplicated.
    /// </summary>
    public delegate void GetEmailClientDetailsCompletedEventHandler(object sender, GetEmailClientDetailsCompletedEventArgs e);
    public partial class GetEmailClientDetailsCompletedEventArgs : SoapCompletedEventArgs { internal GetEmailClientDetailsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetUser differs from GetUserWeb and LoadUser elsewhere in this file. Each has its own
    /// handler type, and they cannot be swapped.
    /// </summary>
    public delegate void GetUserCompletedEventHandler(object sender, GetUserCompletedEventArgs e);
    public partial class GetUserCompletedEventArgs : SoapCompletedEventArgs { internal GetUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetUserLinkedIncomesplits is spelled with a lower-case s in both type names. C# would treat
    /// any other casing as a different, undeclared type.
    /// </summary>
    public delegate void GetUserLinkedIncomesplitsCompletedEventHandler(object sender, GetUserLinkedIncomesplitsCompletedEventArgs e);
    public partial class GetUserLinkedIncomesplitsCompletedEventArgs : SoapCompletedEventArgs { internal GetUserLinkedIncomesplitsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetSMSs and GetSummarySMSs are separate pairs. A method bound to
    /// GetSMSsCompletedEventHandler is not reachable through the GetSummarySMSs delegate.
    /// </summary>
    public delegate void GetSMSsCompletedEventHandler(object sender, GetSMSsCompletedEventArgs e);
    public partial class GetSMSsCompletedEventArgs : SoapCompletedEventArgs { internal GetSMSsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void GetSummarySMSsCompletedEventHandler(object sender, GetSummarySMSsCompletedEventArgs e);
    public partial class GetSummarySMSsCompletedEventArgs : SoapCompletedEventArgs { internal GetSummarySMSsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// CalcTicketsCompletedEventArgs adds nothing beyond the base. Any computed value is whatever
    /// the results array the base receives holds.
    /// </summary>
    public delegate void CalcTicketsCompletedEventHandler(object sender, CalcTicketsCompletedEventArgs e);
    public partial class CalcTicketsCompletedEventArgs : SoapCompletedEventArgs { internal CalcTicketsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// CountRows, CountRowsSDate and CountRowsSDateEDate are three unrelated pairs. A handler meant
    /// for all three needs a second parameter typed as SoapCompletedEventArgs or a base type of it.
    /// </summary>
    public delegate void CountRowsCompletedEventHandler(object sender, CountRowsCompletedEventArgs e);
    public partial class CountRowsCompletedEventArgs : SoapCompletedEventArgs { internal CountRowsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void CountRowsSDateCompletedEventHandler(object sender, CountRowsSDateCompletedEventArgs e);
    public partial class CountRowsSDateCompletedEventArgs : SoapCompletedEventArgs { internal CountRowsSDateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// CountRowsSDateEDateCompletedEventArgs has the same constructor as the other two CountRows
    /// classes. Changing one does not change the others.
    /// </summary>
    public delegate void CountRowsSDateEDateCompletedEventHandler(object sender, CountRowsSDateEDateCompletedEventArgs e);
    public partial class CountRowsSDateEDateCompletedEventArgs : SoapCompletedEventArgs { internal CountRowsSDateEDateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// IsAdministrator and IsAgent at the top of the file are distinct pairs with the same shape.
    /// Neither delegate type converts to the other.
    /// </summary>
    public delegate void IsAdministratorCompletedEventHandler(object sender, IsAdministratorCompletedEventArgs e);
    public partial class IsAdministratorCompletedEventArgs : SoapCompletedEventArgs { internal IsAdministratorCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// CheckVersion and GetVersionNumber are separate pairs. Each has its own args type, and the
    /// two cannot be mixed when subscribing.
    /// </summary>
    public delegate void CheckVersionCompletedEventHandler(object sender, CheckVersionCompletedEventArgs e);
    public partial class CheckVersionCompletedEventArgs : SoapCompletedEventArgs { internal CheckVersionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void GetVersionNumberCompletedEventHandler(object sender, GetVersionNumberCompletedEventArgs e);
    public partial class GetVersionNumberCompletedEventArgs : SoapCompletedEventArgs { internal GetVersionNumberCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// MessagesDue, ProspectMessagesDue and VenueMessagesDue are three separate pairs. A single
    /// handler for all of them must take a common base as its second parameter.
    /// </summary>
    public delegate void MessagesDueCompletedEventHandler(object sender, MessagesDueCompletedEventArgs e);
    public partial class MessagesDueCompletedEventArgs : SoapCompletedEventArgs { internal MessagesDueCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void ProspectMessagesDueCompletedEventHandler(object sender, ProspectMessagesDueCompletedEventArgs e);
    public partial class ProspectMessagesDueCompletedEventArgs : SoapCompletedEventArgs { internal ProspectMessagesDueCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void VenueMessagesDueCompletedEventHandler(object sender, VenueMessagesDueCompletedEventArgs e);
    public partial class VenueMessagesDueCompletedEventArgs : SoapCompletedEventArgs { internal VenueMessagesDueCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// DoReminders and DoOpenTickets each get their own pair. Their args classes pass the results
    /// array through unchanged, whatever it holds.
    /// </summary>
    public delegate void DoRemindersCompletedEventHandler(object sender, DoRemindersCompletedEventArgs e);
    public partial class DoRemindersCompletedEventArgs : SoapCompletedEventArgs { internal DoRemindersCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void DoOpenTicketsCompletedEventHandler(object sender, DoOpenTicketsCompletedEventArgs e);
    public partial class DoOpenTicketsCompletedEventArgs : SoapCompletedEventArgs { internal DoOpenTicketsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// UserExist and UsernameExist are distinct types that differ by one word. Wiring one event
    /// with the other's delegate type will not compile.
    /// </summary>
    public delegate void UserExistCompletedEventHandler(object sender, UserExistCompletedEventArgs e);
    public partial class UserExistCompletedEventArgs : SoapCompletedEventArgs { internal UserExistCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void UsernameExistCompletedEventHandler(object sender, UsernameExistCompletedEventArgs e);
    public partial class UsernameExistCompletedEventArgs : SoapCompletedEventArgs { internal UsernameExistCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// UpdateGlobalMessage and GetGlobalMessage are separate pairs. Typed members added in another
    /// part of one args class do not appear on the other.
    /// </summary>
    public delegate void UpdateGlobalMessageCompletedEventHandler(object sender, UpdateGlobalMessageCompletedEventArgs e);
    public partial class UpdateGlobalMessageCompletedEventArgs : SoapCompletedEventArgs { internal UpdateGlobalMessageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void GetGlobalMessageCompletedEventHandler(object sender, GetGlobalMessageCompletedEventArgs e);
    public partial class GetGlobalMessageCompletedEventArgs : SoapCompletedEventArgs { internal GetGlobalMessageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetClients, GetProspects, SearchClients and SearchProspects each have their own pair. None
    /// of the args classes derives from another, so handlers are not interchangeable between them.
    /// </summary>
    public delegate void GetClientsCompletedEventHandler(object sender, GetClientsCompletedEventArgs e);
    public partial class GetClientsCompletedEventArgs : SoapCompletedEventArgs { internal GetClientsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void GetProspectsCompletedEventHandler(object sender, GetProspectsCompletedEventArgs e);
    public partial class GetProspectsCompletedEventArgs : SoapCompletedEventArgs { internal GetProspectsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetCompanyGroupListCompletedEventArgs forwards userState as given, including null. Nothing
    /// here replaces a missing state with a default.
    /// </summary>
    public delegate void GetCompanyGroupListCompletedEventHandler(object sender, GetCompanyGroupListCompletedEventArgs e);
    public partial class GetCompanyGroupListCompletedEventArgs : SoapCompletedEventArgs { internal GetCompanyGroupListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetClientStruct and GetProspectStruct are separate pairs. The args class carries no typed
    /// view of the result, only the raw array passed to the base.
    /// </summary>
    public delegate void GetClientStructCompletedEventHandler(object sender, GetClientStructCompletedEventArgs e);
    public partial class GetClientStructCompletedEventArgs : SoapCompletedEventArgs { internal GetClientStructCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void GetProspectStructCompletedEventHandler(object sender, GetProspectStructCompletedEventArgs e);
    public partial class GetProspectStructCompletedEventArgs : SoapCompletedEventArgs { internal GetProspectStructCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void SearchClientsCompletedEventHandler(object sender, SearchClientsCompletedEventArgs e);
    public partial class SearchClientsCompletedEventArgs : SoapCompletedEventArgs { internal SearchClientsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void SearchProspectsCompletedEventHandler(object sender, SearchProspectsCompletedEventArgs e);
    public partial class SearchProspectsCompletedEventArgs : SoapCompletedEventArgs { internal SearchProspectsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadContactMethodsCache is separate from LoadTicketContactMethods near the top. The two
    /// handler types cannot be substituted for each other.
    /// </summary>
    public delegate void LoadContactMethodsCacheCompletedEventHandler(object sender, LoadContactMethodsCacheCompletedEventArgs e);
    public partial class LoadContactMethodsCacheCompletedEventArgs : SoapCompletedEventArgs { internal LoadContactMethodsCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadTicketPrioritiesCacheCompletedEventHandler(object sender, LoadTicketPrioritiesCacheCompletedEventArgs e);
    public partial class LoadTicketPrioritiesCacheCompletedEventArgs : SoapCompletedEventArgs { internal LoadTicketPrioritiesCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadTicketStatusesCacheCompletedEventHandler(object sender, LoadTicketStatusesCacheCompletedEventArgs e);
    public partial class LoadTicketStatusesCacheCompletedEventArgs : SoapCompletedEventArgs { internal LoadTicketStatusesCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadVenueStatusesCache, LoadProspectStatusesCache, LoadStatusesCache and the uncached
    /// LoadStatuses are four separate pairs. Each needs its own delegate type when subscribing.
    /// </summary>
    public delegate void LoadVenueStatusesCacheCompletedEventHandler(object sender, LoadVenueStatusesCacheCompletedEventArgs e);
    public partial class LoadVenueStatusesCacheCompletedEventArgs : SoapCompletedEventArgs { internal LoadVenueStatusesCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadProspectStatusesCacheCompletedEventHandler(object sender, LoadProspectStatusesCacheCompletedEventArgs e);
    public partial class LoadProspectStatusesCacheCompletedEventArgs : SoapCompletedEventArgs { internal LoadProspectStatusesCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadContactTypesCacheCompletedEventHandler(object sender, LoadContactTypesCacheCompletedEventArgs e);
    public partial class LoadContactTypesCacheCompletedEventArgs : SoapCompletedEventArgs { internal LoadContactTypesCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadProductsCache differs from LoadAllProducts above. A handler for one args type cannot be
    /// converted to the other's delegate.
    /// </summary>
    public delegate void LoadProductsCacheCompletedEventHandler(object sender, LoadProductsCacheCompletedEventArgs e);
    public partial class LoadProductsCacheCompletedEventArgs : SoapCompletedEventArgs { internal LoadProductsCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadStatusesCacheCompletedEventHandler(object sender, LoadStatusesCacheCompletedEventArgs e);
    public partial class LoadStatusesCacheCompletedEventArgs : SoapCompletedEventArgs { internal LoadStatusesCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadIncomeSplit and LoadIncomeSplits are distinct despite differing by one letter. The
    /// compiler treats them as unrelated types.
    /// </summary>
    public delegate void LoadIncomeSplitCompletedEventHandler(object sender, LoadIncomeSplitCompletedEventArgs e);
    public partial class LoadIncomeSplitCompletedEventArgs : SoapCompletedEventArgs { internal LoadIncomeSplitCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadProspectProduct, singular, is separate from LoadProspectProducts above. Code must name
    /// the exact pair it means.
    /// </summary>
    public delegate void LoadProspectProductCompletedEventHandler(object sender, LoadProspectProductCompletedEventArgs e);
    public partial class LoadProspectProductCompletedEventArgs : SoapCompletedEventArgs { internal LoadProspectProductCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadProductLeadsCompletedEventHandler(object sender, LoadProductLeadsCompletedEventArgs e);
    public partial class LoadProductLeadsCompletedEventArgs : SoapCompletedEventArgs { internal LoadProductLeadsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadIncomeSplitsCompletedEventHandler(object sender, LoadIncomeSplitsCompletedEventArgs e);
    public partial class LoadIncomeSplitsCompletedEventArgs : SoapCompletedEventArgs { internal LoadIncomeSplitsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadAddedProductsCompletedEventArgs follows the shared pattern. Its exception argument is
    /// forwarded even when results are also present.
    /// </summary>
    public delegate void LoadAddedProductsCompletedEventHandler(object sender, LoadAddedProductsCompletedEventArgs e);
    public partial class LoadAddedProductsCompletedEventArgs : SoapCompletedEventArgs { internal LoadAddedProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadUsersCacheCompletedEventHandler(object sender, LoadUsersCacheCompletedEventArgs e);
    public partial class LoadUsersCacheCompletedEventArgs : SoapCompletedEventArgs { internal LoadUsersCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadStatuses and LoadStatusesCache above are separate pairs. Renaming either requires
    /// updating every place that names it, because no alias connects them.
    /// </summary>
    public delegate void LoadStatusesCompletedEventHandler(object sender, LoadStatusesCompletedEventArgs e);
    public partial class LoadStatusesCompletedEventArgs : SoapCompletedEventArgs { internal LoadStatusesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadSupportAreasCacheCompletedEventHandler(object sender, LoadSupportAreasCacheCompletedEventArgs e);
    public partial class LoadSupportAreasCacheCompletedEventArgs : SoapCompletedEventArgs { internal LoadSupportAreasCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadCountriesCache, LoadPaymentMethodsCache and LoadPartnersCache each have their own pair.
    /// Their args classes differ only in name and share the same constructor shape.
    /// </summary>
    public delegate void LoadCountriesCacheCompletedEventHandler(object sender, LoadCountriesCacheCompletedEventArgs e);
    public partial class LoadCountriesCacheCompletedEventArgs : SoapCompletedEventArgs { internal LoadCountriesCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadPaymentMethodsCacheCompletedEventHandler(object sender, LoadPaymentMethodsCacheCompletedEventArgs e);
    public partial class LoadPaymentMethodsCacheCompletedEventArgs : SoapCompletedEventArgs { internal LoadPaymentMethodsCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadPartnersCacheCompletedEventHandler(object sender, LoadPartnersCacheCompletedEventArgs e);
    public partial class LoadPartnersCacheCompletedEventArgs : SoapCompletedEventArgs { internal LoadPartnersCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadTickets and the singular LoadTicket that follows are separate types. A handler for
    /// LoadTicketsCompletedEventArgs cannot be used with LoadTicketCompletedEventHandler.
    /// </summary>
    public delegate void LoadTicketsCompletedEventHandler(object sender, LoadTicketsCompletedEventArgs e);
    public partial class LoadTicketsCompletedEventArgs : SoapCompletedEventArgs { internal LoadTicketsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadTicketCompletedEventHandler(object sender, LoadTicketCompletedEventArgs e);
    public partial class LoadTicketCompletedEventArgs : SoapCompletedEventArgs { internal LoadTicketCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadUser is distinct from GetUser and GetUserWeb. Its args class is internal to construct,
    /// like every other class in this file.
    /// </summary>
    public delegate void LoadUserCompletedEventHandler(object sender, LoadUserCompletedEventArgs e);
    public partial class LoadUserCompletedEventArgs : SoapCompletedEventArgs { internal LoadUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadMessage, LoadProspectMessage, LoadMessages and LoadProspectMessages are four separate
    /// pairs. Singular and plural names produce unrelated types.
    /// </summary>
    public delegate void LoadMessageCompletedEventHandler(object sender, LoadMessageCompletedEventArgs e);
    public partial class LoadMessageCompletedEventArgs : SoapCompletedEventArgs { internal LoadMessageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadProspectMessageCompletedEventHandler(object sender, LoadProspectMessageCompletedEventArgs e);
    public partial class LoadProspectMessageCompletedEventArgs : SoapCompletedEventArgs { internal LoadProspectMessageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadActivityCompletedEventArgs forwards its four values in the fixed base order. Because
    /// results is typed object[] and exception is typed System.Exception, passing them in the wrong
    /// places will not compile.
    /// </summary>
    public delegate void LoadActivityCompletedEventHandler(object sender, LoadActivityCompletedEventArgs e);
    public partial class LoadActivityCompletedEventArgs : SoapCompletedEventArgs { internal LoadActivityCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadMessagesCompletedEventHandler(object sender, LoadMessagesCompletedEventArgs e);
    public partial class LoadMessagesCompletedEventArgs : SoapCompletedEventArgs { internal LoadMessagesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadProspectMessagesCompletedEventHandler(object sender, LoadProspectMessagesCompletedEventArgs e);
    public partial class LoadProspectMessagesCompletedEventArgs : SoapCompletedEventArgs { internal LoadProspectMessagesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadSupportArea is separate from GetSupportArea, LoadSupportAreas and LoadSupportAreasCache.
    /// Each handler type accepts only its own args class or a base of it.
    /// </summary>
    public delegate void LoadSupportAreaCompletedEventHandler(object sender, LoadSupportAreaCompletedEventArgs e);
    public partial class LoadSupportAreaCompletedEventArgs : SoapCompletedEventArgs { internal LoadSupportAreaCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadDivisions and LoadCities are separate pairs. Neither args class keeps any state outside
    /// the base.
    /// </summary>
    public delegate void LoadDivisionsCompletedEventHandler(object sender, LoadDivisionsCompletedEventArgs e);
    public partial class LoadDivisionsCompletedEventArgs : SoapCompletedEventArgs { internal LoadDivisionsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadCitiesCompletedEventHandler(object sender, LoadCitiesCompletedEventArgs e);
    public partial class LoadCitiesCompletedEventArgs : SoapCompletedEventArgs { internal LoadCitiesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// LoadClient and LoadProspect, the next pair, share a shape but not a type. One shared handler
    /// must take SoapCompletedEventArgs or a base type of it as its second parameter.
    /// </summary>
    public delegate void LoadClientCompletedEventHandler(object sender, LoadClientCompletedEventArgs e);
    public partial class LoadClientCompletedEventArgs : SoapCompletedEventArgs { internal LoadClientCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void LoadProspectCompletedEventHandler(object sender, LoadProspectCompletedEventArgs e);
    public partial class LoadProspectCompletedEventArgs : SoapCompletedEventArgs { internal LoadProspectCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// HasTicketsCompletedEventArgs adds no member that reads the result. Any typed property for it
    /// has to come from another partial part.
    /// </summary>
    public delegate void HasTicketsCompletedEventHandler(object sender, HasTicketsCompletedEventArgs e);
    public partial class HasTicketsCompletedEventArgs : SoapCompletedEventArgs { internal HasTicketsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetClientContactName, Tel, Email and Fax are four separate pairs. Each gets its own delegate
    /// type, so one subscription does not cover the others.
    /// </summary>
    public delegate void GetClientContactNameCompletedEventHandler(object sender, GetClientContactNameCompletedEventArgs e);
    public partial class GetClientContactNameCompletedEventArgs : SoapCompletedEventArgs { internal GetClientContactNameCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void GetClientContactTelCompletedEventHandler(object sender, GetClientContactTelCompletedEventArgs e);
    public partial class GetClientContactTelCompletedEventArgs : SoapCompletedEventArgs { internal GetClientContactTelCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void GetClientContactEmailCompletedEventHandler(object sender, GetClientContactEmailCompletedEventArgs e);
    public partial class GetClientContactEmailCompletedEventArgs : SoapCompletedEventArgs { internal GetClientContactEmailCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void GetClientContactFaxCompletedEventHandler(object sender, GetClientContactFaxCompletedEventArgs e);
    public partial class GetClientContactFaxCompletedEventArgs : SoapCompletedEventArgs { internal GetClientContactFaxCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetClientResponsibleUserIDCompletedEventArgs forwards results without reading it. This class
    /// makes no check on how many elements the array has.
    /// </summary>
    public delegate void GetClientResponsibleUserIDCompletedEventHandler(object sender, GetClientResponsibleUserIDCompletedEventArgs e);
    public partial class GetClientResponsibleUserIDCompletedEventArgs : SoapCompletedEventArgs { internal GetClientResponsibleUserIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetClientName and GetProspectName are distinct pairs. A handler written for
    /// GetClientNameCompletedEventArgs will not bind to the GetProspectName delegate.
    /// </summary>
    public delegate void GetClientNameCompletedEventHandler(object sender, GetClientNameCompletedEventArgs e);
    public partial class GetClientNameCompletedEventArgs : SoapCompletedEventArgs { internal GetClientNameCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void GetProspectNameCompletedEventHandler(object sender, GetProspectNameCompletedEventArgs e);
    public partial class GetProspectNameCompletedEventArgs : SoapCompletedEventArgs { internal GetProspectNameCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetClientWebsiteCompletedEventArgs follows the same internal, forwarding constructor. Only
    /// code in this assembly can produce instances.
    /// </summary>
    public delegate void GetClientWebsiteCompletedEventHandler(object sender, GetClientWebsiteCompletedEventArgs e);
    public partial class GetClientWebsiteCompletedEventArgs : SoapCompletedEventArgs { internal GetClientWebsiteCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetClientID and GetProspectID are separate pairs with the same shape. The compiler keeps
    /// their delegate types apart.
    /// </summary>
    public delegate void GetClientIDCompletedEventHandler(object sender, GetClientIDCompletedEventArgs e);
    public partial class GetClientIDCompletedEventArgs : SoapCompletedEventArgs { internal GetClientIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public delegate void GetProspectIDCompletedEventHandler(object sender, GetProspectIDCompletedEventArgs e);
    public partial class GetProspectIDCompletedEventArgs : SoapCompletedEventArgs { internal GetProspectIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// GetTicketFiles is the last pair in the namespace block. A new operation added here needs a
    /// delegate and, unless it returns nothing, a partial args class with the same four-value
    /// internal constructor forwarding to SoapCompletedEventArgs.
    /// </summary>
    public delegate void GetTicketFilesCompletedEventHandler(object sender, GetTicketFilesCompletedEventArgs e);
    public partial class GetTicketFilesCompletedEventArgs : SoapCompletedEventArgs { internal GetTicketFilesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
}
