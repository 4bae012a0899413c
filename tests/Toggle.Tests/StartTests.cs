/*
 * A fresh start shows the main page with all four pin boxes unchecked and the progress bar
 * collapsed.
 */
using Xunit;

namespace Toggle.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsOnMainPageWithPinsShownAndProgressDone()
        {
            string screen = Phone.Start();

            Assert.Contains("== Toggle.MainPage TOGGLE ==", screen);
            foreach (string pin in new[] { "DataOn", "WiFiOn", "BTOn", "APOn" })
                Assert.Contains(pin + " CheckBox: [ ]\n", screen);
            Assert.Contains("progressBar1 ProgressBar: (collapsed)", screen);
        }
    }
}
