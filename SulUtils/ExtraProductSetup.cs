using System;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;

namespace SulUtils
{
    /// <summary>
    /// The extras the venue offers with a booking (breakfast, transfers, activities...): each with its code,
    /// description, kind, price, tax, the most that may be booked and whether the website shows it. Rows are edited
    /// and added in place and saved for the venue.
    /// </summary>
    public class ExtraProductSetup : FormTemplate
    {
        private SqlSheet mExtras;
        private DataGridView ExtrasGrid;
        private Label MessageLabel;

        public ExtraProductSetup()
        {
            mExtras = new SqlSheet { Title = "Extras", Table = "SdProducts", Key = "ProductID", Columns = new[] { "Code", "Description", "Type", "Price", "Taxed", "MaxQuantity", "DisplayOnWeb" },
                Fixed = new object[] { "@VenueID", SdlCache.ActiveVenueID }, Where = "VenueID=@VenueID" };
            InitializeComponent();
            mExtras.Load(ExtrasGrid);
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Extra products", 720, 420);
            Panel extras = new Panel();
            extras.SetBounds(12, 12, 696, 356);
            extras.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(extras);
            ExtrasGrid = mExtras.Grid(extras);
            ExtrasGrid.DataError += (s, e) => { MessageLabel.Text = "Not a valid value: " + e.Exception.Message; e.ThrowException = false; };
            MessageLabel = ScreenData.Label(this, "", 12, 384, 500);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Save", 522, 382, SaveButton_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ScreenData.Button(this, "Close", 618, 382, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            string refused = mExtras.Refused(ExtrasGrid);
            if (refused != null) { MessageLabel.Text = refused; return; }
            int saved = mExtras.SaveChanges(ExtrasGrid);
            mExtras.Load(ExtrasGrid);
            MessageLabel.Text = saved + " extras saved.";
        }
    }
}
