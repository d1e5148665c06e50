// Stand-in for the ActiveCampaign API v3 (<account>.api-us1.com/api/3): the calls
// UploadActiveCampaign makes. GET fields?limit=&offset= (pages, meta.total), POST fields,
// GET contacts?email=, POST contacts, PUT contacts/{id}. Requests without the Api-Token header are
// refused. Fields and contacts are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Newtonsoft.Json.Linq;

namespace Stubs.HttpServices
{
    public class ActiveCampaignService : HttpStub
    {
        public readonly List<JObject> Fields = new List<JObject>();
        public readonly List<JObject> Contacts = new List<JObject>();

        protected override string Handle(Request pRequest, ref int pStatus)
        {
            if (string.IsNullOrEmpty(pRequest.Headers["Api-Token"]))
            {
                pStatus = 403;
                return "{\"message\":\"No Result found for Subscriber with id 0\"}";
            }
            var lUri = new Uri("http://x" + pRequest.Path);
            var lQuery = HttpUtility.ParseQueryString(lUri.Query);
            string[] lParts = lUri.AbsolutePath.TrimEnd('/').Split('/');
            string lResource = lParts.Contains("contacts") ? "contacts" : lParts.Contains("fields") ? "fields" : "";
            string lID = lParts.Last() != lResource ? lParts.Last() : null;
            if (lResource == "fields" && pRequest.Method == "GET")
            {
                int lOffset = int.Parse(lQuery["offset"] ?? "0"), lLimit = int.Parse(lQuery["limit"] ?? "20");
                return new JObject { ["fields"] = new JArray(Fields.Skip(lOffset).Take(lLimit)), ["meta"] = new JObject { ["total"] = Fields.Count } }.ToString();
            }
            if (lResource == "fields" && pRequest.Method == "POST")
            {
                var lField = (JObject)JObject.Parse(pRequest.Body)["field"];
                lField["id"] = (Fields.Count + 1).ToString();
                Fields.Add(lField);
                return new JObject { ["field"] = lField, ["id"] = lField["id"] }.ToString();
            }
            // Without an email query this stub returns only contacts stored with no email, and it
            // ignores limit and offset here. The public ActiveCampaign GET contacts call instead
            // lists all contacts, page by page.
            if (lResource == "contacts" && pRequest.Method == "GET")
                return new JObject { ["contacts"] = new JArray(Contacts.Where(c => (string)c["email"] == lQuery["email"])) }.ToString();
            if (lResource == "contacts" && (pRequest.Method == "POST" || pRequest.Method == "PUT"))
            {
                var lContact = (JObject)JObject.Parse(pRequest.Body)["contact"];
                JObject lHeld = Contacts.FirstOrDefault(c => (string)c["id"] == lID);
                if (pRequest.Method == "PUT" && lHeld == null)
                {
                    pStatus = 404;
                    return "{\"message\":\"No Result found for Subscriber with id " + lID + "\"}";
                }
                if (lHeld == null && Contacts.Any(c => (string)c["email"] == (string)lContact["email"]))
                {
                    pStatus = 422;
                    return "{\"errors\":[{\"title\":\"Email address already exists in the system.\"}]}";
                }
                if (lHeld != null)
                    lHeld.Merge(lContact);
                else
                {
                    lContact["id"] = (Contacts.Count + 1).ToString();
                    Contacts.Add(lHeld = lContact);
                }
                return new JObject { ["contact"] = lHeld }.ToString();
            }
            pStatus = 404;
            return "{\"message\":\"not found\"}";
        }
    }
}
