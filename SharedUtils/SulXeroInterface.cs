/*
 * Hosts an embedded browser that opens an accounting-link connection page, passing venue,
 * accounting type, record ID and user ID in the query string. Each navigation resizes the form to
 * suit the page reached, recentres it and hooks three buttons by element ID. Clicking one of those
 * buttons disables all three and navigates to a Loading page named for the action. When that
 * Loading page arrives, the Navigated handler reads its WaitFor value and moves on to the page of
 * that name in the same folder. mURL is set on every navigation, and the click handler builds its
 * paths from it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using Enums = JalvaVel.LordaliaWCF.Enums;

namespace SharedUtils 
{
	public partial class SulXeroInterface : FormTemplate
	{
		/// <summary>
		/// Both hold -1 when the parameterless constructor is used, and are sent to the page as
		/// they are.
		/// </summary>
		int mAccountingType;
        int mReconID;
        string mURL;

        public SulXeroInterface(Enums.ReportAccountingType pAccountingType, int pReconID)
		{
			InitializeComponent();
            mAccountingType = (int)pAccountingType;
            mReconID = pReconID;
            initialize();
		}

        public SulXeroInterface()
        {
            InitializeComponent();
            mAccountingType = -1;
            mReconID = -1;
            initialize();
        }

        private void initialize()
        {
            WebBrowserXero.Navigate(GetAuthorizeUrl());
        }

        private string GetAuthorizeUrl()
        {
            // For example, venue 5, type 2, ID 40 and user 7 give
            // "LO=5&AccountingType=2&ID=40&UserID=7".
            string lQuery = "LO=" + SdlCache.ActiveVenueID + "&AccountingType=" + mAccountingType + "&ID=" + mReconID + "&UserID=" + SdlCache.ActiveUserID;
            // When accountingLinkUrl returns null, the host depends on IsLordaliaPC; setting Query
            // next replaces any query that URL carried.
            var uriBuilder = new UriBuilder(accountingLinkUrl() ?? "https://" + (SdlCache.IsLordaliaPC() ? "internal" : "services") + ".accounting-link.example/ConnectXero.aspx");
            uriBuilder.Query = lQuery;
            return uriBuilder.Uri.ToString();
        }

        private void WebBrowserXero_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Returns without touching the document when the browser is no longer among the form's
            // controls.
            if (!Controls.Contains(WebBrowserXero))
                return;

            if (!SdlDB.IsConnectedToInternet())
                WebBrowserXero.Document.Write(SdlResources.getValue("strConnectInt"));
            else
            {
                foreach (HtmlElement link in WebBrowserXero.Document.Links)
                {
                    link.Click += WebBrowser_LinkClick;
                }
            }        
            
            WebBrowserXero.Stop();
        }

        private void WebBrowser_LinkClick(object sender, HtmlElementEventArgs e)
        {
            try
            {
                var lSenderElement = (HtmlElement)sender;
                var lElementById = WebBrowserXero.Document.GetElementById("MappingButton");

                if (lElementById != null)
                    lElementById.Enabled = false;
                if ((lElementById = WebBrowserXero.Document.GetElementById("UploadButton")) != null)
                    lElementById.Enabled = false;
                if ((lElementById = WebBrowserXero.Document.GetElementById("AccountButton")) != null)
                    lElementById.Enabled = false;

                var lURLPath = mURL.Substring(0, mURL.IndexOf(".aspx"));
                lURLPath = lURLPath.Substring(0, lURLPath.LastIndexOf('/'));
                // Any other element ID leaves the three buttons disabled and navigates nowhere.
                switch (lSenderElement.Id)
                {
                    case "MappingButton":
                        WebBrowserXero.Navigate(lURLPath + "/Loading.aspx?WaitFor=Mapping");
                        break;
                    case "UploadButton":
                        WebBrowserXero.Navigate(lURLPath + "/Loading.aspx?WaitFor=Uploading");
                        break;
                    case "AccountButton":
                        WebBrowserXero.Navigate(lURLPath + "/Loading.aspx?WaitFor=Accounts");
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        private void WebBrowserXero_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            try
            {
                mURL = e.Url.ToString();

                // The "=Uploading" test keeps "Loading.aspx?WaitFor=Uploading" out of this branch
                // so that it reaches the Loading branch below.
                if (e.Url.ToString().Contains("Authorised") || (e.Url.ToString().Contains("Uploading") && !e.Url.ToString().Contains("=Uploading")))
                {
                    this.Size = new Size(450, 200);
                    // The browser is the form less 35 by 91, e.g. 450x200 gives 415x109.
                    WebBrowserXero.Size = new Size(this.Size.Width - 35, this.Size.Height - 91);
                }
                else if (e.Url.ToString().Contains("Accounting"))
                {
                    // Takes the text after "?Success=", e.g. "true". Text that is not a boolean
                    // makes Convert.ToBoolean throw into the outer catch.
                    var lWait = mURL.Substring(mURL.IndexOf("?Success=") + 9);
                    var lSuccess = lWait != "" ? Convert.ToBoolean(lWait) : false;
                    this.Size = lSuccess ? new Size(255, 135) : new Size(450, 200);
                    WebBrowserXero.Size = new Size(this.Size.Width - 35, this.Size.Height - 91);
                }
                else if (e.Url.ToString().Contains("Loading"))
                {
                    // "?WaitFor=Mapping" gives "Mapping" and a 255x135 form; any other value gives
                    // 255x150.
                    var lWait = mURL.Substring(mURL.IndexOf("?WaitFor=") + 9);

                    this.Size = lWait != "Mapping" ? new Size(255, 150) : new Size(255, 135);
                    WebBrowserXero.Size = new Size(this.Size.Width - 35, this.Size.Height - 91);

                    var lURLPath = mURL.Substring(0, mURL.IndexOf(".aspx"));
                    lURLPath = lURLPath.Substring(0, lURLPath.LastIndexOf('/'));
                    // For example, ".../Loading.aspx?WaitFor=Mapping" leads on to
                    // ".../Mapping.aspx".
                    WebBrowserXero.Navigate(lURLPath + "/" + lWait + ".aspx");
                }
                else
                {
                    // Every other page gets the designer limits, 1024x768 for the form and 992x677
                    // for the browser.
                    this.Size = MaximumSize;
                    WebBrowserXero.Size = WebBrowserXero.MaximumSize;
                }

                try
                {
                    // Centres on the screen holding the form; a failure here leaves the location
                    // unchanged and still lets the buttons be hooked.
                    var lScreen = Screen.FromControl(this).Bounds;
                    Location = new Point((lScreen.Width - Width) / 2, (lScreen.Height - Height) / 2);
                }
                catch (Exception) {}

                // The buttons are looked up again after every navigation, because each new page
                // brings its own elements.
                var lControl = WebBrowserXero.Document.GetElementById("MappingButton");
                if (lControl != null)
                    lControl.Click += WebBrowser_LinkClick;
                if ((lControl = WebBrowserXero.Document.GetElementById("UploadButton")) != null)
                    lControl.Click += WebBrowser_LinkClick;
                if ((lControl = WebBrowserXero.Document.GetElementById("AccountButton")) != null)
                    lControl.Click += WebBrowser_LinkClick;
            }
            catch (Exception)
            {
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
