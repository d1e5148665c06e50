/*
 * Checks that JwtToken signs a three-part token that Verify accepts, and that Verify refuses a
 * token whose claims were changed after signing; an empty token throws instead.
 */
using System;
using System.Text;
using LANREVO;
using Xunit;

namespace Enterprise.Tests.LANREVO
{
    public class JwtTokenTests
    {
        [Fact]
        public void SignedTokenVerifies()
        {
            var token = JwtToken.SignToken("guest", "Ann Smith", "42");

            Assert.Equal(3, token.Split('.').Length);
            Assert.True(JwtToken.Verify(token));
        }

        [Fact]
        public void TamperedTokenIsRefused()
        {
            var parts = JwtToken.SignToken("guest", "Ann Smith", "42").Split('.');
            // The body is base64url, so Pad turns it back into padded base64 before decoding; then
            // the claim value 42 becomes 43.
            var body = Encoding.UTF8.GetString(Convert.FromBase64String(Pad(parts[1]))).Replace("\"42\"", "\"43\"");
            // The body is re-encoded as unpadded base64url, so only the signature no longer
            // matches.
            parts[1] = Convert.ToBase64String(Encoding.UTF8.GetBytes(body)).Replace('+', '-').Replace('/', '_').Replace("=", "");

            Assert.False(JwtToken.Verify(string.Join(".", parts)));
            Assert.Throws<ArgumentNullException>(() => JwtToken.Verify(""));
        }

        private static string Pad(string s)
        {
            s = s.Replace('-', '+').Replace('_', '/');
            // Adds '=' up to a multiple of 4: a length of 10 gets 2, a length of 8 gets none.
            return s + new string('=', (4 - s.Length % 4) % 4);
        }
    }
}
