/*
 * Feeds one fixed garbled serial to both serial classes and checks that each reports the same
 * fallback: today's date, an empty venue, demo flags set and three apps.
 */
using System;
using Xunit;

namespace Enterprise.Tests.TorbeTec
{
    /// <summary>Licence serials, from behind the check: no serial is made here, and nothing hangs on the clock.</summary>
    public class GarletorSerialTests
    {
        [Fact]
        public void GarbledSerialDecodesToNoVenueButADemoOfToday()
        {
            DateTime date;
            string venue;
            bool sbe, demo, support;
            int apps;
            new BelraBex.SdlSerial().decryptSerial("zz#Q-", out date, out venue, out sbe, out demo, out support, out apps);
            // The six out values are boxed into one array so a single Equal compares them all.
            Assert.Equal(new object[] { DateTime.Now.Date, "", true, true, false, 3 }, new object[] { date, venue, sbe, demo, support, apps });
            new global::TorbeTec.GarletorSerial().decryptSerial("zz#Q-", out date, out venue, out sbe, out demo, out support, out apps);
            Assert.Equal(new object[] { DateTime.Now.Date, "", true, true, false, 3 }, new object[] { date, venue, sbe, demo, support, apps });
        }
    }
}
