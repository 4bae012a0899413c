/*
 * xUnit tests that drive the Birthday app through the Phone helper's text commands, then check the
 * rendered screen text and the files in the isolated store. Each test starts from an emptied store
 * and adds friends through the add page. It then restarts, taps or selects to check the month
 * list, grouping and sorting, ages, the details page, deletion and zodiac-sign boundaries. Most
 * birthdays come from Phone.Born, a fixed number of days from today, so the expected day labels
 * hold on any run date.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using SkiaSharp;
using Xunit;

namespace Birthday.Tests
{
    public class FriendTests
    {
        /// <summary>
        /// Expected row text for a friend whose birthday is k days away. The label is 今天, 明天 or 後天
        /// for 0 to 2 days and "k天" otherwise, followed by today plus k as yyyy/MM/dd; for example,
        /// k = 10 gives "10天".
        /// </summary>
        private static string Upcoming(string name, int k)
        {
            string label = k == 0 ? "今天" : k == 1 ? "明天" : k == 2 ? "後天" : k + "天";
            return "\"" + name + "\" | \"" + label + "\" | \"" + DateTime.Today.AddDays(k).ToString("yyyy'/'MM'/'dd") + "\"";
        }

        [Fact]
        public void StartListsFriendsWithinAMonthEarliestFirst()
        {
            Phone.Start();
            Phone.Add("阿明", Phone.Born(1));
            Phone.Add("阿華", Phone.Born(0));
            Phone.Add("阿美", Phone.Born(10));
            Phone.Add("阿強", Phone.Born(2));
            Phone.Add("阿遠", Phone.Born(40));

            // Restart keeps the store, so the main page rebuilds its lists from the saved friends.
            string screen = Phone.Restart();

            // Each later row must appear after the one before it, which proves nearest-first
            // order. today > 0 also proves that the first row was found.
            int today = screen.IndexOf("  1. [photo 40x30] | " + Upcoming("阿華", 0));
            int tomorrow = screen.IndexOf("  2. [photo 40x30] | " + Upcoming("阿明", 1));
            int after = screen.IndexOf("  3. [photo 40x30] | " + Upcoming("阿強", 2));
            int tenDays = screen.IndexOf("  4. [photo 40x30] | " + Upcoming("阿美", 10));
            Assert.True(today > 0 && tomorrow > today && after > tomorrow && tenDays > after, screen);
            // The friend 40 days away is outside the month, so there is no fifth row.
            Assert.DoesNotContain("  5. [photo", screen);
            Assert.Contains("text1 TextBlock: \"\" (collapsed)", screen);
            Assert.Contains("  # \"" + DateTime.Today.ToString("MM") + "\"", screen);
        }

        [Fact]
        public void StartSaysNobodyWithinAMonth()
        {
            Phone.Start();
            Phone.Add("阿遠", Phone.Born(40));

            string screen = Phone.Restart();

            // With only a friend 40 days away, the message is shown and the month list is
            // collapsed. The friend still appears in the full list with their birth date.
            Assert.Contains("text1 TextBlock: \"最近一個月內無人生日\"\n", screen);
            Assert.Contains("ListBox ListBox: (collapsed)", screen);
            Assert.Contains("\"阿遠\" | \"" + Phone.Born(40).ToString("yyyy'/'MM'/'dd") + "\"", screen);
        }

        [Fact]
        public void AddSavesTheFriendAndPhotoOnceNameAndPhotoAreGiven()
        {
            Phone.Start();
            // Save stays disabled with only a name. It becomes enabled once a photo is also
            // chosen.
            Assert.Contains("app bar: 儲存 (disabled)", Phone.Run("tap 新增", "type name 小明"));
            Assert.Contains("app bar: 儲存\n", Phone.Run("tap image", "photo " + Phone.Photo(40, 30)));

            // After saving, the form clears and Save is disabled again.
            string form = Phone.Run("set birthday 1990-03-21", "tap 儲存");

            Assert.Contains("name TextBox: \"\"", form);
            Assert.Contains("app bar: 儲存 (disabled)", form);
            string xml = Phone.Read("MyFriend.xml");
            Assert.Contains("<name>小明</name>", xml);
            Assert.Contains("<birthday>19900321</birthday>", xml);
            // The image file is named from the birthday digits followed by 1. The PNG that was
            // handed in is checked to be stored as JPEG.
            Assert.Contains("<image>199003211.png</image>", xml);
            Assert.Contains("<constellation>牡羊座</constellation>", xml);
            Assert.Contains("<month>03</month>", xml);
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var photo = store.OpenFile("Shared/ShellContent/199003211.png", FileMode.Open))
                Assert.Equal(SKEncodedImageFormat.Jpeg, SKCodec.Create(photo).EncodedFormat);
            Assert.Contains("[ ] | \"小明\" | \"1990/03/21\"", Phone.Run("back"));
        }

        [Fact]
        public void GroupButtonsSortAndASecondTapReverses()
        {
            Phone.Start();
            Phone.Add("阿華", new DateTime(1990, 1, 25));
            Phone.Add("阿明", new DateTime(2000, 7, 10));
            // Born on January 1 nine years ago, so this is the youngest of the three friends.
            Phone.Add("阿九", new DateTime(DateTime.Today.Year - 9, 1, 1));

            string months = Phone.Run("tap 月份");
            string signs = Phone.Run("tap 星座");
            string reversedSigns = Phone.Run("tap 星座");
            string ages = Phone.Run("tap 年齡");
            string reversedAges = Phone.Run("tap 年齡");

            // Month groups come out with 07 before 01. A second tap on the same button reverses
            // the order, as the sign and age checks show.
            Assert.True(months.IndexOf("# \"07\"") < months.IndexOf("# \"01\""), months);
            Assert.True(signs.IndexOf("# [Images/Aquarius.png] | \"水瓶座\"") < signs.IndexOf("# [Images/Cancer.png] | \"巨蟹座\""), signs);
            Assert.True(reversedSigns.IndexOf("巨蟹座\"") < reversedSigns.IndexOf("水瓶座\""), reversedSigns);
            // Ascending age: 阿九 (9), then 阿明, then 阿華.
            Assert.True(ages.IndexOf("[ ] | \"阿九\"") < ages.IndexOf("[ ] | \"阿明\"") && ages.IndexOf("[ ] | \"阿明\"") < ages.IndexOf("[ ] | \"阿華\""), ages);
            Assert.True(reversedAges.IndexOf("[ ] | \"阿華\"") < reversedAges.IndexOf("[ ] | \"阿明\"") && reversedAges.IndexOf("[ ] | \"阿明\"") < reversedAges.IndexOf("[ ] | \"阿九\""), reversedAges);
        }

        [Fact]
        public void AgeCountsThisYearsBirthdayOnlyOnceItCame()
        {
            // Born(0) turns 28 today. Born(5) is still 27 because this year's birthday is five
            // days off.
            Phone.Start();
            Phone.Add("阿華", Phone.Born(0));
            Phone.Add("阿明", Phone.Born(5));

            string screen = Phone.Run("tap 年齡");

            Assert.Contains("  # \"27\"\n  1. [ ] | \"阿明\" | \"27\"", screen);
            Assert.Contains("  # \"28\"\n  2. [ ] | \"阿華\" | \"28\"", screen);
        }

        [Fact]
        public void LeapDayFriendIsListedAndAgesOnFebruarysLastDay()
        {
            Phone.Start();
            Phone.Add("阿閏", new DateTime(2000, 2, 29));

            string screen = Phone.Run("tap 年齡");

            // A leap-day friend ages on the day before March 1. In 2025, for example, that is 25
            // on Feb 28 but 24 on Feb 27.
            int age = DateTime.Today.Year - 2000 - (DateTime.Today < new DateTime(DateTime.Today.Year, 3, 1).AddDays(-1) ? 1 : 0);
            Assert.Contains("  1. [ ] | \"阿閏\" | \"" + age + "\"", screen);
        }

        [Fact]
        public void DetailsShowTheFriendKeepANewPhotoAndSendAnSms()
        {
            Phone.Start();
            Phone.Add("小明&小華", Phone.Born(3));

            string details = Phone.Run("select ListBox 1");
            // A new photo is picked on the details page before the SMS task is launched. Reopening
            // from the full list then shows the 60x50 photo.
            string sms = Phone.Run("tap image", "photo " + Phone.Photo(60, 50), "tap 簡訊");
            Phone.Run("back", "back");

            Assert.Contains("== Birthday.Page2 朋友 ==", details);
            Assert.Contains("name TextBox: \"小明&小華\"", details);
            Assert.Contains("birthday DatePicker: " + Phone.Born(3).ToString("yyyy-MM-dd"), details);
            Assert.Contains("image Image: [photo 40x30]", details);
            Assert.Contains("> launched SmsComposeTask Body=生日快樂", sms);
            Assert.Contains("image Image: [photo 60x50]", Phone.Run("select longListSelector 1"));
        }

        [Fact]
        public void DeleteRemovesTheCheckedFriendsAndTheirPhotos()
        {
            Phone.Start();
            // Deleting with no friends only shows the empty message.
            Assert.Contains("text1 TextBlock: \"尚未將好友資料加入\"", Phone.Run("tap 刪除"));
            Phone.Add("阿華", new DateTime(1990, 3, 5));
            Phone.Add("阿明", new DateTime(1990, 8, 15));

            // Checks the first row of the full list (阿華) and deletes it. Its photo file goes too,
            // while 阿明's stays.
            string screen = Phone.Run("tap longListSelector 1", "tap 刪除");

            Assert.DoesNotContain("阿華", screen);
            Assert.Contains("  1. [ ] | \"阿明\"", screen);
            Assert.DoesNotContain("阿華", Phone.Read("MyFriend.xml"));
            Assert.False(Phone.Exists("Shared/ShellContent/199003051.png"));
            Assert.True(Phone.Exists("Shared/ShellContent/199008152.png"));
        }

        [Fact]
        public void ConstellationChangesOnEachSignsFirstDay()
        {
            var constellation = new Constellation();
            // There are thirteen entries, so signs[month] is the sign that starts on that month's
            // firstDay, and 魔羯座 wraps at December. For month 3, day 20 gives 雙魚座 and day 21 gives
            // 牡羊座.
            string[] signs = { "魔羯座", "水瓶座", "雙魚座", "牡羊座", "金牛座", "雙子座", "巨蟹座", "獅子座", "處女座", "天秤座", "天蠍座", "射手座", "魔羯座" };
            int[] firstDay = { 21, 20, 21, 20, 21, 22, 23, 23, 23, 24, 22, 21 };
            for (int month = 1; month <= 12; month++)
            {
                Assert.Equal(signs[month - 1], constellation.getConstellation(month, firstDay[month - 1] - 1));
                Assert.Equal(signs[month], constellation.getConstellation(month, firstDay[month - 1]));
            }
        }
    }
}
