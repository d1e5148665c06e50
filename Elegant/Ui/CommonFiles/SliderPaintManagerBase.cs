/*
 * Provides default painting and sizing for a slider and its parts. The button, track, thumb and
 * tick each get a glyph from an abstract getter and render it, and a null glyph skips that part.
 * The manager keeps no fields, and Dispose releases nothing. Default sizes are in pixels: the
 * thumb size is passed through ContentScale, while track thickness and tick sizes are returned
 * unscaled.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.CommonFiles
{
	/// <summary>
	/// Provides painting for the <see cref="Slider"/> control.
	/// </summary>
    public abstract class SliderPaintManagerBase : ISliderPaintManager
    {
		public void Dispose()
		{
		}

		public virtual Padding GetPadding(Slider slider)
		{
			return new Padding(1);
		}

		public virtual void PaintBackground(Slider slider, PaintEventArgs e)
		{
			// The focus rectangle is drawn only while the slider has focus and focus cues are
			// allowed. The display rectangle is inflated by GetPadding, so with the default
			// padding of 1 the dotted frame sits one pixel outside the content on every side.
			if (slider.Focused == true && ((Control)slider).FocusCuesAllowed == true)
			{
				Rectangle displayRectangle = slider.DisplayRectangle;
				displayRectangle = LayoutUtils.InflateRectangle(displayRectangle, GetPadding(slider));

				ControlPaint.DrawFocusRectangle(e.Graphics, displayRectangle);
			}
		}

		public virtual void PaintButton(SliderButton button, System.Windows.Forms.PaintEventArgs e)
		{
			Glyph glyph = GetButtonGlyph(button);

			if (glyph != null)
			{
				glyph.Render(button, e.Graphics, button.ClientRectangle);
			}
		}

		public abstract Glyph GetButtonGlyph(SliderButton button);

		public abstract Size GetButtonSize(SliderButton button);

		protected virtual int GetTrackThickness(SliderTrack track) { return 2; }

		/// <summary>
		/// The track glyph is not stretched over the whole client area. It is narrowed to a
		/// centered strip of GetTrackThickness pixels across the slider's orientation.
		/// </summary>
		public virtual void PaintTrack(SliderTrack track, System.Windows.Forms.PaintEventArgs e)
		{
			Glyph glyph = GetTrackGlyph(track);

			if (glyph != null)
			{
				Rectangle trackRectangle = track.ClientRectangle;
				int trackThickness = GetTrackThickness(track);

				if (track.Slider.Orientation == Orientation.Horizontal)
				{
					// A horizontal track 15 pixels high with thickness 2 gets Y = (15 - 2) / 2 = 6
					// and height 2. The integer division puts the odd pixel below the strip.
					trackRectangle.Y = (trackRectangle.Height - trackThickness) / 2;
					trackRectangle.Height = trackThickness;
				}
				else
				{
					trackRectangle.X = (trackRectangle.Width - trackThickness) / 2;
					trackRectangle.Width = trackThickness;
				}

				glyph.Render(track, e.Graphics, trackRectangle);
			}
		}

		public abstract Glyph GetTrackGlyph(SliderTrack track);

		public virtual void PaintThumb(SliderThumb thumb, System.Windows.Forms.PaintEventArgs e)
		{
			Glyph glyph = GetThumbGlyph(thumb);

			if (glyph != null)
			{
				glyph.Render(thumb, e.Graphics, thumb.ClientRectangle);
				return;
			}
		}

		public abstract Glyph GetThumbGlyph(SliderThumb thumb);

		public virtual Size GetThumbSize(SliderThumb thumb)
		{
			// The thumb is 10 wide and 14 high for a horizontal slider and the transpose for a
			// vertical one, before scaling.
			Size s = new Size(10, 14);
			if (thumb.Slider.Orientation == Orientation.Vertical)
			{
				s = new Size(14, 10);
			}
			return ContentScale.ScaleSize(s);
		}

		public virtual void DrawTick(Slider slider, Rectangle bounds, PaintEventArgs e)
		{
			Glyph glyph = GetTickGlyph(slider);

			if (glyph != null)
			{
				glyph.Render(slider, e.Graphics, bounds);
			}
		}

		public abstract Glyph GetTickGlyph(Slider slider);

		public virtual Size GetTickSize(Slider slider)
		{
			// Horizontal ticks are 2 pixels wide. Both makes them 9 high; TopLeft, BottomRight and
			// None make them 5 high; any other value yields an empty size. The vertical branch
			// swaps the two dimensions.
			if (slider.Orientation == Orientation.Horizontal)
			{
				switch (slider.TickStyle)
				{
					case TickStyle.Both:
						return new Size(2, 9);
					case TickStyle.BottomRight:
					case TickStyle.None:
					case TickStyle.TopLeft:
						return new Size(2, 5);
					default:
						return Size.Empty;
				}
			}

			switch (slider.TickStyle)
			{
				case TickStyle.Both:
					return new Size(9, 2);
				case TickStyle.BottomRight:
				case TickStyle.None:
				case TickStyle.TopLeft:
					return new Size(5, 2);
				default:
					return Size.Empty;
			}
		}

		/// <summary>
		/// Zero by default, so the track and buttons do not overlap unless a theme overrides this.
		/// </summary>
		public virtual int GetTrackWithButtonOverlappingSize(SliderButton button)
		{
			return 0;
		}

		/// <summary>
		/// Zero by default, so the thumb is not shifted from its computed position.
		/// </summary>
		public virtual int GetThumbOffset(SliderThumb thumb)
		{
			return 0;
		}
    }
}
