/*
 * Schedules a phone reminder that prompts the user to turn a connection setting on or off. Three
 * list pickers supply the operation, the setting and the recurrence, and two pickers supply the
 * start date and time. Each SelectionChanged handler caches its picker's text in a field. The save
 * handler fills any field that is still null, checks that the start is in the future, adds the
 * reminder and returns to the previous page. Tapping the reminder opens MainPage with the setting
 * name in the query string.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Resources;
using Microsoft.Phone.Scheduler;

namespace Toggle
{
    public partial class Page2 : PhoneApplicationPage
    {
        // Constructor
        public Page2()
        {
            InitializeComponent();

            // WP7 has no combobox, instead use list pickers
            List<string> oplist = new List<string>() { "Turn on", "Turn off" };
            opMode.ItemsSource = oplist;
            opMode.SelectionChanged += new SelectionChangedEventHandler(opMode_SelectionChanged);

            List<string> selist = new List<string>() { "Cellular Data/3G", "Wi-Fi", "Bluetooth", "Airplane" };
            conSettingName.ItemsSource = selist;
            conSettingName.SelectionChanged += new SelectionChangedEventHandler(conSettingName_SelectionChanged);

            List<string> recurlist = new List<string>() { AppResources.DAILY, AppResources.ONCE };
            recurMode.ItemsSource = recurlist;
            recurMode.SelectionChanged += new SelectionChangedEventHandler(recurMode_SelectionChanged);
        }

        /// <summary>
        /// Null until opMode raises SelectionChanged; the save handler then reads the picker
        /// directly instead.
        /// </summary>
        private string operation;

        void opMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            operation = opMode.SelectedItem.ToString();
        }

        private string settingName;

        void conSettingName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            settingName = conSettingName.SelectedItem.ToString();
        }

        private string recur;

        void recurMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            recur = recurMode.SelectedItem.ToString();
        }

        private string cellSetting;

        private void ApplicationBarSaveButton_Click(object sender, EventArgs e)
        {
            var _guid = Guid.NewGuid(); // generate unique key id
            string _key = _guid.ToString();
            
            // A null field means its handler has not run, so the picker's current selection is
            // used instead.
            if (operation == null) {
                operation = opMode.SelectedItem.ToString();
            }
            if (settingName == null)
            {
                settingName = conSettingName.SelectedItem.ToString();
            }
            // cellSetting keeps the displayed name for the reminder text, while settingName is
            // shortened only for the navigation query; "Cellular Data/3G" gives the title "Turn on
            // Cellular Data/3G" and the query "?DefaultTitle=Data".
            if (settingName == "Cellular Data/3G")
            {
                cellSetting = settingName;
                settingName = "Data";
            }
            else
            {
                cellSetting = settingName;
            }
            if (recur == null)
            {
                recur = recurMode.SelectedItem.ToString();
            }

            DateTime _date = (DateTime)beginDatePicker.Value;
            DateTime _time = (DateTime)beginTimePicker.Value;

            // Adds the time picker's time of day to the date picker's value; midnight of the
            // chosen day plus 07:30 gives 07:30 on that day.
            DateTime _finalStartDateTime = _date + _time.TimeOfDay;

            // A start in the past shows an error and returns without scheduling, so the page stays
            // open for correction.
            if (_finalStartDateTime < DateTime.Now)
            {
                MessageBox.Show(AppResources.DATETIMEERROR);
                return;
            }

            // Any recurrence other than DAILY, which here means ONCE, stays at None and fires a
            // single time.
            RecurrenceInterval _interval = RecurrenceInterval.None;
            if (recur == AppResources.DAILY)
            {
                _interval = RecurrenceInterval.Daily;
            }

            // start prepare reminder information
            string _navVar = "?DefaultTitle=" + settingName;
            Uri _navUri = new Uri("/MainPage.xaml" + _navVar, UriKind.Relative);
            // The reminder's name is the fresh GUID string, so each saved reminder has a distinct
            // name in the scheduler.
            Reminder _reminder = new Reminder(_key);

            _reminder.Title = operation + " " + cellSetting;
            _reminder.Content = AppResources.TAPTOOPEN + " " + cellSetting + " " + AppResources.SETTINGS;
            _reminder.BeginTime = _finalStartDateTime;
            // Expiration two years after the first start ends a daily recurrence.
            _reminder.ExpirationTime = _finalStartDateTime.AddYears(2);
            _reminder.RecurrenceType = _interval;
            _reminder.NavigationUri = _navUri;
            // end prepare reminder information
            
            ScheduledActionService.Add(_reminder); // add reminder (notification)
            NavigationService.GoBack(); // go back to MainPage.xaml
        }
    }
}
