/*
 * Issues and checks JWT-shaped tokens. SignToken builds a base64url header and claims payload,
 * then appends a signature part made by encrypting "header.payload" with Rijndael, using a key and
 * IV derived from fixed class-level strings. The key and IV are rederived identically on every
 * call, so Encrypt is deterministic. Verify relies on this: it checks the time claims, re-encrypts
 * the first two parts and compares the result with the third.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LANREVO
{
    public static class JwtToken
    {
        private static string mPassword = @"TOKEN_PASSWORD_PLACEHOLDER";
        private static string mSalt = @"TOKEN_SALT_PLACEHOLDER";

        public static string SignToken(string pType,string pName,string pUserID)
        {
            var lTypHeader = "{\"alg\":\"SRS\",\"typ\":\"JWT\"}";
            // Both values are fractional seconds since the Unix epoch; exp is two hours after
            // issue.
            var lNow = DateTime.Now.GetUnixEpoch();
            var lEXP = DateTime.Now.AddHours(2).GetUnixEpoch();
            
            var lPayload = new JObject
            {
                { "userID", pUserID },
                { "name", pName },
                { "type", pType },
                { "iss", "www.retailsystems.example" },
                { "exp", lEXP.ToString() },
                { "nbf", lNow.ToString() },
                { "iat", lNow.ToString() }
            };
            // Compact JSON, so the payload bytes, and therefore the signature, depend on this
            // exact text; exp, nbf and iat are stored as strings.
            string lString = lPayload.ToString(Formatting.None);


            // Base64url: '+' and '/' become '-' and '_' and '=' padding is dropped, so the parts
            // can be joined with dots.
            string lHeaderEncoded = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(lTypHeader)).Replace('+', '-').Replace('/', '_').Replace("=", "");
            string lPayloadEncoded = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(lString)).Replace('+', '-').Replace('/', '_').Replace("=", "");
            
            string lToken = lHeaderEncoded + "." + lPayloadEncoded;
            string lSignature = Encrypt(lToken);
            return lToken + "." + lSignature;
        }


        /// <summary>
        /// A new cipher is built on each call from the same derived key and IV, so equal input
        /// always yields equal output.
        /// </summary>
        private static string Encrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
                throw new ArgumentNullException("text");

            var cipher = NewRijndaelManaged();
            var transform = cipher.CreateEncryptor(cipher.Key, cipher.IV);

            using (var buffer = new MemoryStream())
            {
                using (var stream = new CryptoStream(buffer, transform, CryptoStreamMode.Write))
                {
                    using (var writer = new StreamWriter(stream))
                    {
                        writer.Write(text);
                    }
                }

                // The buffer is read only after the CryptoStream is disposed, which is when the
                // final padded block is written.
                return Convert.ToBase64String(buffer.ToArray()).Replace('+', '-').Replace('/', '_').Replace("=", "");
            }
        }

        /// <summary>
        /// Expects three dot-separated parts; fewer make the indexing throw, and any parts past the
        /// third are ignored. Expiry is checked before the signature, and a payload that is not
        /// valid base64 or JSON throws instead of returning false.
        /// </summary>
        public static bool Verify(string token)
        {
            if (string.IsNullOrEmpty(token))
                throw new ArgumentNullException("token");

            var data = token.Split('.');

            var header = data[0];
            
            var body = data[1];
            var signature = data[2];
            var isvalid = isStillValid(data[1]);

            if (!isvalid) return false;

            string encryptedtoken = Encrypt(header + "." + body);
            
            return signature.Equals(encryptedtoken);
        }

        private static bool isStillValid(string pPayload)
        {
            // Restores standard base64 and its padding: a 22-character part (22 % 4 = 2) gets
            // "==", and a 23-character part gets "="; a length with remainder 1 is left unchanged
            // and fails in FromBase64String.
            var lPayload = pPayload.Replace('-', '+').Replace('_', '/');

            switch (lPayload.Length % 4)
            {
                case 0:
                    break;
                case 2:
                    lPayload += "==";
                    break;
                case 3:
                    lPayload += "=";
                    break;
            }

            var payloadBytes = Convert.FromBase64String(lPayload);
            string lBody = System.Text.Encoding.UTF8.GetString(payloadBytes, 0, payloadBytes.Length);
            var jsonObject = JObject.Parse(lBody);
            var payloadClaims = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonObject.ToString());

            var now = DateTime.Now.GetUnixEpoch();

            
            // Both comparisons are strict, so the token is valid only after nbf and before exp; a
            // missing claim throws KeyNotFoundException.
            return (Convert.ToDouble(payloadClaims["exp"]) > now) && (Convert.ToDouble(payloadClaims["nbf"]) < now);
        }

        
        private static RijndaelManaged NewRijndaelManaged()
        {
            if (mSalt == null) 
                throw new ArgumentNullException("salt");

            var saltBytes = System.Text.Encoding.ASCII.GetBytes(mSalt);
            var key = new Rfc2898DeriveBytes(mPassword, saltBytes);
            var aesAlg = new RijndaelManaged();

            // Key and IV come from consecutive bytes of one Rfc2898DeriveBytes stream;
            // RijndaelManaged's default 256-bit key and 128-bit block make these 32 and 16 bytes.
            aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);
            aesAlg.IV = key.GetBytes(aesAlg.BlockSize / 8);

            return aesAlg;
        }

        /// <summary>
        /// Converting to UTC first makes the result independent of the server's time zone.
        /// </summary>
        private static double GetUnixEpoch(this DateTime dateTime)
        {
            var unixTime = dateTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return unixTime.TotalSeconds;
        }

    }
}
