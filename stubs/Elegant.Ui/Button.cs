// Stand-in for the Elegant.Ui buttons (the library is not served; own code written from its callers):
// a Windows Forms button that shows its text and its "Normal" ControlImage and, when clicked, raises
// the Executed event of the Command registered under its CommandName. DropDown opens its PopupMenu.
using System.Collections.Generic;
using System.Drawing;
using WF = System.Windows.Forms;

namespace Elegant.Ui
{
    /// <summary>A control the ribbon's quick access toolbar can hold.</summary>
    public interface IControl
    {
    }

    /// <summary>An image for one state of a control ("Normal").</summary>
    public class ControlImage
    {
        internal readonly string State;
        internal readonly Image Image;

        public ControlImage(string state, Image image)
        {
            State = state;
            Image = image;
        }
    }

    public class ControlImageSet
    {
        public List<ControlImage> Images { get; } = new List<ControlImage>();

        /// <summary>The "Normal" image, else the first one, else null.</summary>
        internal Image Normal
        {
            get
            {
                ControlImage found = Images.Find(i => i != null && i.State == "Normal" && i.Image != null) ?? Images.Find(i => i != null && i.Image != null);
                return found == null ? null : found.Image;
            }
        }
    }

    public class ScreenTip
    {
        public string Caption { get; set; }
        public string Text { get; set; }
    }

    public class Button : WF.Button, IControl
    {
        public Button()
        {
            FlatStyle = WF.FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            TextImageRelation = WF.TextImageRelation.ImageAboveText;
        }

        public string Id { get; set; }
        public string CommandName { get; set; }
        public ControlImageSet LargeImages { get; } = new ControlImageSet();
        public ControlImageSet SmallImages { get; } = new ControlImageSet();
        public ScreenTip ScreenTip { get; } = new ScreenTip();

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (Image == null) Image = LargeImages.Normal ?? SmallImages.Normal;
        }

        protected override void OnClick(System.EventArgs e)
        {
            base.OnClick(e);
            RunCommand();
        }

        /// <summary>Raises Executed of the command named by CommandName (also used by the quick access toolbar).</summary>
        internal virtual void RunCommand()
        {
            Command c = Command.Find(CommandName);
            if (c != null) c.Execute();
        }
    }

    public class DropDown : Button
    {
        public PopupMenu Popup { get; set; }

        internal override void RunCommand()
        {
            if (Popup != null) Popup.Show(this);
            else base.RunCommand();
        }
    }
}
