// Stand-in for the Torque (GoFetch) data-vault import (api_rest/datavault/import): the one call
// UploadTorque makes, a POST of {api_secret, data[]} with an X-API-KEY header and basic
// credentials. Each record received is kept; the answer counts them.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Stubs.HttpServices
{
    public class TorqueService : HttpStub
    {
        public TorqueService()
        {
            RequireBasicAuth = true;
        }

        public readonly List<JObject> Records = new List<JObject>();

        protected override string Handle(Request pRequest, ref int pStatus)
        {
            if (pRequest.Method != "POST" || string.IsNullOrEmpty(pRequest.Headers["X-API-KEY"]))
            {
                pStatus = 401;
                return "{\"status\":false,\"error\":\"Invalid API key\"}";
            }
            JArray lData = (JArray)JObject.Parse(pRequest.Body)["data"];
            foreach (JObject lRecord in lData)
                Records.Add(lRecord);
            return new JObject { ["status"] = true, ["imported"] = lData.Count }.ToString();
        }
    }
}
