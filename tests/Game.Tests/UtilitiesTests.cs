/*
 * Checks small helpers: a compression round trip, the Java call helpers off Android, and purchase
 * tracking under a locale that writes decimals with a comma.
 */
using System.Globalization;
using UnityEngine;
using UnityUtilities.Android;
using Xunit;

namespace Game.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void GZipHelperRoundTripsTextThroughBZip2()
        {
            // Non-ASCII text checks that the round trip keeps every character.
            string text = "coins:120,gems:5 — 金币";
            string packed = GZipHelper.Compress(text);
            Assert.NotEqual(text, packed);
            Assert.Equal(text, GZipHelper.Decompress(packed));
            // With true, Decompress also accepts the packed text wrapped in double quotes.
            Assert.Equal(text, GZipHelper.Decompress("\"" + packed + "\"", true));
        }

        [Fact]
        public void OffAndroidTheJavaHelpersGiveDefaults()
        {
            Assert.Null(AndroidUTM.GetUTMField("getUtmSource", "getUtmCampaign"));
            Assert.Null(AndroidCall.JavaCall<string>("getPackageName"));
            AndroidCall.JavaCall("setContext");
            GameHelper.Init.Vibrate();
        }

        [Fact]
        public void APurchaseIsTrackedWithAPointDecimalUnderACommaLocale()
        {
            using (new World())
            {
                CultureInfo culture = CultureInfo.CurrentCulture;
                // de-DE writes 1.99 as 1,99; the old culture is restored in finally so other tests
                // keep it.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    new GameObject("AppsFlyer").AddComponent<AppsFlyerScript>().TrackIAP("20gem", "1", 0f);
                }
                finally
                {
                    CultureInfo.CurrentCulture = culture;
                }
                // The last tracked event's revenue must still be written with a point.
                Assert.Equal("1.99", AppsFlyer.TrackedEvents[AppsFlyer.TrackedEvents.Count - 1].Value["af_revenue"]);
            }
        }
    }
}
