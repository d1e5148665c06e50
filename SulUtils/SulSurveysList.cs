/*
 * A survey-list form that checks the user's permission on load, fills its embedded survey list
 * without a date filter, and appends review scores for the active venue to the score labels. The
 * two date pickers keep From at or before To; the Filter button reloads the list for that range.
 * Failures while loading scores or filtering are logged, not raised. Layout and captions come from
 * the form's resource file, and InitializeComponent wires only names and event handlers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace SulUtils
{
    /// <summary>
    /// Summary description for SulSurveysList.
    /// </summary>
    public class SulSurveysList : FormTemplate
    {
        private System.Windows.Forms.Button buttonClose;
        /// <summary>
        /// Embedded list control. Load and the Filter button both call its refreshList with -1,
        /// first with no dates and then with the two picker dates.
        /// </summary>
        private SulUtils.SulSurveys SulSurveys;
        private System.Windows.Forms.GroupBox groupBoxPropertyScores;
        /// <summary>
        /// Each score label's designer text is the caption the score is appended to, so the text
        /// grows by one score each time loadTotalScores runs.
        /// </summary>
        private System.Windows.Forms.Label labelValueScore;
        private System.Windows.Forms.Label labelLocationScore;
        private System.Windows.Forms.Label labelComfortScore;
        private System.Windows.Forms.Label labelCleanScore;
        private System.Windows.Forms.Label labelReviewScore;
        private GroupBox groupBoxFilter;
        private Button buttonFilter;
        private Label labelFilterTo;
        private Label labelFilterFrom;
        private DateTimePicker dateTimePickerFilterTo;
        private DateTimePicker dateTimePickerFilterFrom;

        private System.ComponentModel.Container components = null;

        public SulSurveysList()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each control gets its placement and text from resources via ApplyResources.
        /// SuspendLayout before and ResumeLayout after keep the controls from being laid out again
        /// after every property change.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SulSurveysList));
            this.buttonClose = new System.Windows.Forms.Button();
            this.SulSurveys = new SulUtils.SulSurveys();
            this.groupBoxPropertyScores = new System.Windows.Forms.GroupBox();
            this.labelValueScore = new System.Windows.Forms.Label();
            this.labelLocationScore = new System.Windows.Forms.Label();
            this.labelComfortScore = new System.Windows.Forms.Label();
            this.labelCleanScore = new System.Windows.Forms.Label();
            this.labelReviewScore = new System.Windows.Forms.Label();
            this.groupBoxFilter = new System.Windows.Forms.GroupBox();
            this.dateTimePickerFilterFrom = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerFilterTo = new System.Windows.Forms.DateTimePicker();
            this.labelFilterFrom = new System.Windows.Forms.Label();
            this.labelFilterTo = new System.Windows.Forms.Label();
            this.buttonFilter = new System.Windows.Forms.Button();
            this.groupBoxPropertyScores.SuspendLayout();
            this.groupBoxFilter.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            
            resources.ApplyResources(this.SulSurveys, "SulSurveys");
            this.SulSurveys.Name = "SulSurveys";

            this.groupBoxPropertyScores.Controls.Add(this.labelValueScore);
            this.groupBoxPropertyScores.Controls.Add(this.labelLocationScore);
            this.groupBoxPropertyScores.Controls.Add(this.labelComfortScore);
            this.groupBoxPropertyScores.Controls.Add(this.labelCleanScore);
            this.groupBoxPropertyScores.Controls.Add(this.labelReviewScore);
            resources.ApplyResources(this.groupBoxPropertyScores, "groupBoxPropertyScores");
            this.groupBoxPropertyScores.Name = "groupBoxPropertyScores";
            this.groupBoxPropertyScores.TabStop = false;

            resources.ApplyResources(this.labelValueScore, "labelValueScore");
            this.labelValueScore.Name = "labelValueScore";

            resources.ApplyResources(this.labelLocationScore, "labelLocationScore");
            this.labelLocationScore.Name = "labelLocationScore";

            resources.ApplyResources(this.labelComfortScore, "labelComfortScore");
            this.labelComfortScore.Name = "labelComfortScore";

            resources.ApplyResources(this.labelCleanScore, "labelCleanScore");
            this.labelCleanScore.Name = "labelCleanScore";

            resources.ApplyResources(this.labelReviewScore, "labelReviewScore");
            this.labelReviewScore.Name = "labelReviewScore";
            // 
            // groupBoxFilter
            // 
            this.groupBoxFilter.Controls.Add(this.buttonFilter);
            this.groupBoxFilter.Controls.Add(this.labelFilterTo);
            this.groupBoxFilter.Controls.Add(this.labelFilterFrom);
            this.groupBoxFilter.Controls.Add(this.dateTimePickerFilterTo);
            this.groupBoxFilter.Controls.Add(this.dateTimePickerFilterFrom);
            resources.ApplyResources(this.groupBoxFilter, "groupBoxFilter");
            this.groupBoxFilter.Name = "groupBoxFilter";
            this.groupBoxFilter.TabStop = false;
            // 
            // dateTimePickerFilterFrom
            // 
            resources.ApplyResources(this.dateTimePickerFilterFrom, "dateTimePickerFilterFrom");
            this.dateTimePickerFilterFrom.Name = "dateTimePickerFilterFrom";
            this.dateTimePickerFilterFrom.ValueChanged += new System.EventHandler(this.dateTimePickerFilterFrom_ValueChanged);
            // 
            // dateTimePickerFilterTo
            // 
            resources.ApplyResources(this.dateTimePickerFilterTo, "dateTimePickerFilterTo");
            this.dateTimePickerFilterTo.Name = "dateTimePickerFilterTo";
            this.dateTimePickerFilterTo.ValueChanged += new System.EventHandler(this.dateTimePickerFilterTo_ValueChanged);
            // 
            // labelFilterFrom
            // 
            resources.ApplyResources(this.labelFilterFrom, "labelFilterFrom");
            this.labelFilterFrom.Name = "labelFilterFrom";
            // 
            // labelFilterTo
            // 
            resources.ApplyResources(this.labelFilterTo, "labelFilterTo");
            this.labelFilterTo.Name = "labelFilterTo";
            // 
            // buttonFilter
            // 
            resources.ApplyResources(this.buttonFilter, "buttonFilter");
            this.buttonFilter.Name = "buttonFilter";
            this.buttonFilter.UseVisualStyleBackColor = true;
            this.buttonFilter.Click += new System.EventHandler(this.buttonFilter_Click);
            // 
            // SulSurveysList
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxFilter);
            this.Controls.Add(this.groupBoxPropertyScores);
            this.Controls.Add(this.SulSurveys);
            this.Controls.Add(this.buttonClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SulSurveysList";
            this.Load += new System.EventHandler(this.SulSurveysList_Load );
            this.groupBoxPropertyScores.ResumeLayout(false);
            this.groupBoxPropertyScores.PerformLayout();
            this.groupBoxFilter.ResumeLayout(false);
            this.groupBoxFilter.PerformLayout();
            this.ResumeLayout(false);

        }

        private void buttonClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Without the survey permission, the form closes before any data is loaded.
        /// </summary>
        private void SulSurveysList_Load(object sender, System.EventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute((int)SdlSecuredFunctions.LoadBookingSurveys, this))
            {
                this.Close();
                return;
            }

           // The first load is unfiltered. The date range applies only through the Filter button.
           this.SulSurveys.refreshList(-1);
            // Runs after the list refresh. Its own errors are caught and logged, so Load always
            // finishes once the permission check passes.
            loadTotalScores();

        }
        private void loadTotalScores()
        {
            try
            {
                string propertyScoresJson;
                // Scores are read from the active venue only after the retrieve call succeeds. On
                // failure, its out text is shown instead.
                if(SdlDB.DBServer.RetrieveBDCGRPropertyScores(out propertyScoresJson))
                {
                    SdlVenueInfo venueInfo = SdlDB.DBServer.GetActiveVenue();
                    // Appends to the designer text, which serves as the caption. "0.0" gives one
                    // decimal, so 8.46 shows as 8.5.
                    labelCleanScore.Text += venueInfo.ReviewCleanScore.ToString("0.0");
                    labelComfortScore.Text += venueInfo.ReviewComfortScore.ToString("0.0");
                    labelLocationScore.Text += venueInfo.ReviewLocationScore.ToString("0.0");
                    labelValueScore.Text += venueInfo.ReviewValueScore.ToString("0.0");
                    // The total score goes on its own label, next to the four category scores
                    // above.
                    labelReviewScore.Text += venueInfo.ReviewTotalScore.ToString("0.0");
                }
                else
                {
                    MessageBox.Show("Could not load Booking.com property scores\n"+propertyScoresJson, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch(Exception e)
            {
                // Failures are only logged.
                SdlDB.WriteLog(e);
            }
        }

        private void buttonFilter_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the date parts are compared and passed, so a same-day range with different
                // times is accepted.
                if (dateTimePickerFilterFrom.Value.Date > dateTimePickerFilterTo.Value.Date)
                {
                    MessageBox.Show("From date cannot be later that to date", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // Date drops the time of day, so both bounds reach refreshList as midnight of
                // their chosen days.
                SulSurveys.refreshList(-1, dateTimePickerFilterFrom.Value.Date, dateTimePickerFilterTo.Value.Date);
            }
            catch (Exception ex)
            {
                // The user sees no message. The failure only goes to the log.
                SdlDB.WriteLog(ex);
                return;
            }
        }

        /// <summary>
        /// Pulling the other picker along keeps From at or before To. The other handler then finds
        /// its condition false, so the two do not loop.
        /// </summary>
        private void dateTimePickerFilterFrom_ValueChanged(object sender, EventArgs e)
        {
            if (dateTimePickerFilterFrom.Value.Date > dateTimePickerFilterTo.Value.Date)
            {
                // The full value, time included, is copied, so both pickers hold the same moment
                // afterwards.
                dateTimePickerFilterTo.Value = dateTimePickerFilterFrom.Value;
            }
        }

        private void dateTimePickerFilterTo_ValueChanged(object sender, EventArgs e)
        {
            if (dateTimePickerFilterFrom.Value.Date > dateTimePickerFilterTo.Value.Date)
            {
                // Mirrors the From handler: moving To before From drags From back to the same
                // value.
                dateTimePickerFilterFrom.Value = dateTimePickerFilterTo.Value;
            }
        }
    }
}
