/*
 * Sends guest lists to local HTTP services started on fixed loopback ports, one per mail service.
 * Each test starts a service, calls the matching upload, then checks the lists, fields, contacts
 * or records that the service recorded. Disposing each service at the end of its using block frees
 * its port for the next run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs.HttpServices;
using Xunit;
using SurveyInfo = Everlytic.Everlytic.SurveyInfo;

namespace Enterprise.Tests.Mailing
{
    /// <summary>Guest lists go to the services' stand-ins (stubs/HttpServices) on the addresses the settings name.</summary>
    public class MailingListTests
    {
        /// <summary>
        /// Only email, mobile and first name vary between guests. Arrival on 2 March and departure
        /// on 5 March give 3 nights, and the rate total is 300.
        /// </summary>
        private static SurveyInfo Guest(string email, string mobile, string first) =>
            new SurveyInfo { Email = email, Mobile = mobile, FirstName = first, LastName = "Dube", Title = "Mr", Arrival = new DateTime(2025, 3, 2), Departure = new DateTime(2025, 3, 5), RateTotal = 300m, ReservationID = 77 };

        [Fact]
        public void EverlyticCreatesTheImportListAndSubscribesReachableGuests()
        {
            using (var service = new EverlyticService())
            {
                service.Start("http://127.0.0.1:8551/");
                // The middle guest has no valid address and no mobile. The last has a mobile only,
                // written with spaces.
                var guests = new List<SurveyInfo> { Guest("ann@x.example", "", "Ann"), Guest("no-address", "", "Bob"), Guest("", "082 555 1234", "Cas") };

                Assert.True(global::Everlytic.Everlytic.UploadEverlytic("hotel@x.example", "key", guests));
                Assert.Equal("Lordalia Import", (string)service.Lists.Single()["name"]);
                // The guest with no usable address is skipped, and the mobile-only guest is still
                // added.
                Assert.Equal(new[] { "Ann", "Cas" }, service.Contacts.Select(c => (string)c["name"]));
                // The spaces are stripped from the mobile number before it is sent.
                Assert.Equal("0825551234", (string)service.Contacts[1]["mobile"]);
                Assert.Equal("subscribed", (string)service.Contacts[0]["list_id"]["1"]);
            }
        }

        [Fact]
        public void ActiveCampaignCreatesFieldsAndContactsAndKeepsTheirIDs()
        {
            using (var service = new ActiveCampaignService())
            {
                service.Start("http://127.0.0.1:8552/");
                var guests = new List<SurveyInfo> { Guest("ann@x.example", "", "Ann") };

                // The list is passed by ref because the upload writes each contact's new ID back
                // onto its guest.
                Assert.True(global::Everlytic.ActiveCampaign.UploadActiveCampaign(5, ref guests, "token", "hotel"));
                Assert.Equal(23, service.Fields.Count);
                Assert.Equal("1", guests[0].ActiveCampaignID);
                Assert.True(guests[0].SaveActiveCampaignID);
                var nights = service.Contacts[0]["fieldValues"].First(f => (string)f["field"] == service.Fields.First(x => (string)x["title"] == "RATE_AMOUNT")["id"].ToString());
                // The rate per night is 300 over 3 nights, which is 100.00.
                Assert.Equal("100.00", (string)nights["value"]);

                // The guest keeps the ID from the first upload, so the second upload must change
                // that contact rather than add a new one.
                guests[0] = Guest("ann@x.example", "", "Anna") with { ActiveCampaignID = guests[0].ActiveCampaignID };
                Assert.True(global::Everlytic.ActiveCampaign.UploadActiveCampaign(5, ref guests, "token", "hotel"));
                Assert.Equal("Anna", (string)service.Contacts.Single()["firstName"]);
                // The update goes out as a PUT to the stored contact ID, and Single above confirms
                // no second contact was made.
                Assert.Equal("PUT", service.Requests.Last().Method);
                Assert.StartsWith("/hotel/api/3/contacts/1", service.Requests.Last().Path);
            }
        }

        [Fact]
        public void TorqueUploadsOnlyForItsVenues()
        {
            using (var service = new TorqueService())
            {
                service.Start("http://127.0.0.1:8553/");
                var guests = new List<SurveyInfo> { Guest("ann@x.example", "", "Ann") };

                // Venue 5 is refused and nothing is sent, while venue 9464 is accepted. The record
                // has 3 nights, 2 to 5 March.
                Assert.False(global::Everlytic.Torque.UploadTorque(5, guests));
                Assert.True(global::Everlytic.Torque.UploadTorque(9464, guests));
                Assert.Equal(3, (int)service.Records.Single()["NIGHTS"]);
                Assert.Equal("Ann", (string)service.Records[0]["GUEST_FIRST_NAME"]);
            }
        }
    }
}
