/*
 * Exercises the Caltanex editors and forms in-process: NumberEditor and DateCombo parsing and
 * clamping, PropertyBrowser unit checks run through its PropertyGrid's type converters,
 * frmConflictResolver's save rules, ComboBoxEx's drop-down and auto-complete, and DataBinding
 * round-trips of an image column against the SQL Server fixture. The constructor fixes the thread
 * culture, so grouping, decimal and date expectations hold on any machine. The image tests share
 * ImageBinder, which inserts a row holding a small JPEG and returns a binder already loaded with
 * it. Raise and Context let tests call protected handlers and type converters the way the controls
 * themselves would.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Caltanex;
using Caltanex.Forms;
using Enterprise.Tests.SqlServer;
using Xunit;

namespace Enterprise.Tests.Caltanex
{
    /// <summary>
    /// One SqlServerFixture is shared by every test in the class, while xUnit builds a new instance
    /// of the class for each test.
    /// </summary>
    public class CaltanexTests : IClassFixture<SqlServerFixture>
    {
        private readonly SqlServerFixture server;

        public CaltanexTests(SqlServerFixture server)
        {
            this.server = server;
            // This runs again for each test because the class is rebuilt per test. The
            // expectations "1,234.5", "12.50" and "15%" depend on en-US group and decimal
            // separators.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        }

        [Fact]
        public void NumberEditor_ParsesPercentAndThousands_ClampsAndIgnoresBadText()
        {
            // Maximum caps the value at 100, and N2 is the format used to redisplay it.
            var ne = new NumberEditor { FormatString = "N2", Maximum = 100m };
            ne.Text = "1,234.5";
            // Assigning grouped text through Text leaves the editor null, while the same string
            // assigned through Value below is parsed, so the two paths behave differently.
            Assert.True(ne.IsNull);
            ne.Value = "1,234.5";
            // 1,234.5 parses to 1234.5, which is over Maximum, so it is clamped to 100.
            Assert.Equal(100m, ne.Value);
            ne.Text = "12.5";
            Assert.Equal(12.5m, ne.Value);
            // Text input is parsed to 12.5 and then rewritten with N2 as "12.50".
            Assert.Equal("12.50", ne.Text);
            ne.Value = "15%";
            // A trailing percent sign divides by 100, so 15 becomes 0.15.
            Assert.Equal(0.15m, ne.Value);
            ne.Text = "abc";
            // Unparsable text is ignored, and the previous value 0.15 stays.
            Assert.Equal(0.15m, ne.Value);
            ne.NullText = "(none)";
            ne.Value = "";
            Assert.True(ne.IsNull);
            // An empty value makes the editor null, and it then shows NullText instead of a
            // number.
            Assert.Equal("(none)", ne.Text);
            ne.AllowDecimals = false;
            ne.Value = "42";
            // The expected value is a boxed int, so with AllowDecimals off the value must come
            // back as an int and not as the decimal 42m.
            Assert.Equal(42, ne.Value);
        }

        [Fact]
        public void DateCombo_ParsesFormatsClampsAndNulls()
        {
            var dc = new DateCombo { FormatString = "yyyy-MM-dd", NullText = "none" };
            // The string is parsed with FormatString and then shown again in that same form.
            dc.Value = "2024-03-05";
            Assert.Equal(new DateTime(2024, 3, 5), dc.Value);
            Assert.Equal("2024-03-05", dc.Text);
            dc.Minimum = new DateTime(2010, 1, 1);
            dc.Value = new DateTime(1990, 5, 5);
            // Minimum is set after the first value. A later value below it is raised to Minimum,
            // read here through Date.
            Assert.Equal(new DateTime(2010, 1, 1), dc.Date);
            dc.Value = "not a date";
            // Unlike NumberEditor, unparsable input does not keep the old date: it clears the
            // value to DBNull and shows NullText.
            Assert.Equal(DBNull.Value, dc.Value);
            Assert.Equal("none", dc.Text);
        }

        [Fact]
        public void PropertyBrowser_MassAndTemperatureEditorsCheckUnitsOfTheMeasurementSystem()
        {
            var props = new DataTable();
            // Rows give each property an ID, a display name, a description and a numeric type.
            // Below, Weight (type 10) is checked with mass units and Heat (type 11) with
            // temperature units.
            props.Columns.Add("ID"); props.Columns.Add("Name"); props.Columns.Add("Desc"); props.Columns.Add("Type", typeof(int));
            props.Rows.Add("1", "Weight", "", 10);
            props.Rows.Add("2", "Heat", "", 11);
            var values = new DataTable();
            // The values table starts empty, so each property begins with no stored value.
            values.Columns.Add("ValueID"); values.Columns.Add("Ref"); values.Columns.Add("Value");
            var pb = new PropertyBrowser
            {
                PropertyListTable = props, PropertyIDField = "ID", PropertyDisplayField = "Name", PropertyDescriptionField = "Desc",
                PropertyDataTypeField = "Type", ValuesTable = values, ValueReferenceField = "Ref", ValueField = "Value", ValueIDField = "ValueID"
            };
            // Finds the one PropertyGrid inside the browser and runs the named property's
            // converter on the text, as the grid does when a user types. Context supplies the
            // selected object and descriptor.
            Func<string, string, object> enter = (name, text) =>
            {
                object bag = pb.Controls.OfType<PropertyGrid>().Single().SelectedObject;
                PropertyDescriptor pd = TypeDescriptor.GetProperties(bag)[name];
                return pd.Converter.ConvertFrom(new Context(bag, pd), CultureInfo.CurrentCulture, text);
            };

            // FillProperties builds the grid's object from the two tables, so it must run before
            // enter can find any property.
            pb.FillProperties();
            Assert.Equal("5 kg", enter("Weight", "5 kg"));
            Assert.Equal("20 C", enter("Heat", "20 C"));
            // Text that is only whitespace converts to an empty string rather than throwing.
            Assert.Equal("", enter("Weight", "  "));
            // Under the default system, only metric units pass; pounds and Fahrenheit raise
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => enter("Weight", "5 lb"));
            Assert.Throws<ArgumentException>(() => enter("Heat", "68 F"));

            pb.MeasurementSystem = PropertyBrowser.MeasurementSystems.USStandard;
            // FillProperties is called again so the rebuilt converters use USStandard. The
            // accepted and rejected units then swap.
            pb.FillProperties();
            Assert.Equal("10 stones", enter("Weight", "10 stones"));
            Assert.Equal("68 F", enter("Heat", "68 F"));
            Assert.Throws<ArgumentException>(() => enter("Weight", "5 kg"));
            Assert.Throws<ArgumentException>(() => enter("Heat", "20 C"));
        }

        [Fact]
        public void ConflictResolver_StaysOpenUntilEachRowIsDecided_ThenOkOnlyIfOneChangeOfYoursIsKept()
        {
            var f = new frmConflictResolver();
            // Each conflict gives a field name and three values; the results table has one row per
            // conflict, in the order added.
            f.AddConflict("Name", "Ann", "Anna", "Anne");
            f.AddConflict("Phone", "1", "2", "3");
            // Shown so that PerformClick on the save button raises its Click.
            f.Show();
            var save = (Button)f.Controls.Find("btnSave", false)[0];
            // The test edits the form's result rows directly, as ticking the grid would, and
            // expects save to read them back.
            DataTable rows = f.GetResults();
            rows.Rows[0]["AcceptTheirs"] = true;
            save.PerformClick();
            Assert.Equal(DialogResult.None, f.DialogResult);
            // With only row 0 decided, save keeps the form open (DialogResult None) and puts an
            // error on the undecided row 1.
            Assert.NotEqual("", rows.Rows[1].RowError);
            rows.Rows[1]["AcceptYours"] = true;
            save.PerformClick();
            // Both rows are now decided and row 1 keeps "yours", so the form closes with OK.
            Assert.Equal(DialogResult.OK, f.DialogResult);

            var g = new frmConflictResolver();
            g.AddConflict("Name", "Ann", "Anna", "Anne");
            g.AddConflict("Phone", "1", "2", "3");
            g.Show();
            g.GetResults().Rows[0]["AcceptTheirs"] = true;
            g.GetResults().Rows[1]["AcceptTheirs"] = true;
            ((Button)g.Controls.Find("btnSave", false)[0]).PerformClick();
            // Every row takes "theirs", so none of the user's changes is kept and the result is
            // Cancel.
            Assert.Equal(DialogResult.Cancel, g.DialogResult);
        }

        [Fact]
        public void ComboBoxEx_OnAForm_PicksFromItsDropDownAndAutoCompletesWithinTheList()
        {
            var form = new Form();
            var cbo = new ComboBoxEx();
            cbo.Items.Add(1, "Apple");
            cbo.Items.Add(2, "Banana");
            // The combo is put on a form that is then shown, so its handle exists before the
            // drop-down is opened.
            form.Controls.Add(cbo);
            form.Show();
            try
            {
                cbo.ShowDropDown();
                Assert.True(cbo.ShowingDropDown);
                // The drop-down is a separate form named frmDropDownList in Application.OpenForms,
                // and its first control is the list.
                var list = (ListBox)Application.OpenForms.Cast<Form>().Single(x => x.Name == "frmDropDownList").Controls[0];
                list.SelectedIndex = 1;
                // OnClick is protected, so it is raised through reflection. Clicking index 1
                // commits value 2 and "Banana" and closes the drop-down.
                Raise(list, "OnClick", EventArgs.Empty);
                Assert.Equal(2, cbo.Value);
                Assert.Equal("Banana", cbo.Text);
                Assert.False(cbo.ShowingDropDown);

                cbo.Value = DBNull.Value;
                // With the value cleared, typing 'a' completes to the first item that starts with
                // it: value 1, "Apple".
                Raise(cbo, "OnKeyPress", new KeyPressEventArgs('a'));
                Assert.Equal(1, cbo.Value);
                Assert.Equal("Apple", cbo.Text);
                // The completed part "pple" is left selected, so the next key replaces it instead
                // of appending to it.
                Assert.Equal("pple", cbo.SelectedText);
                Raise(cbo, "OnKeyPress", new KeyPressEventArgs('x'));
                // "ax" matches no item, so auto-complete stays within the list and the value stays
                // 1.
                Assert.Equal(1, cbo.Value);
            }
            finally
            {
                // Disposing in finally keeps a failed assertion from leaving the form open for
                // later tests.
                form.Dispose();
            }
        }

        [Fact]
        public void DataBinding_UpdateWithNoPictureShown_StoresNoImage()
        {
            var pic = new PictureBox();
            DataBinding binder = ImageBinder(pic, out int id);
            pic.Image = null;
            // The picture is cleared after the row was loaded, so Update writes the empty picture
            // back.
            Assert.True(binder.Update());
            using (SqlConnection c = server.Open())
                Assert.Equal(DBNull.Value, new SqlCommand("SELECT FileData FROM SdImages WHERE ImageID = " + id, c).ExecuteScalar());
        }

        [Fact]
        public void DataBinding_UpdateLeavesTheBoundPictureUsable()
        {
            var pic = new PictureBox();
            DataBinding binder = ImageBinder(pic, out _);
            Assert.True(binder.Update());
            // Width 4 comes from the 4 x 3 bitmap made in ImageBinder and shows the image still
            // reads after Update.
            Assert.Equal(4, pic.Image.Width);
        }

        [Fact]
        public void DataBinding_LoadingARowWithNoImageClearsThePicture()
        {
            var pic = new PictureBox();
            DataBinding binder = ImageBinder(pic, out _);
            int empty;
            using (SqlConnection c = server.Open())
                empty = Convert.ToInt32(new SqlCommand("INSERT INTO SdImages (FileSize) VALUES (0); SELECT MAX(ImageID) FROM SdImages", c).ExecuteScalar());
            // Setting ID loads that row into the bound controls, replacing the JPEG loaded
            // earlier.
            binder.ID = empty;
            Assert.Null(pic.Image);
        }

        /// <summary>
        /// A binder on SdImages with the picture box bound to FileData, loaded with a new row holding a 4 x 3 JPEG.
        /// </summary>
        private DataBinding ImageBinder(PictureBox pic, out int id)
        {
            // A 4 x 3 bitmap is encoded to JPEG in memory, and the tests check its width of 4
            // later.
            var jpeg = new MemoryStream();
            using (var bitmap = new Bitmap(4, 3))
                bitmap.Save(jpeg, ImageFormat.Jpeg);
            using (SqlConnection c = server.Open())
            {
                // The insert and SELECT MAX run as one batch, so ExecuteScalar returns the new
                // row's ID.
                var insert = new SqlCommand("INSERT INTO SdImages (FileData) VALUES (@Data); SELECT MAX(ImageID) FROM SdImages", c);
                insert.Parameters.AddWithValue("@Data", jpeg.ToArray());
                id = Convert.ToInt32(insert.ExecuteScalar());
            }
            // The binder gets its own connection, built from the connection string, separate from
            // the one used for the insert.
            var binder = new DataBinding { Connection = new SqlConnection(server.ConnectionString), Table = "SdImages", IDField = "ImageID" };
            Assert.Equal(DataRowState.Detached, binder.RowState);   // no schema built yet
            // The stand-in has no sp_columns, so the binder gets the empty table its schema step would build; the load fills it.
            typeof(DataBinding).GetField("pDT", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(binder, new DataTable("SdImages"));
            // The field and property are bound before ID is set, because setting ID loads the row
            // into the bound controls.
            binder.SetDataField(pic, "FileData");
            binder.SetControlProperty(pic, "Image");
            binder.ID = id;
            return binder;
        }

        private static void Raise(Control c, string method, EventArgs e)
        {
            // The protected handler is looked up on Control itself, so it works for any handler
            // Control declares, such as OnClick and OnKeyPress.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
        }

        /// <summary>
        /// The smallest context a converter needs: the instance and descriptor. There is no
        /// container or service, and a component change is always allowed.
        /// </summary>
        private class Context : ITypeDescriptorContext
        {
            public Context(object instance, PropertyDescriptor pd) { Instance = instance; PropertyDescriptor = pd; }
            public object Instance { get; }
            public PropertyDescriptor PropertyDescriptor { get; }
            public IContainer Container => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
            public object GetService(Type serviceType) => null;
        }
    }
}
