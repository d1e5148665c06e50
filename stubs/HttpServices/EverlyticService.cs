// Stand-in for the Everlytic mailing API 2.0 (live.everlytic.net): the calls UploadEverlytic makes.
// GET lists, POST lists (name, owner_email) and POST contacts (name, lastname, email, mobile,
// list_id {id: status}, on_duplicate). Lists and contacts are kept in memory; a contact with an
// e-mail or mobile already held is updated in place.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs.HttpServices
{
    public class EverlyticService : HttpStub
    {
        public EverlyticService()
        {
            RequireBasicAuth = true;
        }

        public readonly List<JObject> Lists = new List<JObject>();
        public readonly List<JObject> Contacts = new List<JObject>();

        protected override string Handle(Request pRequest, ref int pStatus)
        {
            string lPath = pRequest.Path.TrimEnd('/');
            if (lPath.EndsWith("/lists") && pRequest.Method == "GET")
                return new JObject { ["collection"] = new JArray(Lists.Select(l => new JObject { ["data"] = l })) }.ToString();
            JObject lBody = JObject.Parse(pRequest.Body);
            if (lPath.EndsWith("/lists") && pRequest.Method == "POST")
            {
                lBody["id"] = Lists.Count + 1;
                Lists.Add(lBody);
                return new JObject { ["item"] = lBody }.ToString();
            }
            if (lPath.EndsWith("/contacts") && pRequest.Method == "POST")
            {
                JObject lContact = Contacts.FirstOrDefault(c => (string)lBody["email"] != "" && (string)c["email"] == (string)lBody["email"]
                    || (string)lBody["mobile"] != "" && (string)c["mobile"] == (string)lBody["mobile"]);
                if (lContact != null && (string)lBody["on_duplicate"] == "update")
                    lContact.Merge(lBody);
                else
                {
                    lBody["id"] = Contacts.Count + 1;
                    Contacts.Add(lContact = lBody);
                }
                return new JObject { ["item"] = lContact }.ToString();
            }
            pStatus = 404;
            return "{\"message\":\"not found\"}";
        }
    }
}
