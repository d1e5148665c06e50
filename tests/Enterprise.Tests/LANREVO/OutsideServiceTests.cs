// The channels' services LordaliaServer calls, on their stand-ins (stubs/HttpServices): Airbnb's reasons and
// cancellations when RES cancels a stay, Booking.com's review scores on the guest surveys list.
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.Server;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using Newtonsoft.Json.Linq;
using Stubs.HttpServices;
using Xunit;

namespace Enterprise.Tests.LANREVO
{
    public class OutsideServiceTests : IClassFixture<ServerFixture>
    {
        readonly ILordaliaServer s;

        public OutsideServiceTests(ServerFixture f)
        {
            s = f.Server;
            // Users are reset to a single active super user 1, who becomes the cache's active
            // user.
            f.Sql("DELETE FROM SdUsers", "INSERT INTO SdUsers (UserID,Firstname,IsActive,IsSuperUser) VALUES (1,'Ann',1,1)");
            new SdlCache(true);
            SdlCache.ActiveUser = SdlCache.GetUserFromUserID(1);
        }

        [Fact]
        public void AirbnbStayIsCancelledForTheChannelsReason()
        {
            var airbnb = new AirbnbService();
            airbnb.Reasons.Add(JObject.Parse("{ReasonID:3,Description:'Guest is ill'}"));
            // Reservation 800 on channel 520, arriving in 9 days, carries the web number that the
            // cancellation must send.
            s.SetDataSet1("INSERT INTO SdReservations (ReservationID,ProductID,IsActive,ReservationStatusID,ChannelID,WebResNumber,DateArrival,DateDepart) VALUES (800,11,1,1,520,'HM42',GETDATE()+9,GETDATE()+10)");
            string shown = null;
            using (airbnb)
            using (var timer = new Timer { Interval = 50 })
            {
                airbnb.Start("http://127.0.0.1:8567/");
                // CancelReservation shows the reason form modally on this thread. Its message loop
                // keeps the timer ticking, and each Tick looks for the form, records its items,
                // picks the first one and accepts.
                timer.Tick += (o, e) =>
                {
                    Form reasons = Application.OpenForms.OfType<SharedUtils.SulAirbnbReason>().FirstOrDefault();
                    if (reasons == null) return;
                    ListBox list = reasons.Controls.OfType<ListBox>().Single();
                    shown = string.Join(",", list.Items.Cast<string>());
                    list.SelectedIndex = 0;
                    ((Button)reasons.AcceptButton).PerformClick();
                };
                timer.Start();
                // The call returns only after the timer has closed the form.
                Assert.True(SulUtils.SuhDataAccess.CancelReservation(s.LoadReservation1(800), null, s.GetActiveVenue()));
            }
            // The listed reason comes from the service's Reasons, and the cancellation the service
            // received carries the reservation's web number.
            Assert.Equal("Guest is ill", shown);
            Assert.Equal("HM42", (string)airbnb.Cancellations.Single()["WebResNumber"]);
        }

        [Fact]
        public void SurveysListShowsTheVenuesReviewScores()
        {
            // Dialogs collects any message boxes while the list loads.
            using (var bookingCom = new BookingComService())
            using (var surveys = new SulUtils.SulSurveysList())
            using (new Dialogs())
            {
                // The scores are keyed by the venue ID '1'.
                bookingCom.Scores["1"] = JObject.Parse("{Clean:8.46,Comfort:9,Location:7,Value:8,Total:8.1}");
                bookingCom.Start("http://127.0.0.1:8568/");
                surveys.Show();
                // The clean score of 8.46 is shown rounded to one decimal, 8.5, under its
                // 'Cleanliness' label.
                Assert.Equal("Cleanliness : 8.5", surveys.Controls.Find("labelCleanScore", true).Single().Text);
            }
        }
    }
}
