/*
 * Supplies bitmap glyphs and sizes for the parts of a slider: previous and next buttons, track,
 * thumb and tick marks. Each getter picks a resource bitmap from the part's state, then looks it
 * up in _glyphs, a dictionary keyed by Bitmap. Bitmap does not override equality, so keys compare
 * by reference. A TextureGlyph is built only when that exact Bitmap object is not yet in the
 * dictionary. Settings such as padding and interpolation are fixed when a glyph is created and are
 * not changed on later hits. Button and thumb sizes are passed through ContentScale; the thumb
 * offset is not.
 */
namespace Elegant.Ui.CommonFiles
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using Elegant.Ui;
    using Elegant.Ui.Properties;

    public class BackstageViewSliderPaintManager : SliderPaintManagerBase
    {
        /// <summary>
        /// States are checked in a fixed order: disabled, then pressing, then hovered, then normal.
        /// An enabled button that is both hovered and being pressed gets the Pressing image.
        /// </summary>
        public override Glyph GetButtonGlyph(SliderButton button)
        {
            Bitmap image;
            if (button.Direction == PreviousNextDirection.Previous)
            {
                if (!button.Enabled)
                {
                    image = Resources.BVSliderPreviousButtonDisabled;
                }
                else if (button.MousePressing)
                {
                    image = Resources.BVSliderPreviousButtonPressing;
                }
                else if (button.Hovered)
                {
                    image = Resources.BVSliderPreviousButtonHovered;
                }
                else
                {
                    image = Resources.BVSliderPreviousButtonNormal;
                }
            }
            else
            {
                if (!button.Enabled)
                {
                    image = Resources.BVSliderNextButtonDisabled;
                }
                else if (button.MousePressing)
                {
                    image = Resources.BVSliderNextButtonPressing;
                }
                else if (button.Hovered)
                {
                    image = Resources.BVSliderNextButtonHovered;
                }
                else
                {
                    image = Resources.BVSliderNextButtonNormal;
                }
            }

            Glyph glyph;
            // A miss creates and stores the glyph; a hit returns the stored one unchanged.
            if (!_glyphs.TryGetValue(image, out glyph))
            {
                TextureGlyph textureGlyph = new TextureGlyph(image);
                
                // Only the horizontal scale factor is checked. Above 1, bicubic interpolation is
                // set for smoother scaled drawing; at 1 or below, the glyph keeps its default
                // mode.
                if (Elegant.Ui.Control.ScaleFactor.Width > 1)
                {
                    textureGlyph.InterpolationMode = InterpolationMode.HighQualityBicubic;
                }
                
                _glyphs[image] = textureGlyph;
                glyph = textureGlyph;
            }

            return glyph;
        }

        public override Size GetButtonSize(SliderButton button)
        {
            // The 18x18 base size is scaled by ContentScale.
            return ContentScale.ScaleSize(new Size(18, 18));
        }

        public override Glyph GetTrackGlyph(SliderTrack track)
        {
            Bitmap image = Resources.BVSliderTrack;

            Glyph glyph;
            if (!_glyphs.TryGetValue(image, out glyph))
            {
                // Padding is chosen from the orientation of the slider that makes the first
                // lookup. Later calls that find this bitmap get the stored glyph whatever their
                // orientation.
                if (track.Slider.Orientation == Elegant.Ui.Orientation.Horizontal)
                {
                    // Horizontal sliders get 2 pixels of top padding; vertical sliders get 2
                    // pixels of left padding.
                    glyph = new TextureGlyph(image, new Padding(0, 2, 0, 0));
                }
                else
                {
                    glyph = new TextureGlyph(image, new Padding(2, 0, 0, 0));
                }
                _glyphs[image] = glyph;
            }
            return glyph;
        }

        public override Glyph GetThumbGlyph(SliderThumb thumb)
        {
            Bitmap image;
            Padding gripMargin;
            // The tick style picks both the image set and the grip margin. None, BottomRight and
            // any unlisted value share the bottom images.
            switch (thumb.Slider.TickStyle)
            {
                case Elegant.Ui.TickStyle.TopLeft:
                    if (!thumb.Enabled)
                    {
                        // A disabled thumb gets no image, which leads to Glyph.Empty further down
                        // instead of a cached glyph.
                        image = null;
                    }
                    else if (thumb.MousePressing || thumb.Capture)
                    {
                        image = Resources.BVSliderThumbTopPressing;
                    }
                    else if (thumb.Hovered)
                    {
                        image = Resources.BVSliderThumbTopHovered;
                    }
                    else
                    {
                        image = Resources.BVSliderThumbTopNormal;
                    }
                    // Margins are left 1, top 2, right 1, bottom 1 for top ticks, 1 on every side
                    // for both, and 1,1,1,2 for the bottom case.
                    gripMargin = new Padding(1, 2, 1, 1);
                    break;

                case Elegant.Ui.TickStyle.Both:
                    if (!thumb.Enabled)
                    {
                        image = null;
                    }
                    else if (thumb.MousePressing || thumb.Capture)
                    {
                        image = Resources.BVSliderThumbBothPressing;
                    }
                    else if (thumb.Hovered)
                    {
                        image = Resources.BVSliderThumbBothHovered;
                    }
                    else
                    {
                        image = Resources.BVSliderThumbBothNormal;
                    }
                    gripMargin = new Padding(1, 1, 1, 1);
                    break;

                case Elegant.Ui.TickStyle.None:
                case Elegant.Ui.TickStyle.BottomRight:
                default:
                    if (!thumb.Enabled)
                    {
                        image = null;
                    }
                    else if (thumb.MousePressing || thumb.Capture)
                    {
                        image = Resources.BVSliderThumbBottomPressing;
                    }
                    else if (thumb.Hovered)
                    {
                        image = Resources.BVSliderThumbBottomHovered;
                    }
                    else
                    {
                        image = Resources.BVSliderThumbBottomNormal;
                    }
                    gripMargin = new Padding(1, 1, 1, 2);
                    break;
            }

            // This return for disabled thumbs skips the dictionary, so nothing is stored for them.
            if (image == null)
            {
                return Glyph.Empty;
            }

            Glyph glyph;
            if (!_glyphs.TryGetValue(image, out glyph))
            {
                // gripMargin is used only when the glyph is first created for this bitmap.
                TextureGlyph textureGlyph = new TextureGlyph(image, gripMargin);
                
                if (Elegant.Ui.Control.ScaleFactor.Width > 1)
                {
                    textureGlyph.InterpolationMode = InterpolationMode.HighQualityBicubic;
                }

                _glyphs[image] = textureGlyph;
                glyph = textureGlyph;
            }

            return glyph;
        }

        public override Glyph GetTickGlyph(Slider slider)
        {
            Bitmap image = Resources.BVSliderTic;

            Glyph glyph;
            if (!_glyphs.TryGetValue(image, out glyph))
            {
                // The tick glyph has 1 pixel of top and bottom padding and none at the sides.
                glyph = new TextureGlyph(image, new Padding(0, 1, 0, 1));
                _glyphs[image] = glyph;
            }
            return glyph;
        }

        public override Size GetThumbSize(SliderThumb thumb)
        {
            // The 9x13 base size is scaled, like the button size.
            return ContentScale.ScaleSize(new Size(9, 13));
        }

        public override int GetThumbOffset(SliderThumb thumb)
        {
            // A constant 2 pixels, not passed through ContentScale.
            return 2;
        }

        /// <summary>
        /// Belongs to one manager instance and grows by one entry per distinct Bitmap object seen.
        /// </summary>
        private readonly Dictionary<Bitmap, Glyph> _glyphs = new Dictionary<Bitmap, Glyph>();
    }
}
