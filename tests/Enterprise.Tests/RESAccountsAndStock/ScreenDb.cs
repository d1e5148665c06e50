using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.RES;

namespace Enterprise.Tests.RESAccountsAndStock
{
    /// <summary>
    /// The RES window on LordaliaServer (RealRes) for the stock, commission, room status, interface, export, tips and
    /// channel screens, the tables they keep emptied; the screens are worked through their lists and buttons.
    /// </summary>
    public class ScreenDb : IDisposable
    {
        public readonly RealRes Res;

        public ScreenDb(ResWindow pWindow)
        {
            Res = new RealRes(pWindow);
            Res.Db.Sql(string.Join(";", new[] { "SdlGoodsOnHand", "SdlIssuedStock", "SdlStorageAreas", "SdlAgentRates", "GarletorProducts", "GarletorProductStatuses",
                "SdlAccountingExports", "GarletorGLCodes", "SdChannels", "SdVenueChannels", "SxChannelRooms" }.Select(t => "DELETE FROM " + t)));
        }

        /// <summary>The rows pSql reads through the service, each as its values joined by "|".</summary>
        public string[] Rows(string pSql)
        {
            return Res.S.GetDataSet1(pSql).Tables[0].Rows.Cast<DataRow>()
                .Select(r => string.Join("|", r.ItemArray.Select(v => v is decimal ? ((decimal)v).ToString("0.00") : Convert.ToString(v)))).ToArray();
        }

        public static T Open<T>(T pForm) where T : Form
        {
            pForm.Show();
            Application.DoEvents();
            return pForm;
        }

        private static IEnumerable<Control> all(Control pParent)
        {
            return pParent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(all(c)));
        }

        public static T Find<T>(Form pForm, int pIndex = 0) where T : Control
        {
            return all(pForm).OfType<T>().ElementAt(pIndex);
        }

        /// <summary>The list's rows, each as its cells' texts joined by "|".</summary>
        public static string[] Rows(Form pForm)
        {
            return Find<ListView>(pForm).Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();
        }

        /// <summary>Selects the rows of the ids given and presses the button.</summary>
        public static void Press(Form pForm, string pButton, params int[] pSelect)
        {
            foreach (ListViewItem item in Find<ListView>(pForm).Items) item.Selected = pSelect.Contains((int)item.Tag);
            Click(pForm, pButton);
        }

        public static void Click(Form pForm, string pButton)
        {
            all(pForm).OfType<Button>().First(b => b.Text == pButton).PerformClick();
            Application.DoEvents();
        }

        public static string Message(Form pForm)
        {
            return all(pForm).OfType<Label>().Last().Text;
        }

        public void Dispose()
        {
            Res.Dispose();
        }
    }
}
