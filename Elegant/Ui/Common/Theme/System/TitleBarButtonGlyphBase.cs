/*
 * Base for title-bar caption-button glyphs. Each subclass names a caption button kind and a theme
 * part. Two helpers translate a caption-button state into a classic ButtonState and into a
 * UxThemeState.
 */
namespace Elegant.Ui.Common.Theme.System {
	using global::System;
	using global::System.Windows.Forms;
	using global::System.Windows.Forms.VisualStyles;
	using global::System.Drawing;

	/// <summary>Represents title bar button base.</summary>
	[Serializable]
	public abstract class TitleBarButtonGlyphBase : Glyph {
		protected abstract CaptionButton CaptionButtonType { get; }
		protected abstract UxThemePart ThemePart { get; }

		/// <summary>
		/// Normal, Hovered, ForcedInactive and ForcedHovered all map to Normal, and Pushed maps to
		/// Pushed. Any state not listed falls to the default and maps to Inactive.
		/// </summary>
		private static ButtonState GetButtonState(FormFrameCaptionButtonState state) {
			switch(state) {
				case FormFrameCaptionButtonState.Normal: {
					return ButtonState.Normal;
				}
				case FormFrameCaptionButtonState.Hovered: {
					return ButtonState.Normal;
				}
				case FormFrameCaptionButtonState.ForcedInactive: {
					return ButtonState.Normal;
				}
				case FormFrameCaptionButtonState.ForcedHovered: {
					return ButtonState.Normal;
				}
				case FormFrameCaptionButtonState.Pushed: {
					return ButtonState.Pushed;
				}
				default: {
					return ButtonState.Inactive;
				}
			}
		}
		/// <summary>
		/// Hovered and ForcedHovered give Hot, Normal and ForcedInactive give Normal, and Pushed
		/// gives Pressed. Any other value gives Disabled.
		/// </summary>
		private static UxThemeState GetThemeState(FormFrameCaptionButtonState state) {
			switch(state) {
				case FormFrameCaptionButtonState.Normal: {
					return UxThemeState.Normal;
				}
				case FormFrameCaptionButtonState.Hovered: {
					return UxThemeState.Hot;
				}
				case FormFrameCaptionButtonState.ForcedInactive: {
					return UxThemeState.Normal;
				}
				case FormFrameCaptionButtonState.ForcedHovered: {
					return UxThemeState.Hot;
				}
				case FormFrameCaptionButtonState.Pushed: {
					return UxThemeState.Pressed;
				}
				default: {
					return UxThemeState.Disabled;
				}
			}
		}
	}
}
