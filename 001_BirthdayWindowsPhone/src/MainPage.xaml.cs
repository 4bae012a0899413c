/*
 * Loads friends' birthdays from the isolated-storage file MyFriend.xml, shows the ones due within
 * a month in a list, and shows everyone in a long list grouped by month, constellation or age.
 * Page_Loaded calls getAll, which fills allData and then calls getInMonth; after that, month shows
 * the default grouping. The three icon handlers switch grouping and flip sort direction through
 * the click flags. Deletion collects names from check boxes into deletestring; getData and delete
 * then rewrite the XML without those entries, and the page reloads. getInMonth also fills the App
 * static fields with the nearest upcoming birthday and how many people share that day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

using System.IO.IsolatedStorage;
using System.Xml.Linq;
using System.IO;
using Microsoft.Phone.Marketplace;


namespace Birthday
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Wraps the marketplace license; IsTrial asks it each time it is called rather than
        /// caching the answer.
        /// </summary>
        LicenseInformation _license = new LicenseInformation();
        bool IsTrial() { return _license.IsTrial(); }

        /// <summary>
        /// The user store opened once per page; getAll reads the friend file through it.
        /// </summary>
        IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();
        private Constellation constella;
        /// <summary>
        /// Set to today's date once, in the constructor, and used as "today" in every birthday
        /// comparison, while years come from DateTime.Now.
        /// </summary>
        private DateTime date;
        /// <summary>
        /// Every friend parsed by getAll, with birthday reformatted to yyyy/MM/dd and age computed;
        /// getAll clears and refills it.
        /// </summary>
        private List<Data> allData;
        /// <summary>
        /// Texts of the checked items; getData matches them against each item's image value to
        /// decide what to delete.
        /// </summary>
        private List<String> deletestring;
        /// <summary>
        /// Sort direction flags for the month, constellation and age views; false means ascending.
        /// </summary>
        private bool click1;
        private bool click2;
        private bool click3;

        public MainPage()
        {
            InitializeComponent();
            constella = new Constellation();
            allData = new List<Data>();
            deletestring = new List<String>();
            date = DateTime.Today;
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Page1.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Picks the friends whose next birthday falls from today through one month ahead, binds
        /// them to ListBox, and records the soonest group in App.
        /// </summary>
        private void getInMonth()
        {
            List<Data> newAllData = new List<Data>();
            DateTime temp;
            foreach (Data item in allData)
            {
                // Moves the birthday into the current year by adding the difference between this
                // year and the birth year, which is taken from the first four characters.
                temp = DateTime.Parse(item.birthday).AddYears(System.DateTime.Now.Year - int.Parse(item.birthday.Substring(0, 4)));
                // If this year's birthday has already passed, the next one is in the following
                // year.
                if (temp.CompareTo(date) == -1)
                {
                    temp = DateTime.Parse(item.birthday).AddYears(System.DateTime.Now.AddYears(1).Year - int.Parse(item.birthday.Substring(0, 4)));
                }
                // The range includes both ends: both today and the same day next month pass the
                // test.
                if (temp.CompareTo(date) != -1 && temp.CompareTo(date.AddMonths(1)) != 1)
                {
                    // Days from today to the next birthday; 0, 1 and 2 get word labels, and any
                    // other count becomes the number followed by 天, e.g. 5 gives "5天".
                    int day = (temp - date).Days;
                    String Day = "";
                    if (day == 0)
                        Day = "今天";
                    else if (day == 1)
                        Day = "明天";
                    else if (day == 2)
                        Day = "後天";
                    else
                        Day = day + "天";
                    // month is overwritten here with the upcoming date in yyyy/MM/dd, so sorting
                    // by it orders entries by how soon the birthday comes.
                    newAllData.Add(new Data { name = item.name, birthday = item.birthday, image = item.image, day = Day, month = temp.Year + "/" + temp.Month.ToString("00") + "/" + temp.Day.ToString("00") });
                }
            }
            if (newAllData.Count != 0)
            {
                // Two orderby clauses become OrderBy then OrderBy. The second is the primary key,
                // and the stable sort keeps birthday order among equal months. The result is
                // ordered by upcoming date, and on a tie the earlier birth year comes first.
                var q = from S in newAllData
                        orderby S.birthday
                        orderby S.month
                        select S;
                ListBox.ItemsSource = q;
                ListBox.Visibility = Visibility.Visible;
                text1.Visibility = Visibility.Collapsed;
                // Walks the sorted result. The first item sets App.name, birthday and day with
                // people = 1, each following item with the same day label adds one, and the walk
                // stops at the first different label. This works only because getAll reset
                // App.people to 0 just before.
                foreach (Data item in q)
                {
                    if (App.people == 0)
                    {
                        App.name = item.name;
                        App.people = 1;
                        App.birthday = item.birthday;
                        App.day = item.day;
                    }
                    else if (App.day == item.day)
                    {
                        App.people++;
                    }
                    else
                        break;
                }
            }
            else
            {
                // The empty-list message depends on whether there are no friends at all or just
                // none due within the month.
                if (allData.Count == 0)
                    text1.Text = "尚未將好友資料加入";
                else
                    text1.Text = "最近一個月內無人生日";
                text1.Visibility = Visibility.Visible;
                ListBox.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// getAll must run first, because month reads the allData it fills.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {

            getAll();
            month();
        }
        /// <summary>
        /// Resets the App summary fields, because getInMonth assumes App.people starts at 0.
        /// </summary>
        private void getAll()
        {
            App.birthday = "";
            App.day = "";
            App.name = "";
            App.people = 0;
            allData.Clear();
            // OpenOrCreate makes a missing file an empty one, so a first run reads "" and skips
            // parsing.
            using var file_stream = iso.OpenFile("MyFriend.xml", System.IO.FileMode.OpenOrCreate);
            using System.IO.StreamReader xmlReader = new StreamReader(file_stream);
            String content = xmlReader.ReadToEnd();
            if (content != "")
            {
                XElement root = XElement.Parse(content);
                IEnumerable<XElement> elements = root.Elements("Item");
                foreach (var item in elements)
                {
                    // The stored birthday is eight characters, yyyyMMdd, and is rebuilt as
                    // yyyy/MM/dd for DateTime.Parse and display.
                    String birthday = item.Element("birthday").Value.Substring(0, 4) + "/" + item.Element("birthday").Value.Substring(4, 2) + "/" + item.Element("birthday").Value.Substring(6, 2);
                    // This year's occurrence of the birthday, used to decide whether this year's
                    // birthday has been reached yet.
                    DateTime star = DateTime.Parse(birthday).AddYears(DateTime.Now.Year - int.Parse(birthday.Substring(0, 4)));
                    int _age = 0;
                    // On or before today, the age is the current year minus the birth year. If the
                    // birthday is still ahead this year, it is one less.
                    if (star.CompareTo(date) == -1 || star.CompareTo(date) == 0)
                        _age = int.Parse(DateTime.Now.Year.ToString()) - int.Parse(item.Element("birthday").Value.Substring(0, 4));
                    else
                        _age = int.Parse(DateTime.Now.Year.ToString()) - int.Parse(item.Element("birthday").Value.Substring(0, 4)) - 1;
                    // A birth year in the future would give a negative age, so it is shown as 0.
                    if (_age < 0)
                        _age = 0;
                    // constellation and month are copied as stored in the file; only birthday and
                    // age are derived.
                    allData.Add(new Data { name = item.Element("name").Value, birthday = birthday, image = item.Element("image").Value, constellation = item.Element("constellation").Value, month = item.Element("month").Value, age = _age.ToString() });
                }
            }
            xmlReader.Dispose();
            file_stream.Dispose();
            // Runs after allData is filled, so the upcoming-birthday list reflects the file just
            // read.
            getInMonth();
        }

        /// <summary>
        /// The flag flips only when the month view is already showing. The first tap from another
        /// view keeps the last direction, and a second tap reverses it.
        /// </summary>
        private void monthicon_Click(object sender, EventArgs e)
        {
            // Compares template references from Resources, which identifies which view is
            // currently bound.
            if (longListSelector.ItemTemplate == (DataTemplate)Resources["ItemTemplate1"])
            {
                if (click1 == true)
                    click1 = false;
                else
                    click1 = true;
            }
            month();
        }
        /// <summary>
        /// Shows allData grouped by its stored month value, ascending or descending by click1, or
        /// shows text2 when there are no friends.
        /// </summary>
        private void month()
        {
            if (allData.Count != 0)
            {
                if (click1 == false)
                {
                    // Sorted by month, then by birthday; group by keeps the first-seen order of
                    // keys, so groups come out in month order.
                    var q = from S in allData
                            orderby S.birthday
                            orderby S.month
                            group S by S.month into data
                            select new GroupingLayer<string, Data>(data);
                    longListSelector.ItemTemplate = (DataTemplate)Resources["ItemTemplate1"];
                    longListSelector.GroupHeaderTemplate = (DataTemplate)Resources["GroupHeaderTemplate1"];
                    longListSelector.GroupItemTemplate = (DataTemplate)Resources["GroupItemTemplate1"];
                    longListSelector.ItemsSource = q;
                }
                else
                {
                    var q = from S in allData
                            orderby S.birthday descending
                            orderby S.month descending
                            group S by S.month into data
                            select new GroupingLayer<string, Data>(data);
                    longListSelector.ItemTemplate = (DataTemplate)Resources["ItemTemplate1"];
                    longListSelector.GroupHeaderTemplate = (DataTemplate)Resources["GroupHeaderTemplate1"];
                    longListSelector.GroupItemTemplate = (DataTemplate)Resources["GroupItemTemplate1"];
                    longListSelector.ItemsSource = q;
                }
                longListSelector.Visibility = Visibility.Visible;
                text2.Visibility = Visibility.Collapsed;
            }
            else
            {
                text2.Visibility = Visibility.Visible;
                longListSelector.Visibility = Visibility.Collapsed;
            }

        }



        /// <summary>
        /// Same toggle rule as monthicon_Click, applied to the constellation view and click2.
        /// </summary>
        private void constellationicon_Click(object sender, EventArgs e)
        {
            if (longListSelector.ItemTemplate == (DataTemplate)Resources["ItemTemplate2"])
            {
                if (click2 == true)
                    click2 = false;
                else
                    click2 = true;
            }
            constellation();
        }
        /// <summary>
        /// Groups by the stored constellation text. Groups appear in the order their first member
        /// occurs in the month-then-birthday sort, not alphabetically.
        /// </summary>
        private void constellation()
        {
            if (allData.Count != 0)
            {
                if (click2 == false)
                {
                    var q = from S in allData
                            orderby S.birthday
                            orderby S.month
                            group S by S.constellation into data
                            select new GroupingLayer<string, Data>(data);
                    longListSelector.ItemTemplate = (DataTemplate)Resources["ItemTemplate2"];
                    longListSelector.GroupHeaderTemplate = (DataTemplate)Resources["GroupHeaderTemplate2"];
                    longListSelector.GroupItemTemplate = (DataTemplate)Resources["GroupItemTemplate2"];
                    longListSelector.ItemsSource = q;
                }
                else
                {
                    var q = from S in allData
                            orderby S.birthday descending
                            orderby S.month descending
                            group S by S.constellation into data
                            select new GroupingLayer<string, Data>(data);
                    longListSelector.ItemTemplate = (DataTemplate)Resources["ItemTemplate2"];
                    longListSelector.GroupHeaderTemplate = (DataTemplate)Resources["GroupHeaderTemplate2"];
                    longListSelector.GroupItemTemplate = (DataTemplate)Resources["GroupItemTemplate2"];
                    longListSelector.ItemsSource = q;
                }
                longListSelector.Visibility = Visibility.Visible;
                text2.Visibility = Visibility.Collapsed;
            }
            else
            {
                text2.Visibility = Visibility.Visible;
                longListSelector.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Same toggle rule as the other icons, for the age view and click3.
        /// </summary>
        private void ageicon_Click(object sender, EventArgs e)
        {
            if (longListSelector.ItemTemplate == (DataTemplate)Resources["ItemTemplate3"])
            {
                if (click3 == true)
                    click3 = false;
                else
                    click3 = true;
            }
            age();
        }
        /// <summary>
        /// Sorts by age as a number so that, for example, 9 comes before 10; string order would put
        /// "10" first. It then groups on the age string.
        /// </summary>
        private void age()
        {
            if (allData.Count != 0)
            {
                if (click3 == false)
                {
                    var q = from S in allData
                            orderby int.Parse(S.age)
                            group S by S.age into data
                            select new GroupingLayer<string, Data>(data);
                    longListSelector.ItemTemplate = (DataTemplate)Resources["ItemTemplate3"];
                    longListSelector.GroupHeaderTemplate = (DataTemplate)Resources["GroupHeaderTemplate3"];
                    longListSelector.GroupItemTemplate = (DataTemplate)Resources["GroupItemTemplate3"];
                    longListSelector.ItemsSource = q;
                }
                else
                {
                    var q = from S in allData
                            orderby int.Parse(S.age) descending
                            group S by S.age into data
                            select new GroupingLayer<string, Data>(data);
                    longListSelector.ItemTemplate = (DataTemplate)Resources["ItemTemplate3"];
                    longListSelector.GroupHeaderTemplate = (DataTemplate)Resources["GroupHeaderTemplate3"];
                    longListSelector.GroupItemTemplate = (DataTemplate)Resources["GroupItemTemplate3"];
                    longListSelector.ItemsSource = q;
                }
                longListSelector.Visibility = Visibility.Visible;
                text2.Visibility = Visibility.Collapsed;
            }
            else
            {
                text2.Visibility = Visibility.Visible;
                longListSelector.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// SelectionChanged also fires when selection is cleared, which gives SelectedIndex -1;
        /// that case is ignored.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox item = sender as ListBox;
            if (item.SelectedIndex != -1)
            {
                String birthday = ((Data)item.SelectedValue).birthday;
                String name = ((Data)item.SelectedValue).name;
                String image = ((Data)item.SelectedValue).image;
                // Only the name is escaped. birthday is in yyyy/MM/dd and image is the stored file
                // name, both sent as they are.
                NavigationService.Navigate(new Uri("/Page2.xaml?" + "name=" + Uri.EscapeDataString(name) + "&birthday=" + birthday + "&image=" + image, UriKind.Relative));
            }
        }

        /// <summary>
        /// Same navigation as the ListBox handler, but for the grouped list; a null SelectedItem is
        /// skipped.
        /// </summary>
        private void longListSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LongListSelector item = sender as LongListSelector;
            if (item.SelectedItem != null)
            {
                String birthday = ((Data)item.SelectedItem).birthday;
                String name = ((Data)item.SelectedItem).name;
                String image = ((Data)item.SelectedItem).image;
                NavigationService.Navigate(new Uri("/Page2.xaml?" + "name=" + Uri.EscapeDataString(name) + "&birthday=" + birthday + "&image=" + image, UriKind.Relative));
            }

        }

        /// <summary>
        /// Expects the check box content to be a StackPanel whose first child is a TextBlock. Each
        /// click adds that text to deletestring or removes it, so checking twice cancels out.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            StackPanel sp = checkBox.Content as StackPanel;
            TextBlock tbk = sp.Children[0] as TextBlock;
            if (!deletestring.Contains(tbk.Text))
                deletestring.Add(tbk.Text);
            else
                deletestring.Remove(tbk.Text);

        }
        /// <summary>
        /// Rewrites MyFriend.xml without the items that getData filters out. Nothing is written
        /// when the file is empty.
        /// </summary>
        private void delete()
        {
            using (IsolatedStorageFile isostore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using IsolatedStorageFileStream isostream = isostore.OpenFile("MyFriend.xml", System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Read);
                StreamReader xmlWriter = new StreamReader(isostream);

                // The file exists at this point because it was just opened with OpenOrCreate.
                if (isostore.FileExists("MyFriend.xml"))
                {
                    if (xmlWriter.ReadToEnd() != "")
                    {
                        // The read stream is released before getData opens the file again and
                        // DeleteFile removes it.
                        isostream.Dispose();
                        List<Data> newAllData = getData();

                        isostore.DeleteFile("MyFriend.xml");

                        using (var isoFileStream = isostore.OpenFile("MyFriend.xml", FileMode.OpenOrCreate, FileAccess.Write))
                        {
                            // The file is rebuilt from scratch with a MyFriend root and one Item
                            // per kept friend. age is not written, because getAll recomputes it on
                            // every load.
                            var xml = new XDocument(new XDeclaration("1.0", "utf-8", "no"), new XElement("MyFriend"));

                            foreach (Data item in newAllData)
                            {
                                xml.Element("MyFriend").Add(
                                new XElement("Item",
                                new XElement("name", item.name),
                                new XElement("birthday", item.birthday),
                                new XElement("image", item.image),
                                new XElement("constellation", item.constellation),
                                new XElement("month", item.month)));
                            }
                            xml.Save(isoFileStream);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads every Item from MyFriend.xml and returns those not selected for deletion. It
        /// returns an empty list if the file is missing.
        /// </summary>
        public List<Data> getData()
        {
            List<Data> newAllData = new List<Data>();
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (store.FileExists("MyFriend.xml"))
                {
                    using (IsolatedStorageFileStream isoFileStream = store.OpenFile("MyFriend.xml", FileMode.Open, FileAccess.Read))
                    {
                        var xml = XElement.Load(isoFileStream);

                        IEnumerable<XElement> elements = xml.Elements("Item");
                        bool bTemp;
                        foreach (var item in elements)
                        {
                            bTemp = false;
                            for (int i = 0; i < deletestring.Count; i++)
                            {
                                // The match is by substring: an item goes if its image value
                                // contains any selected text. Its image under Shared/ShellContent
                                // is then deleted and the item is left out.
                                if (item.Element("image").Value.Contains(deletestring[i]))
                                {
                                    store.DeleteFile("Shared/ShellContent/" + item.Element("image").Value);
                                    bTemp = true;
                                    break;
                                }
                                else
                                    bTemp = false;
                            }
                            if (bTemp == false)
                                newAllData.Add(new Data { name = item.Element("name").Value, birthday = item.Element("birthday").Value, image = item.Element("image").Value, constellation = item.Element("constellation").Value, month = item.Element("month").Value });
                        }
                    }
                }
            }
            return newAllData;
        }
        /// <summary>
        /// The order matters: delete reads deletestring, so it is cleared only afterwards; then
        /// getAll reloads the reduced file and month redraws the list.
        /// </summary>
        private void deleteicon_Click(object sender, EventArgs e)
        {
            delete();
            deletestring.Clear();
            getAll();
            month();
        }
        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Page3.xaml", UriKind.Relative));
        }
        private Uri getConstellationIcon(String constellation)
        {
            // Maps each of the twelve constellation names to its image under Images; a name that
            // matches none returns null.
            Uri icon = null;
            // 依星座名稱做字串比對
            if (constellation == "水瓶座")
            {
                icon = new Uri("Images/Aquarius.png", UriKind.Relative);
            }
            else if (constellation == "雙魚座")
            {
                icon = new Uri("Images/Pisces.png", UriKind.Relative);
            }
            else if (constellation == "牡羊座")
            {
                icon = new Uri("Images/Aries.png", UriKind.Relative);
            }
            else if (constellation == "金牛座")
            {
                icon = new Uri("Images/Taurus.png", UriKind.Relative);
            }
            else if (constellation == "雙子座")
            {
                icon = new Uri("Images/Gemini.png", UriKind.Relative);
            }
            else if (constellation == "巨蟹座")
            {
                icon = new Uri("Images/Cancer.png", UriKind.Relative);
            }
            else if (constellation == "獅子座")
            {
                icon = new Uri("Images/Leo.png", UriKind.Relative);
            }
            else if (constellation == "處女座")
            {
                icon = new Uri("Images/Virgo.png", UriKind.Relative);
            }
            else if (constellation == "天秤座")
            {
                icon = new Uri("Images/Libra.png", UriKind.Relative);
            }
            else if (constellation == "天蠍座")
            {
                icon = new Uri("Images/Scorpio.png", UriKind.Relative);
            }
            else if (constellation == "射手座")
            {
                icon = new Uri("Images/Sagittarius.png", UriKind.Relative);
            }
            else if (constellation == "魔羯座")
            {
                icon = new Uri("Images/Capricorn.png", UriKind.Relative);
            }
            return icon;
        }
    }
}
