/*
 * Background agent that refreshes the birthday live tile. OnInvoke asks getInMonth for the friends
 * whose next birthday is at most one month away, builds a title and back text from the nearest
 * one, updates the pinned tile whose navigation URI contains tileId=birthday, and then calls
 * NotifyComplete. getInMonth reads MyFriend.xml from the application's isolated store, where each
 * Item has a name and an eight-digit yyyyMMdd birthday. It returns the matches ordered by next
 * occurrence. The constructor subscribes an unhandled-exception handler, guarded by a static flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;

namespace ScheduledTaskAgent1
{
    public class ScheduledAgent : ScheduledTaskAgent
    {
        /// <summary>
        /// Static, so only the first agent instance constructed in the process subscribes the
        /// handler.
        /// </summary>
        private static volatile bool _classInitialized;

        /// <remarks>
        /// ScheduledAgent 建構函式，初始化 UnhandledException 處理常式
        /// </remarks>
        public ScheduledAgent()
        {
            if (!_classInitialized)
            {
                _classInitialized = true;
                // 訂閱 Managed 例外狀況處理常式
                Deployment.Current.Dispatcher.BeginInvoke(delegate
                {
                    Application.Current.UnhandledException += ScheduledAgent_UnhandledException;
                });
            }
        }

        /// 發生未處理的例外狀況時執行程式碼
        private void ScheduledAgent_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // This only breaks into an attached debugger. The exception is not marked handled
            // here.
            if (Debugger.IsAttached)
            {
                // 發生未處理的例外狀況，請進入偵錯工具
                Debugger.Break();
            }
        }

        /// <summary>
        /// 執行排程工作的代理程式：以最近一個月內生日的朋友更新動態磚
        /// </summary>
        protected override void OnInvoke(ScheduledTask task)
        {
            List<Data> inMonth = getInMonth();
            string Title = "";
            // These defaults reach the tile unchanged when nobody's birthday is within a month;
            // the title then stays empty.
            string Content = "距今一個月內無人生日";
            if (inMonth.Count != 0)
            {
                // The list is sorted nearest first, so first is the nearest birthday. people
                // counts the friends with the same day label; for example, two friends both 3 days
                // away give "MM/dd 有2個人生日". Substring(5) drops the "yyyy/" part of the slashed
                // birthday.
                Data first = inMonth[0];
                int people = inMonth.Count(x => x.day == first.day);
                if (people == 1)
                    Content = first.name + " " + first.birthday.Substring(5) + " 生日";
                else
                    Content = first.birthday.Substring(5) + " 有" + people + "個人生日";
                // Labels for 0 to 2 days are used as they are. Any other label, such as "3天",
                // becomes "距今3天".
                if (first.day == "今天" || first.day == "明天" || first.day == "後天")
                    Title = first.day;
                else
                    Title = "距今" + first.day;
            }

            // FirstOrDefault gives null when the tile isn't pinned, and then no update happens.
            ShellTile liveTileToUpdate = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("tileId=birthday"));
            if (liveTileToUpdate != null)
            {
                liveTileToUpdate.Update(new StandardTileData
                {
                    Title = Title,
                    BackTitle = Title,
                    BackContent = Content
                });
            }
            // Reached on every path, whether or not a tile was found.
            NotifyComplete();
        }

        // 與 MainPage.getInMonth 相同：一個月內生日的朋友，由近到遠
        private List<Data> getInMonth()
        {
            List<Data> newAllData = new List<Data>();
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // A missing friends file yields an empty list, which shows the "nobody" text.
                if (!iso.FileExists("MyFriend.xml"))
                    return newAllData;
                using (IsolatedStorageFileStream stream = iso.OpenFile("MyFriend.xml", FileMode.Open, FileAccess.Read))
                {
                    DateTime date = DateTime.Today;
                    foreach (XElement item in XElement.Load(stream).Elements("Item"))
                    {
                        string birthday = item.Element("birthday").Value;
                        // Characters 0–3, 4–5 and 6–7 give year, month and day, and the date is
                        // moved to the current year. For example, 19900321 with today 2024-03-10
                        // gives 2024-03-21. AddYears turns Feb 29 into Feb 28 in a non-leap year.
                        DateTime temp = new DateTime(int.Parse(birthday.Substring(0, 4)), int.Parse(birthday.Substring(4, 2)), int.Parse(birthday.Substring(6, 2))).AddYears(date.Year - int.Parse(birthday.Substring(0, 4)));
                        // The birthday has already passed this year, so the next one is a year
                        // later.
                        if (temp < date)
                            temp = temp.AddYears(1);
                        // The bound is inclusive, so a birthday exactly one calendar month ahead
                        // is still listed.
                        if (temp <= date.AddMonths(1))
                        {
                            // Whole days from today; 0, 1 and 2 are replaced by words.
                            int day = (temp - date).Days;
                            String Day = day + "天";
                            if (day == 0)
                                Day = "今天";
                            else if (day == 1)
                                Day = "明天";
                            else if (day == 2)
                                Day = "後天";
                            // month stores the next occurrence as yyyyMMdd, so comparing the
                            // strings sorts by date. birthday is reformatted as yyyy/MM/dd for
                            // display.
                            newAllData.Add(new Data { name = item.Element("name").Value, birthday = birthday.Substring(0, 4) + "/" + birthday.Substring(4, 2) + "/" + birthday.Substring(6, 2), day = Day, month = temp.ToString("yyyyMMdd") });
                        }
                    }
                }
            }
            // Sorted by next occurrence. Ties go to the earlier birth date, because the year comes
            // first in the string.
            return newAllData.OrderBy(x => x.month).ThenBy(x => x.birthday).ToList();
        }
    }
}
