using System;
using TorbeTec;
using Xunit;

namespace Enterprise.Tests.TorbeTec
{
    public class GarletorSerialTests
    {
        private const int Apps = (int)(GarletorSerial.ShAppTypes.ShRES | GarletorSerial.ShAppTypes.ShBOS | GarletorSerial.ShAppTypes.ShCRM);

        [Theory]
        [InlineData(true, false, true)]
        [InlineData(true, true, false)]
        [InlineData(false, false, false)]
        public void SerialFieldsDecodeAsEncoded(bool sbe, bool demo, bool support)
        {
            var serial = new GarletorSerial();
            var expiry = new DateTime(2031, 7, 19);

            var text = serial.encryptSerial(expiry, "Bayview Lodge", sbe, demo, support, Apps);
            serial.decryptSerial(text, out var date, out var venue, out var isSbe, out var isDemo, out var hasSupport, out var apps);

            Assert.Equal(18, text.Length);
            Assert.DoesNotContain("2031", text);
            Assert.Equal(expiry, date);
            Assert.Equal("Bayv", venue);
            Assert.Equal(sbe, isSbe);
            Assert.Equal(demo, isDemo);
            Assert.Equal(support, hasSupport);
            Assert.Equal(Apps, apps);
        }

        [Fact]
        public void SerialOfTheVenuePassesTheCheckAtAnyHour()
        {
            var serial = new GarletorSerial();
            var text = serial.encryptSerial(new DateTime(2031, 7, 19), "Bayview Lodge", true, false, true, Apps);

            Assert.True(serial.checkSerial(text, "Bayview Lodge", 500));
        }

        [Fact]
        public void GarbledSerialNamesNoVenue()
        {
            var serial = new GarletorSerial();

            var text = serial.encryptSerial(new DateTime(2031, 7, 19), "Bayview Lodge", true, false, true, Apps);
            var garbled = "zz" + text.Substring(2, 3) + "##" + text.Substring(7);

            serial.decryptSerial(garbled, out var date, out var venue, out var isSbe, out var isDemo, out var hasSupport, out var apps);

            Assert.NotEqual("Bayv", venue);
            Assert.Equal(DateTime.Now.Date, date);
            Assert.True(isDemo);
            Assert.False(hasSupport);
            Assert.Equal("", serial.encryptSerial(new DateTime(2031, 7, 19), "Bay", false, false, false, Apps));
        }

        [Fact]
        public void AppNamesAreShortAndLong()
        {
            Assert.Equal("RES", GarletorSerial.getAppName(GarletorSerial.ShAppTypes.ShRES, true));
            Assert.Equal("CRM - Customer Relations Manager", GarletorSerial.getAppName(GarletorSerial.ShAppTypes.ShCRM, false));
        }
    }
}
