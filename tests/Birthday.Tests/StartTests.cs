/*
 * A fresh start with an empty store lands on the main page, shows the no-friends message and
 * collapses both lists.
 */
using Xunit;

namespace Birthday.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsOnMainPageWithNoFriends()
        {
            string screen = Phone.Start();

            Assert.Contains("== Birthday.MainPage 好友 ==", screen);
            Assert.Contains("text1 TextBlock: \"尚未將好友資料加入\"\n", screen);
            Assert.Contains("ListBox ListBox: (collapsed)", screen);
            Assert.Contains("longListSelector LongListSelector: (collapsed)", screen);
        }
    }
}
