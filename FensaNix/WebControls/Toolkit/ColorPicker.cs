/*
 * An ASP.NET control that lets a user pick a colour and posts the choice back as its Color
 * property. OnInit registers the embedded scripts, the image URLs and the stylesheet once per
 * page. Render writes a swatch, a picker icon that calls the client-side showColorPicker, and a
 * hidden input named by UniqueID. On postback, LoadPostData compares the posted value with Color,
 * which SaveViewState and LoadViewState carry between requests. When the value differs, the page
 * later calls RaisePostDataChangedEvent, which fires ColorChanged. The two static helpers convert
 * between colour strings and System.Drawing.Color.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Security.Permissions;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace FensaNix.WebControls.Toolkit
{
    [ToolboxData("<{0}:ColorPicker runat=server></{0}:ColorPicker>")]
    [ToolboxBitmap(typeof(ColorPicker), "FensaNix.WebControls.Toolkit.images.color_picker_icon.jpg")]
    [DefaultProperty("Text")]
    public class ColorPicker : WebControl, IPostBackDataHandler
    {
        /// <summary>
        /// Starts null, because DefaultValue on Color only informs designers and serialization. It
        /// is persisted through the Pair in SaveViewState, not through the ViewState dictionary.
        /// </summary>
        private string color;

        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue("#000000")]
        [Localizable(true)]
        public string Color
        {
            get { return color; }
            set { color = value; }
        }

        [DefaultValue(false)]
        [Themeable(false)]
        [Category("Behavior")]
        public virtual bool AutoPostBack
        {
            get
            {
                // An unset entry reads as null, so AutoPostBack is false until it is assigned.
                object autoPost = ViewState["AutoPostBack"];
                return autoPost != null && (bool)autoPost;
            }
            set
            {
                ViewState["AutoPostBack"] = value;
            }
        }

        #region Events

        public event EventHandler ColorChanged;

        #endregion

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            string script_path_color_functions = Page.ClientScript.GetWebResourceUrl(typeof(ColorPicker),
                "FensaNix.WebControls.Toolkit.Javascript.color_functions.js");
            // Registrations are keyed by name, so several pickers on one page include each script
            // only once.
            Page.ClientScript.RegisterClientScriptInclude("color_functions.js", script_path_color_functions);
            
            string script_path_color_class = Page.ClientScript.GetWebResourceUrl(typeof(ColorPicker),
                "FensaNix.WebControls.Toolkit.Javascript.js_color_picker_v2.js");
            Page.ClientScript.RegisterClientScriptInclude("js_color_picker_v2.js", script_path_color_class);

            // Defines global script variables that hold the image URLs. The fixed key
            // "initColorPicker" makes the page emit this block only once.
            string script_path_color_class_init = String.Format(@"
            var form_widget_amount_slider_handle = '{0}';
            var tab_right_active = '{1}';
            var tab_right_inactive = '{2}';
            var tab_left_active = '{3}';
            var tab_left_inactive = '{4}';
            ",
                Page.ClientScript.GetWebResourceUrl(typeof(ColorPicker), "FensaNix.WebControls.Toolkit.images.slider_handle.gif"),
                Page.ClientScript.GetWebResourceUrl(typeof(ColorPicker), "FensaNix.WebControls.Toolkit.images.tab_right_active.gif"),
                Page.ClientScript.GetWebResourceUrl(typeof(ColorPicker), "FensaNix.WebControls.Toolkit.images.tab_right_inactive.gif"),
                Page.ClientScript.GetWebResourceUrl(typeof(ColorPicker), "FensaNix.WebControls.Toolkit.images.tab_left_active.gif"),
                Page.ClientScript.GetWebResourceUrl(typeof(ColorPicker), "FensaNix.WebControls.Toolkit.images.tab_left_inactive.gif")
                );
            Page.ClientScript.RegisterStartupScript(Page.GetType(), "initColorPicker", script_path_color_class_init, true);


            // Needs a server-side head, otherwise Page.Header is null. The ID lookup keeps the
            // page to a single stylesheet link.
            if (Page.Header.FindControl("Toolkit_ColorPicker_Style") == null)
            {
                HtmlGenericControl stylelink = new HtmlGenericControl("link");
                stylelink.ID = "Toolkit_ColorPicker_Style";
                stylelink.Attributes.Add("href", Page.ClientScript.GetWebResourceUrl(typeof(ColorPicker), "FensaNix.WebControls.Toolkit.Styles.js_color_picker_v2.css"));
                stylelink.Attributes.Add("type", "text/css");
                stylelink.Attributes.Add("rel", "stylesheet");
                Page.Header.Controls.Add(stylelink);
            }
            if (AutoPostBack)
            {
                // The returned string is discarded. The call is made so the page registers its
                // postback script.
                Page.ClientScript.GetPostBackEventReference(this, "");
            }
        }
   

        /// <summary>
        /// The saved state pairs the base state with the colour string, so it must stay in step
        /// with the casts in LoadViewState.
        /// </summary>
        protected override object SaveViewState()
        {
            return new Pair(base.SaveViewState(), Color);
        }

        protected override void LoadViewState(object savedState)
        {
            Pair state = (Pair)savedState;
            base.LoadViewState(state.First);
            Color = (string)state.Second;
        }

        /// <summary>
        /// postDataKey is the UniqueID written as the hidden input's name in Render. Returning true
        /// queues RaisePostDataChangedEvent.
        /// </summary>
        public bool LoadPostData(string postDataKey, NameValueCollection postData)
        {
            String postedValue = postData[postDataKey];
            String sColor = Color;

            // A missing key counts as a change and sets Color to null. The comparison is ordinal,
            // so with Color "#FF0000" a posted "#ff0000" is a change, while "#FF0000" returns
            // false.
            if (postedValue == null || sColor != postedValue)
            {
                Color = postedValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The page calls this only after LoadPostData returned true, once all post data has been
        /// loaded.
        /// </summary>
        public void RaisePostDataChangedEvent()
        {
            OnColorChanged(EventArgs.Empty);
        }

        #region Event Handlers

        public void OnColorChanged(EventArgs e)
        {
            // With no subscribers, nothing happens.
            if (ColorChanged != null)
            {
                ColorChanged(this, e);
            }
        }

        #endregion

        protected override void Render(HtmlTextWriter output)
        {
            StringBuilder sb = new StringBuilder();
            string script_path_icon = Page.ClientScript.GetWebResourceUrl(typeof(ColorPicker), "FensaNix.WebControls.Toolkit.images.color_picker_icon.jpg");

            // The label with id ID + "_input" is the swatch the script recolours. Color is
            // attribute-encoded before it goes into the style.
            sb.Append(string.Format(@"<div style=""display:inline;""><div style=""border:solid 1px #000;width:86px;float:left;""><label style=""display:block;background-color:{0};width:80px;margin:3px;"" id=""{1}"">&nbsp;</label></div>", System.Web.HttpUtility.HtmlAttributeEncode(Color), this.ID + "_input"));
            // The two branches differ only in the literal passed as showColorPicker's fourth
            // argument.
            if (AutoPostBack)
            {
                sb.Append(string.Format(@"<img src=""{0}"" alt=""Color Picking"" style=""float:left;margin-left:5px;cursor:hand;"" onclick=""showColorPicker(this,document.getElementById('{1}'),document.getElementById('{2}'),{3});return false;""/></div>",
                script_path_icon, this.ID + "_input", this.ID + "_hiddeninput", "true"));
            }
            else
            {
                sb.Append(string.Format(@"<img src=""{0}"" alt=""Color Picking"" style=""float:left;margin-left:5px;cursor:hand;"" onclick=""showColorPicker(this,document.getElementById('{1}'),document.getElementById('{2}'),{3});return false;""/></div>",
                script_path_icon, this.ID + "_input", this.ID + "_hiddeninput", "false"));
            }
            output.Write(sb);

            output.WriteBeginTag("input");
            output.WriteAttribute("name", UniqueID);
            output.WriteAttribute("type", "text");
            output.WriteAttribute("size", "10");
            output.WriteAttribute("style", "display:none;");
            // Seven characters fit the "#RRGGBB" form.
            output.WriteAttribute("maxlength", "7");

            // The true argument HTML-encodes the value.
            output.WriteAttribute("value", Color, true);

            // The onclick script finds this input by ID + "_hiddeninput", so it can only be found
            // when ID is set.
            if (ID != null)
                output.WriteAttribute("id", ID + "_hiddeninput");
            output.Write('>');
        }

        public static Color ConvertStringToColor(string colorString)
        {
            Color parsedColor;

            // Throws on null or empty input. A '#' followed by up to six digits is left-padded
            // with zeros, so "#F0" becomes "0000F0", giving red 0, green 0 and blue 240. Non-hex
            // digits make Convert.ToInt32 throw.
            if (colorString[0] == '#' && colorString.Length < 8)
            {
                string hexnumbers = colorString.Substring(1);
                while (hexnumbers.Length != 6)
                    hexnumbers = "0" + hexnumbers;

                int red = Convert.ToInt32(hexnumbers.Substring(0, 2), 16);
                int green = Convert.ToInt32(hexnumbers.Substring(2, 2), 16);
                int blue = Convert.ToInt32(hexnumbers.Substring(4, 2), 16);

                parsedColor = System.Drawing.Color.FromArgb(red, green, blue);
            }
            else
                parsedColor = System.Drawing.Color.FromName(colorString);
            return parsedColor;
        }

        public static String ColorToString(Color color)
        {
            string colorText;
            // Named colours come back as their name, such as "Red". Colours built by FromArgb,
            // including those from ConvertStringToColor, take the hex branch.
            if (color.IsKnownColor || color.IsNamedColor || color.IsSystemColor)
                colorText = color.Name;
            else
            {
                // For an opaque colour, "X" yields eight digits with alpha first.
                // FromArgb(255,18,52,86) gives "FF123456", and Substring(2) turns that into
                // "#123456".
                string hexval = color.ToArgb().ToString("X");
                colorText = "#" + hexval.Substring(2);
            }
            return colorText;
        }

       
    }
}
