namespace Caltanex {
	/// <summary>
	/// Delegate for using the HtmlNavigateEventHandler
	/// </summary>
	public delegate void HtmlNavigateEventHandler(object s, HtmlNavigateEventArgs e);

	/// <summary>
	/// Delegate for FormSubmitEventHandler
	/// </summary>
	public delegate void FormSubmitEventHandler(object s, FormSubmitEventArgs e);
	}
