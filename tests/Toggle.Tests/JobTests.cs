/*
 * Tests for the Toggle app, driven through Phone commands from an emptied store. Pin check boxes
 * create and delete secondary tiles keyed by DefaultTitle. The setting buttons launch
 * connection-settings tasks, and opening the app at a tile URI launches that setting. The
 * background check schedules a periodic agent and a weekly reminder. Network commands set the
 * simulated connection, so tile titles can be compared with expected text. Reminders, sharing,
 * review and help are covered too.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Toggle.Tests
{
    public class JobTests
    {
        [Fact]
        public void StartChecksPinnedTilesAndTheScheduledCheckAndUpdatesTiles()
        {
            Phone.Start();
            // Reopening the main page must check the boxes again from the pinned tiles and the
            // scheduled task.
            Phone.Run("tap DataOn", "tap WiFiOn", "tap PeriodicCheckBox");

            string screen = Phone.Run("open /MainPage.xaml");

            Assert.Contains("DataOn CheckBox: [x]", screen);
            Assert.Contains("WiFiOn CheckBox: [x]", screen);
            Assert.Contains("BTOn CheckBox: [ ]", screen);
            Assert.Contains("PeriodicCheckBox CheckBox: [x]", screen);
            Assert.Contains("> tile updated /MainPage.xaml?DefaultTitle=Data", screen);
            // A network change alone retitles the pinned Wi-Fi tile.
            Assert.Contains("Title=Wi-Fi (in use)", Phone.Run("network Wireless80211"));
        }

        [Fact]
        public void SettingButtonsLaunchTheirConnectionSettings()
        {
            Phone.Start();
            string[] types = { "Cellular", "WiFi", "Bluetooth", "AirplaneMode" };
            for (int i = 0; i < 4; i++)
            {
                // button1 to button4 launch the four setting types in this order. Back returns to
                // the main page.
                Assert.Contains("> launched ConnectionSettingsTask ConnectionSettingsType=" + types[i], Phone.Run("tap button" + (i + 1)));
                Assert.Contains("== Toggle.MainPage TOGGLE ==", Phone.Run("back"));
            }
        }

        [Fact]
        public void PinCheckboxesCreateAndDeleteSecondaryTiles()
        {
            Phone.Start();
            string[] pins = { "DataOn", "WiFiOn", "BTOn", "APOn" };
            string[] titles = { "Data", "Wi-Fi", "Bluetooth", "Airplane" };
            for (int i = 0; i < 4; i++)
            {
                // A created line has more text after the URI, while a deleted line ends there.
                // That is why a space is expected after one and a newline after the other. A
                // second tap on the same box deletes the tile.
                Assert.Contains("> tile created /MainPage.xaml?DefaultTitle=" + titles[i] + " ", Phone.Run("tap " + pins[i]));
                Assert.Contains("> tile deleted /MainPage.xaml?DefaultTitle=" + titles[i] + "\n", Phone.Run("tap " + pins[i]));
            }
        }

        [Fact]
        public void OpeningAtATileLaunchesItsSettingAndBackCloses()
        {
            string[] titles = { "Data", "Wi-Fi", "Bluetooth", "Airplane" };
            string[] types = { "Cellular", "WiFi", "Bluetooth", "AirplaneMode" };
            for (int i = 0; i < 4; i++)
            {
                // Starting at a tile URI launches that setting with the app in the background.
                // Back then closes the app.
                string screen = Phone.Start("/MainPage.xaml?DefaultTitle=" + titles[i]);
                Assert.Contains("(the app is in the background", screen);
                Assert.Contains("> launched ConnectionSettingsTask ConnectionSettingsType=" + types[i], screen);
                Assert.Contains("(the app is closed)\n", Phone.Run("back"));
            }
        }

        [Fact]
        public void BackgroundCheckSchedulesTheAgentAndAWeeklyReminder()
        {
            Phone.Start();
            Phone.Run("tap DataOn");

            string on = Phone.Run("tap PeriodicCheckBox");
            string tiles = Phone.Run("tiles");
            string reopened = Phone.Run("open /MainPage.xaml?DefaultTitle=Bi-Week");
            string off = Phone.Run("tap PeriodicCheckBox");
            string remindedOff = Phone.Run("open /MainPage.xaml?DefaultTitle=Bi-Week");

            // Turning the check on shows a warning and schedules both the agent and a reminder.
            Assert.Contains("> scheduled PeriodicTask 3GOverWiFiTest", on);
            Assert.Contains("> message [Background agent] " + AppResources.BTWARNING, on);
            Assert.Contains("> scheduled Reminder Run Toggle", on);
            // Captures the two space-free parts after ExpirationTime=, its date and time. The
            // expiry falls 14 days ahead, and the reminder begins two hours before it.
            DateTime expires = DateTime.Parse(Regex.Match(tiles, "3GOverWiFiTest BeginTime=\\S+ \\S+ ExpirationTime=(\\S+ \\S+)").Groups[1].Value);
            Assert.Equal(DateTime.Today.AddDays(14), expires.Date);
            Assert.Contains("RecurrenceType=Weekly Name=Run Toggle BeginTime=" + expires.AddHours(-2).ToString("yyyy-MM-dd HH:mm"), tiles);
            Assert.Contains("NavigationUri=/MainPage.xaml?DefaultTitle=Bi-Week", tiles);
            // Opening at the Bi-Week URI removes the reminder and schedules it again. After the
            // check is off, opening there only removes it.
            Assert.Contains("> removed Run Toggle\n> scheduled Reminder Run Toggle", reopened);
            Assert.Contains("> removed 3GOverWiFiTest", off);
            Assert.Contains("Title=Data (Off)", off);
            Assert.Contains("> removed Run Toggle\n", remindedOff);
            Assert.Contains("PeriodicCheckBox CheckBox: [ ]", remindedOff);
        }

        [Fact]
        public void UpdateTileIsKeptAndShowsTheConnectionOnTheAppTile()
        {
            Phone.Start();
            // checkBox2 turns on app tile updates, and the app tile then shows the connection in
            // use. The setting survives a restart, but after a restart only the title prefix is
            // checked.
            Assert.Contains("> tile updated / ", Phone.Run("network Wireless80211", "tap checkBox2"));
            Assert.Equal("Toggle (on Wi-Fi)", Phone.TileTitle("/"));

            string restarted = Phone.Restart();
            Assert.Contains("checkBox2 CheckBox: [x]", restarted);
            Assert.StartsWith("Toggle (on ", Phone.TileTitle("/"));

            Phone.Run("tap checkBox2");
            Assert.Equal("Toggle", Phone.TileTitle("/"));
            Assert.Contains("checkBox2 CheckBox: [ ]", Phone.Restart());
        }

        [Fact]
        public void RemindersScheduleASettingReminderOrRefuseAPastTime()
        {
            Phone.Start();
            string tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");

            // button5 opens the reminder page. Saving returns to the main page.
            Assert.Contains("== Toggle.Page2 reminder ==", Phone.Run("tap button5"));
            string daily = Phone.Run("set beginDatePicker " + tomorrow, "set beginTimePicker 08:30", "tap save");
            // Picking item 2 in each list gives a one-off reminder that turns Wi-Fi off.
            Phone.Run("tap button5", "select opMode 2", "select conSettingName 2", "select recurMode 2");
            string once = Phone.Run("set beginDatePicker " + tomorrow, "set beginTimePicker 09:00", "tap save");
            // Midnight today is already past, so the page stays open, shows an error and schedules
            // nothing.
            string past = Phone.Run("tap button5", "set beginDatePicker " + DateTime.Today.ToString("yyyy-MM-dd"), "set beginTimePicker 00:00", "tap save");
            string tiles = Phone.Run("tiles");

            Assert.Contains("== Toggle.MainPage TOGGLE ==", daily);
            Assert.Contains("> scheduled Reminder", once);
            Assert.Contains("NavigationUri=/MainPage.xaml?DefaultTitle=Data Title=Turn on Cellular Data/3G Content=" + AppResources.TAPTOOPEN
                + " Cellular Data/3G " + AppResources.SETTINGS + " RecurrenceType=Daily", tiles);
            Assert.Contains("BeginTime=" + tomorrow + " 08:30", tiles);
            Assert.Contains("NavigationUri=/MainPage.xaml?DefaultTitle=Wi-Fi Title=Turn off Wi-Fi", tiles);
            Assert.Contains("RecurrenceType=None", tiles);
            Assert.Contains("== Toggle.Page2 reminder ==", past);
            Assert.Contains("> message " + AppResources.DATETIMEERROR, past);
            Assert.DoesNotContain("> scheduled", past);
        }

        [Fact]
        public void ShareReviewAndHelp()
        {
            Phone.Start();
            // button7 opens the share list with SMS fourth. Items 1 to 4 launch their tasks in
            // this order; button6 opens the review and button8 opens help.
            Assert.Contains("  4. \"" + AppResources.SENDSMS + "\" | \"" + AppResources.SENDSMSDESC + "\"", Phone.Run("tap button7"));
            string[] tasks = { "ShareLinkTask Title=Cool app - Toggle by FenneTix", "MarketplaceDetailTask ContentType=Applications",
                "EmailComposeTask Subject=", "SmsComposeTask Body=" + AppResources.TOGGLETRY };
            for (int i = 0; i < 4; i++)
            {
                Assert.Contains("> launched " + tasks[i], Phone.Run("select listBox1 " + (i + 1)));
                Phone.Run("back");
            }
            Assert.Contains("> launched MarketplaceReviewTask\n", Phone.Run("back", "tap button6"));
            Assert.Contains("== Toggle.Help help ==", Phone.Run("back", "tap button8"));
        }

        [Fact]
        public void AgentUpdatesTheAppTileAndPinnedTilesThenCompletes()
        {
            Phone.Start();
            // Wi-Fi carries the traffic while data is also switched on. The agent reports data as
            // "not in use" rather than the app's "(On)".
            Phone.Run("tap DataOn", "tap WiFiOn", "tap PeriodicCheckBox", "network Wireless80211 data on");

            string screen = Phone.Run("agent");

            Assert.Contains("> agent runs for 3GOverWiFiTest", screen);
            Assert.EndsWith("Title=Toggle (on Wi-Fi)\n> agent completed\n", screen);
            Assert.Equal("Wi-Fi (in use)", Phone.TileTitle("/MainPage.xaml?DefaultTitle=Wi-Fi"));
            Assert.Equal("Data (not in use)", Phone.TileTitle("/MainPage.xaml?DefaultTitle=Data"));
        }
    }
}
