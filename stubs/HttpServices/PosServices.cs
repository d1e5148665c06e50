// Stand-ins for the services the POS reaches through LordaliaServer: NightsBridge's POS service (GET status and
// inhouse, POST charges, each with ?bbid=) and the fiscal (ESD) device's service (GET status?terminal=,
// taxpayer?tpin=). Bookings in house and known tax payers are what the caller puts in Rooms and TaxPayers; charges
// are kept in Charges. A charge for a booking not in house is refused (404).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs.HttpServices
{
    public class NightsBridgeService : HttpStub
    {
        /// <summary>A query value of the request (HttpUtility is not used: under Mono, System.Web puts its own configuration in the process's place).</summary>
        internal static string Query(Uri pUri, string pName)
        {
            foreach (string lPair in pUri.Query.TrimStart('?').Split('&'))
                if (lPair.StartsWith(pName + "=")) return Uri.UnescapeDataString(lPair.Substring(pName.Length + 1));
            return null;
        }

        /// <summary>Rooms in house: BookingID, RoomName, Clients [{ Firstname, Lastname }].</summary>
        public readonly List<JObject> Rooms = new List<JObject>();
        public readonly List<JObject> Charges = new List<JObject>();

        protected override string Handle(Request pRequest, ref int pStatus)
        {
            var lUri = new Uri("http://x" + pRequest.Path);
            if (string.IsNullOrEmpty(Query(lUri, "bbid"))) { pStatus = 403; return "{\"message\":\"No BBID\"}"; }
            string lPath = lUri.AbsolutePath.TrimEnd('/');
            if (lPath.EndsWith("/inhouse")) return new JArray(Rooms).ToString();
            if (!lPath.EndsWith("/charges")) return "{}";
            JObject lCharge = JObject.Parse(pRequest.Body);
            if (!Rooms.Any(r => (int)r["BookingID"] == (int)lCharge["BookingID"])) { pStatus = 404; return "{\"message\":\"Booking not in house\"}"; }
            Charges.Add(lCharge);
            return "{}";
        }
    }

    public class EsdService : HttpStub
    {
        /// <summary>Known tax payers by TPIN: BuyerRegName, BuyerAddress.</summary>
        public readonly Dictionary<string, JObject> TaxPayers = new Dictionary<string, JObject>();

        protected override string Handle(Request pRequest, ref int pStatus)
        {
            var lUri = new Uri("http://x" + pRequest.Path);
            if (!lUri.AbsolutePath.TrimEnd('/').EndsWith("/taxpayer")) return "{}";
            JObject lPayer;
            if (TaxPayers.TryGetValue(NightsBridgeService.Query(lUri, "tpin") ?? "", out lPayer)) return lPayer.ToString();
            pStatus = 404;
            return "{\"message\":\"Unknown TPIN\"}";
        }
    }
}
