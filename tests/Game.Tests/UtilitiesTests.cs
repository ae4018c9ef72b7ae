using Xunit;

namespace Game.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void GZipHelperRoundTripsTextThroughBZip2()
        {
            string text = "coins:120,gems:5 — 金币";
            string packed = GZipHelper.Compress(text);
            Assert.NotEqual(text, packed);
            Assert.Equal(text, GZipHelper.Decompress(packed));
            Assert.Equal(text, GZipHelper.Decompress("\"" + packed + "\"", true));
        }
    }
}
