/*
 * Replaces the process-wide certificate callback for ServicePointManager-based HTTPS requests with
 * one that accepts a certificate only when no SSL policy errors were reported, and turns on
 * Expect: 100-continue.
 */
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;


namespace LANREVO
{
    public static class SSLValidator
    {
        private static bool OnValidateCertificate(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == SslPolicyErrors.None; }

        public static void OverrideValidation()
        {
            ServicePointManager.ServerCertificateValidationCallback = OnValidateCertificate;
            ServicePointManager.Expect100Continue = true;
        }
    }
}
