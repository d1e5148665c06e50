/*
 * Tests ColorPicker's colour-to-string conversions in both directions and its postback handling.
 * LoadPostData must report a change only when the posted value differs from Color.
 * RaisePostDataChangedEvent, called afterwards as the page framework does, must raise ColorChanged
 * exactly once.
 */
using System.Collections.Specialized;
using System.Drawing;
using FensaNix.WebControls.Toolkit;
using Xunit;

namespace Enterprise.Tests.FensaNix
{
    public class ColorPickerTests
    {
        [Fact]
        public void ColoursConvertBothWays()
        {
            Assert.Equal(Color.FromArgb(0x33, 0x66, 0x99).ToArgb(), ColorPicker.ConvertStringToColor("#336699").ToArgb());
            // #abc is read as the number 0xABC, not widened to #aabbcc: red 0, green 0x0A = 10,
            // blue 0xBC = 188.
            Assert.Equal(Color.FromArgb(0, 10, 188).ToArgb(), ColorPicker.ConvertStringToColor("#abc").ToArgb());
            Assert.Equal(Color.Red, ColorPicker.ConvertStringToColor("Red"));
            Assert.Equal("#336699", ColorPicker.ColorToString(Color.FromArgb(0x33, 0x66, 0x99)));
            // Named colours keep their names on the way back, while other colours come back as
            // #rrggbb.
            Assert.Equal("Red", ColorPicker.ColorToString(Color.Red));
        }

        [Fact]
        public void PostedColourChangeRaisesTheEvent()
        {
            var picker = new ColorPicker { Color = "#000000" };
            var changed = 0;
            picker.ColorChanged += (s, e) => changed++;

            // The same value as Color returns false; the changed value returns true and already
            // updates Color before the event is raised.
            Assert.False(picker.LoadPostData("c", new NameValueCollection { { "c", "#000000" } }));
            Assert.True(picker.LoadPostData("c", new NameValueCollection { { "c", "#ff0000" } }));
            picker.RaisePostDataChangedEvent();

            Assert.Equal("#ff0000", picker.Color);
            Assert.Equal(1, changed);
        }
    }
}
