// Stand-ins for the channels' services LordaliaServer calls when a stay is cancelled or the guest surveys are
// shown: Airbnb's (cancellation reasons and cancellations, at the setting AirbnbApiUrl) and Booking.com's guest
// review scores (at BookingComReviewsUrl). The reasons and scores are what a run gives them (in Reasons and Scores,
// or by PUT); each cancellation received is kept in Cancellations.
//   Airbnb:      GET reasons?venue=&reservation=[&reason=]  the reasons (the one numbered reason=, when given)
//                PUT reasons  (a JSON array of { ReasonID, Description })  sets them
//                POST cancellations  ({ VenueID, WebResNumber, ReasonID, CancelReason })  keeps it, answers { ResNumber }
//                GET cancellations  those kept
//   Booking.com: GET scores?venue=  the venue's { Clean, Comfort, Location, Value, Total } (404 when it has none)
//                PUT scores?venue=  sets them
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs.HttpServices
{
    public class AirbnbService : HttpStub
    {
        public readonly List<JObject> Reasons = new List<JObject>();
        public readonly List<JObject> Cancellations = new List<JObject>();

        protected override string Handle(Request pRequest, ref int pStatus)
        {
            var lUri = new System.Uri("http://x" + pRequest.Path);
            string lPath = lUri.AbsolutePath.TrimEnd('/');
            if (lPath.EndsWith("/reasons") && pRequest.Method == "PUT")
            {
                Reasons.Clear();
                Reasons.AddRange(JArray.Parse(pRequest.Body).Cast<JObject>());
                return "{}";
            }
            if (lPath.EndsWith("/reasons"))
            {
                string lReason = NightsBridgeService.Query(lUri, "reason");
                return new JArray(Reasons.Where(r => string.IsNullOrEmpty(lReason) || (string)r["ReasonID"] == lReason)).ToString();
            }
            if (!lPath.EndsWith("/cancellations")) { pStatus = 404; return "{\"message\":\"Not found\"}"; }
            if (pRequest.Method != "POST") return new JArray(Cancellations).ToString();
            JObject lCancel = JObject.Parse(pRequest.Body);
            Cancellations.Add(lCancel);
            return new JObject { ["ResNumber"] = lCancel["WebResNumber"] }.ToString();
        }
    }

    public class BookingComService : HttpStub
    {
        /// <summary>Each venue's review scores, by its VenueID.</summary>
        public readonly Dictionary<string, JObject> Scores = new Dictionary<string, JObject>();

        protected override string Handle(Request pRequest, ref int pStatus)
        {
            var lUri = new System.Uri("http://x" + pRequest.Path);
            string lVenue = NightsBridgeService.Query(lUri, "venue") ?? "";
            if (!lUri.AbsolutePath.TrimEnd('/').EndsWith("/scores")) { pStatus = 404; return "{\"message\":\"Not found\"}"; }
            if (pRequest.Method == "PUT")
            {
                Scores[lVenue] = JObject.Parse(pRequest.Body);
                return "{}";
            }
            JObject lScores;
            if (Scores.TryGetValue(lVenue, out lScores)) return lScores.ToString();
            pStatus = 404;
            return "{\"message\":\"No scores for venue " + lVenue + "\"}";
        }
    }
}
