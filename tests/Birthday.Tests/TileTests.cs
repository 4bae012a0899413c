/*
 * Tests for the birthday live tile. Switching it on in settings schedules the background agent and
 * pins a tile, and switching it off deletes the tile. The tile text follows the nearest birthday,
 * and the agent command refreshes it with friends saved later. The switch state is written to
 * tile.txt.
 */
using System;
using Xunit;

namespace Birthday.Tests
{
    public class TileTests
    {
        /// <summary>
        /// Expected MM/dd for a date k days ahead, matching the tile text cut from the yyyy/MM/dd
        /// birthday.
        /// </summary>
        private static string Tile(int k)
        {
            return DateTime.Today.AddDays(k).ToString("MM'/'dd");
        }

        [Fact]
        public void LiveTileSwitchPinsTheNearestBirthdayAndRemovesIt()
        {
            Phone.Start();
            Phone.Add("小明", Phone.Born(1));

            Assert.Contains("toggleSwitch1 ToggleSwitch: [ ] 關", Phone.Run("tap 設定"));
            string on = Phone.Run("tap toggleSwitch1");
            string reopened = Phone.Run("back", "tap 設定");
            string off = Phone.Run("tap toggleSwitch1");

            Assert.Contains("> scheduled PeriodicTask BirthdayTaskAgent", on);
            Assert.Contains("> tile created /MainPage.xaml?tileId=birthday", on);
            Assert.Contains("BackTitle=明天 BackContent=小明 " + Tile(1) + " 生日", on);
            Assert.Contains("toggleSwitch1 ToggleSwitch: [x] 開", reopened);
            Assert.Contains("> tile deleted /MainPage.xaml?tileId=birthday", off);
            // Turning the switch off writes "false" to tile.txt; on writes "true".
            Assert.Equal("false", Phone.Read("tile.txt"));
        }

        [Fact]
        public void TileTellsHowManyShareTheDayOrThatNobodyIsNear()
        {
            Phone.Start();
            Phone.Add("阿華", Phone.Born(3));
            Phone.Add("阿明", Phone.Born(3));
            // Two friends three days away give a count instead of a name, and the title gets the
            // 距今 prefix.
            Assert.Contains("BackTitle=距今3天 BackContent=" + Tile(3) + " 有2個人生日", Phone.Run("tap 設定", "tap toggleSwitch1"));
            Assert.Equal("true", Phone.Read("tile.txt"));

            Phone.Start();
            Phone.Add("阿遠", Phone.Born(40));
            // With nobody within a month, the new tile falls back to the default text.
            Assert.Contains("> tile created /MainPage.xaml?tileId=birthday Count=0 BackgroundImage=Background.png BackContent=距今一個月內無人生日",
                Phone.Run("tap 設定", "tap toggleSwitch1"));
        }

        [Fact]
        public void AgentUpdatesTheTileWithFriendsAddedSince()
        {
            Phone.Start();
            Phone.Add("阿明", Phone.Born(2));
            Phone.Run("tap 設定", "tap toggleSwitch1", "back");
            // Added after the tile was pinned, so only the agent run puts this friend on the tile.
            // Today's birthday outranks 阿明's two days away.
            Phone.Add("阿華", Phone.Born(0));

            string screen = Phone.Run("agent");

            Assert.Contains("> tile updated /MainPage.xaml?tileId=birthday", screen);
            Assert.Contains("BackTitle=今天 BackContent=阿華 " + Tile(0) + " 生日", screen);
            Assert.Contains("Title=今天\n> agent completed", screen);
        }

        [Fact]
        public void AgentCompletesWithALeapDayFriend()
        {
            Phone.Start();
            // A Feb 29 birthday. The agent moves it to Feb 28 in non-leap years and must still
            // finish.
            Phone.Add("阿閏", new DateTime(2000, 2, 29));
            Phone.Run("tap 設定", "tap toggleSwitch1");

            string screen = Phone.Run("agent");

            Assert.Contains("> tile updated /MainPage.xaml?tileId=birthday", screen);
            Assert.Contains("> agent completed", screen);
        }
    }
}
