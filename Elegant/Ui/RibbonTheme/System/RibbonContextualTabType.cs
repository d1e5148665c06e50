namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// Contextual tab types.
	/// </summary>
	public enum RibbonContextualTabType
	{
		/// <summary>
		/// Value indicating that there are no contextual tabs.
		/// </summary>
		None = 0,
		/// <summary>
		/// Blue contextual tabs color.
		/// </summary>
		Blue = 1,
		/// <summary>
		/// Cyan contextual tabs color.
		/// </summary>
		Cyan = 2,
		/// <summary>
		/// Green contextual tabs color.
		/// </summary>
		Green = 3,
		/// <summary>
		/// Orange contextual tabs color.
		/// </summary>
		Orange = 4,
		/// <summary>
		/// Red contextual tabs color.
		/// </summary>
		Red = 5,
		/// <summary>
		/// Violet contextual tabs color.
		/// </summary>
		Violet = 6,
		/// <summary>
		/// Yellow contextual tabs color.
		/// </summary>
		Yellow = 7
	}
}
