/*
 * Drives a Windows Phone page that reports which network link is in use, both on the app's Start
 * tile and on optional pinned tiles for Data, Wi-Fi, Bluetooth and Airplane, and opens the
 * matching connection-settings page. A pinned tile launches the page with a DefaultTitle query
 * value. OnNavigatedTo reads that value into fromTile, opens the settings page for that radio and
 * marks fromTile "ignore", so the next arrival only refreshes and, on Back, exits. initializePage
 * is the shared refresh: it reads the network state and rewrites the Start tile and the Data,
 * Wi-Fi and Airplane tiles through updateSecTiles. It runs on page arrival, on each
 * network-availability change and after the tile-update option flips. Checkboxes pin or unpin
 * tiles, toggle the stored UpdateTile option mirrored in updateStatus, and register or remove a
 * periodic background agent plus a weekly "Run Toggle" reminder tied to that agent's expiry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Navigation;

using Microsoft.Devices.Radio;

using Microsoft.Phone.Net.NetworkInformation;

using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Info;

using System.Net.NetworkInformation;
using System.IO.IsolatedStorage;

using Microsoft.Phone.Tasks;

using System.Threading;

namespace Toggle
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Handle to the scheduled background agent. It is refreshed from
        /// ScheduledActionService.Find before use and is null when no agent named periodicTaskName
        /// is registered; addRunToggle needs it non-null to time its reminder.
        /// </summary>
        private PeriodicTask periodicTask;

        /// <summary>
        /// Key under which the periodic agent is registered, found and removed; changing it leaves
        /// any agent registered under the old name untouched by this page.
        /// </summary>
        public string periodicTaskName = "3GOverWiFiTest";
        /// <summary>
        /// Set at the start of each StartPeriodicAgent call and cleared when
        /// ScheduledActionService.Add refuses the agent there.
        /// </summary>
        public bool agentEnabled = true;
        public bool checkBox1_checked_fire = true;

        /// <summary>
        /// Tile-launch state: null on first arrival, then the DefaultTitle query value (empty when
        /// absent), then "ignore" once a tile's settings page has been opened, so later arrivals
        /// skip the query string and only refresh.
        /// </summary>
        public string fromTile;

        /// <summary>
        /// Working verdict used only in the no-network branch of initializePage: it starts true and
        /// any sign of a live radio (cellular data, Wi-Fi, FM radio, mobile operator) clears it.
        /// </summary>
        public bool airplaneMode;
        /// <summary>
        /// Mirrors the stored UpdateTile setting. When true, initializePage writes the active link
        /// and time on the back of the Start tile; otherwise it resets the tile to the plain
        /// design.
        /// </summary>
        public bool updateStatus;

        public string[] LangStrings;

        public MainPage()
        {

            InitializeComponent();

            // The handler calls initializePage directly, so the tiles refresh whenever
            // connectivity changes, not only when the page is navigated to.
            DeviceNetworkInformation.NetworkAvailabilityChanged += new EventHandler<NetworkNotificationEventArgs>(DeviceNetworkInformation_NetworkAvailabilityChanged);

            IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication();
            // The key is present only while the tile-update option is on: checkBox2_Checked adds
            // it and checkBox2_Unchecked removes it. If restoring the box here raises
            // checkBox2_Checked, that handler finds the key already stored and does nothing.
            if (IsolatedStorageSettings.ApplicationSettings.Contains("UpdateTile") && IsolatedStorageSettings.ApplicationSettings["UpdateTile"].Equals(true))
            {
                checkBox2.IsChecked = true;
                updateStatus = true;
            }

        }

        private void DeviceNetworkInformation_NetworkAvailabilityChanged(object sender, NetworkNotificationEventArgs e)
        {
           initializePage();
            
        }
        

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
                base.OnNavigatedTo(e);

                // On the first arrival fromTile is null, so the query string is read. A page
                // opened without DefaultTitle throws on the lookup and falls back to empty, which
                // leads to the normal start-up branch below.
                if (fromTile != "ignore")
                {
                    try
                    {
                        fromTile = NavigationContext.QueryString["DefaultTitle"];
                    }
                    catch
                    {
                        fromTile = string.Empty;
                    }
                }

                // Each radio tile opens its settings page after setting fromTile to "ignore". When
                // the user comes back from that page, the arrival takes the refresh-and-exit
                // branch instead of reopening settings.
                if (fromTile == "Bluetooth")
                {
                    fromTile = "ignore";
                    launchBT();
                }
                if (fromTile == "Wi-Fi")
                {
                    fromTile = "ignore";
                    launchWiFi();
                }
                if (fromTile == "Data")
                {
                    fromTile = "ignore";
                    launchCell();
                }
                if (fromTile == "Airplane")
                {
                    fromTile = "ignore";
                    launchAP();
                }

                // The reminder link carries "Bi-Week", and fromTile keeps that value, so after
                // rescheduling the reminder the page still runs the full start-up branch below.
                if (fromTile == "Bi-Week")
                {
                    rescheduleRunToggle();
                }

                // This branch handles a return to the page after a tile launch. It refreshes the
                // tiles synchronously on this thread, and when the arrival is a Back navigation it
                // quits the app through an XNA Game instance, so a tile tap leads into settings
                // and back out of the app.
                if (fromTile == "ignore")
                {
                    initializePage();

                    if ((e.NavigationMode).ToString() == "Back")
                    {
                        // Exit the program
                        Microsoft.Xna.Framework.Game game = new Microsoft.Xna.Framework.Game();
                        game.Exit();
                    }
                }
                else
                {
                    // Normal start-up ticks each checkbox whose agent or pinned tile already
                    // exists, so the page reflects the current state.
                    periodicTask = ScheduledActionService.Find(periodicTaskName) as PeriodicTask;

                    if (periodicTask != null)
                    {
                        PeriodicCheckBox.IsChecked = true;
                    }

                    // Pinned tiles are recognised by the DefaultTitle value in their navigation
                    // URI, the same value each *_Checked handler puts there when creating the
                    // tile.
                    ShellTile TileToFind = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("DefaultTitle=Bluetooth"));
                    if (TileToFind != null)
                    {
                        BTOn.IsChecked = true;
                    }

                    TileToFind = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("DefaultTitle=Wi-Fi"));
                    if (TileToFind != null)
                    {
                        WiFiOn.IsChecked = true;
                    }

                    TileToFind = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("DefaultTitle=Data"));
                    if (TileToFind != null)
                    {
                        DataOn.IsChecked = true;
                    }

                    TileToFind = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("DefaultTitle=Airplane"));
                    if (TileToFind != null)
                    {
                        APOn.IsChecked = true;
                    }

                    BTOn.Visibility = Visibility.Visible;
                    WiFiOn.Visibility = Visibility.Visible;
                    DataOn.Visibility = Visibility.Visible;
                    APOn.Visibility = Visibility.Visible;
                    progressBar1.Visibility = Visibility.Visible;

                    // Here the refresh runs on a separate thread. initializePage marshals its
                    // progress-bar changes through the Dispatcher and hides the bar when it
                    // finishes.
                    Thread checkAsyncThread = new Thread(new ThreadStart(initializePage));

                    checkAsyncThread.Start();
                }
        }

        /// <summary>
        /// Reads current connectivity and rewrites the Start tile and the pinned Data, Wi-Fi and
        /// Airplane tiles; the Bluetooth tile is never updated here. With a network available, the
        /// interface type decides which link is "in use" and gets a time stamp, the other link
        /// shows On or Off, and Airplane is shown Off. Without a network, Airplane is shown On only
        /// when no radio appears active.
        /// </summary>
        private void initializePage()
        {
            // The progress bar is a UI element, so its visibility is changed through the
            // Dispatcher. This lets the method run from the background thread started in
            // OnNavigatedTo or from the network-change event.
            Dispatcher.BeginInvoke(() =>
            {
                progressBar1.Visibility = Visibility.Visible;
            }
            );

            Uri imageToUse = new Uri("Background.png", UriKind.Relative);

            // The application's own tile is the first entry in ActiveTiles. It carries the
            // summary, while the pinned tiles are reached through updateSecTiles.
            ShellTile tile = ShellTile.ActiveTiles.First(); //assuming there is a First()

            if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
            {
                string iType;
      
                string dataType;

                // The interface type is compared by its enum name. Any type other than Ethernet or
                // Wireless80211 leaves dataType as "Data", so cellular is taken as the link in
                // use.
                iType = Microsoft.Phone.Net.NetworkInformation.NetworkInterface.NetworkInterfaceType.ToString();

                dataType = "Data";
                imageToUse = new Uri("/Images/B3G.png", UriKind.Relative);

                // On Ethernet neither radio is in use, so both tiles report only enabled or
                // disabled, and dataType "Zune" keeps the cellular block below from running.
                if (iType == "Ethernet")
                {
                    dataType = "Zune";
                    imageToUse = new Uri("/Images/BBlank.png", UriKind.Relative);

                    if (DeviceNetworkInformation.IsCellularDataEnabled == false)
                    {
                        updateSecTiles("Data", "(Off)", "Data", "/Images/BBlank.png", "Toggle");
                    }
                    else
                    {
                            updateSecTiles("Data", "(On)", "Data", "/Images/B3G.png", AppResources.NOTINUSE);
                    }

                    if (DeviceNetworkInformation.IsWiFiEnabled == false)
                    {
                        updateSecTiles("Wi-Fi", "(Off)", "Wi-Fi", "/Images/BBlank.png", "Toggle");
                    }
                    else
                    {
                        updateSecTiles("Wi-Fi", "(On)", "Wi-Fi", "/Images/BWiFi.png", AppResources.NOTINUSE);
                    }

                }

                // When Wi-Fi is connected, the Wi-Fi tile is marked "(in use)" with a stamp made
                // of the short date and a 12-hour time such as 09:05PM; the Data tile only reports
                // whether data is enabled.
                if (iType == "Wireless80211")
                {
                    dataType = "Wi-Fi";
                    imageToUse = new Uri("/Images/BWiFi.png", UriKind.Relative);
                    
                    if (DeviceNetworkInformation.IsCellularDataEnabled == false)
                    {
                        updateSecTiles("Data", "(Off)", "Data", "/Images/BBlank.png", "Toggle");
                    }
                    else
                    {
                          updateSecTiles("Data", "(On)", "Data", "/Images/B3G.png", AppResources.NOTINUSE);
                    }

                    updateSecTiles("Wi-Fi", "(in use)", "Wi-Fi", "/Images/BWiFi.png", DateTime.Today.ToString("d") + " " + DateTime.Now.ToString("hh:mmtt"));
                 
                }

                // Example: on a cellular connection with Wi-Fi switched on but not joined, the
                // Data tile reads "Data (in use)" with the time, and the Wi-Fi tile reads "Wi-Fi
                // (On)" with the not-in-use text as its back title.
                if (dataType == "Data")
                {
                    updateSecTiles("Data", "(in use)", "Data", "/Images/B3G.png", DateTime.Today.ToString("d") + " " + DateTime.Now.ToString("hh:mmtt"));

                    if (DeviceNetworkInformation.IsWiFiEnabled == false)
                    {
                        updateSecTiles("Wi-Fi", "(Off)", "Wi-Fi", "/Images/BBlank.png", "Toggle");
                    }
                    else
                    {
                        updateSecTiles("Wi-Fi", "(On)", "Wi-Fi", "/Images/BWiFi.png", AppResources.NOTINUSE);
                    }
                }

                // With the option on, the Start tile title names the link, e.g. "Toggle (on
                // Wi-Fi)", and its back shows the same time stamp and the link image chosen above.
                if (updateStatus)
                {
                    if (tile != null)
                    {
                        
                        ShellTileData stdata = new StandardTileData
                        {
                            Title = "Toggle (on " + dataType + ")",
                            BackTitle = DateTime.Today.ToString("d") + " " + DateTime.Now.ToString("hh:mmtt"),
                            BackBackgroundImage = imageToUse,
                            BackContent = AppResources.ON + " " + dataType
                        };

                        tile.Update(stdata);
                    }
                }
                else
                {
                    // With the option off, the Start tile's front and back are reset to the plain
                    // design, so nothing from an earlier status remains.
                    if (tile != null)
                    {
                        ShellTileData stdata = new StandardTileData
                        {
                            Title = "Toggle",
                            BackContent = string.Empty,
                            BackBackgroundImage = new Uri("Background.png", UriKind.Relative),
                            BackgroundImage = new Uri("Background.png", UriKind.Relative),
                            BackTitle = "Toggle"
                        };

                        tile.Update(stdata);
                    }
                }
                // An available network means the phone cannot be in airplane mode.
                updateSecTiles("Airplane", "(Off)", "Airplane", "/Images/BBlank.png", "Toggle");
            }
            else
            //no network available
            {

                // Airplane mode is assumed until one of the checks below finds a radio switched
                // on.
                airplaneMode = true;

                if (tile != null)
                {
                    imageToUse = new Uri("/Images/BBlank.png", UriKind.Relative);

                    ShellTileData stdata = new StandardTileData
                    {
                        Title = "Toggle",
                        BackContent = AppResources.NONET,
                        BackBackgroundImage = imageToUse,
                        BackTitle = "Toggle"
                    };

                    tile.Update(stdata);
                
                }

                if (DeviceNetworkInformation.IsCellularDataEnabled == false)
                {
                    updateSecTiles("Data", "(Off)", "Data", "/Images/BBlank.png", "Toggle");
                }
                else
                {
                    airplaneMode = false;
                    // If data is enabled but there is no network, the back of the Data tile shows
                    // the no-network text, with the time as its back title.
                    updateSecTiles("Data", "(On)", AppResources.NONET, "/Images/BBlank.png", DateTime.Today.ToString("d") + " " + DateTime.Now.ToString("hh:mmtt"));
                }

                if (DeviceNetworkInformation.IsWiFiEnabled == false)
                {
                    updateSecTiles("Wi-Fi", "(Off)", "Wi-Fi", "/Images/BBlank.png", "Toggle");
                }
                else
                {
                    airplaneMode = false;
                    updateSecTiles("Wi-Fi", "(On)", AppResources.NONET, "/Images/BBlank.png", DateTime.Today.ToString("d") + " " + DateTime.Now.ToString("hh:mmtt"));
                }



                FMRadio radio = FMRadio.Instance;
                // Any FM radio power mode other than Off counts as a live radio.
                if ((radio.PowerMode).ToString() == "Off")
                {
                    // off: airplaneMode stays on unless another radio is on
                }
                else
                {
                    airplaneMode = false;
                } 

               

                // A known mobile operator means the cellular radio is registered, which rules out
                // airplane mode.
                if (DeviceNetworkInformation.CellularMobileOperator == null)
                {
                    // no operator: airplaneMode stays on unless a radio is on
                }
                else
                {
                    airplaneMode = false;
                }

                // Example: no network, Wi-Fi disabled, cellular data disabled, FM radio off and no
                // operator together leave airplaneMode true, so the Airplane tile reads "Airplane
                // (On)" with the time stamp.
                if (airplaneMode == false)
                {
                    updateSecTiles("Airplane", "(Off)", "Airplane", "/Images/BBlank.png", "Toggle");
                }
                else
                {
                    updateSecTiles("Airplane", "(On)", "Airplane", "/Images/BAirplane.png", DateTime.Today.ToString("d") + " " + DateTime.Now.ToString("hh:mmtt"));
                }
            }

            Dispatcher.BeginInvoke(() =>
            {
                progressBar1.Visibility = Visibility.Collapsed;
            }
            );
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            launchCell();
        }

        /// <summary>
        /// Opens the system cellular settings page. The four launch methods differ only in
        /// ConnectionSettingsType and are shared by the buttons and the tile start-up path.
        /// </summary>
        private void launchCell()
        {
            ConnectionSettingsTask cst;
            cst = new ConnectionSettingsTask();
            cst.ConnectionSettingsType = ConnectionSettingsType.Cellular;
            cst.Show();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            launchWiFi();
        }

        private void launchWiFi()
        {
            ConnectionSettingsTask cst;
            cst = new ConnectionSettingsTask();
            cst.ConnectionSettingsType = ConnectionSettingsType.WiFi;
            cst.Show();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            launchBT();
        }

        private void launchBT()
        {
            ConnectionSettingsTask cst;
            cst = new ConnectionSettingsTask();
            cst.ConnectionSettingsType = ConnectionSettingsType.Bluetooth;
            cst.Show();
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            launchAP();
        }

        private void launchAP()
        {
            ConnectionSettingsTask cst;
            cst = new ConnectionSettingsTask();
            cst.ConnectionSettingsType = ConnectionSettingsType.AirplaneMode;
            cst.Show();
        }

        /// <summary>
        /// Registers the background agent afresh. An existing task is removed first, so the Add
        /// below always creates a new schedule under the same name.
        /// </summary>
        private void StartPeriodicAgent()
        {
            agentEnabled = true;

            // Obtain a reference to the period task, if one exists
            periodicTask = ScheduledActionService.Find(periodicTaskName) as PeriodicTask;

            // If the task already exists, remove it and then add it again to update 
            // the schedule
            if (periodicTask != null)
            {
                RemoveAgent(periodicTaskName);
            }

            periodicTask = new PeriodicTask(periodicTaskName);

            // The description is required for periodic agents. This is the string that the user
            // will see in the background services Settings page on the device.
            periodicTask.Description = "This background task checks if your phone is using 3G when Wi-Fi is available. It may run every 30-40 minutes to check the network in use. It may not work properly if your Wi-Fi connection uses proxy and cannot resolve DNS queries.";
            
            // Place the call to Add in a try block in case the user has disabled agents.
            try
            {
                // Add throws InvalidOperationException when background agents are not allowed. The
                // page then shows a message for the known disabled-action text, unticks the
                // checkbox and leaves agentEnabled false.
                ScheduledActionService.Add(periodicTask);
            }
            catch (InvalidOperationException exception)
            {
                if (exception.Message.Contains("BNS Error: The action is disabled"))
                {
                    MessageBox.Show(AppResources.BTDISABLE);
                }
                agentEnabled = false;
                PeriodicCheckBox.IsChecked = false;
            }
        }


        /// <summary>
        /// Turning the agent off restores the plain Start tile when status updates were on and
        /// removes the agent. It then relabels the Data and Wi-Fi tiles with only their enabled
        /// state and a plain "Toggle" back title, dropping any in-use time stamp.
        /// </summary>
        private void checkBox1_Unchecked(object sender, RoutedEventArgs e)
        {
            if (updateStatus)
            {
                ShellTile tile = ShellTile.ActiveTiles.First(); //assuming there is a First()
                if (tile != null)
                {

                    ShellTileData stdata = new StandardTileData
                    {
                        Title = "Toggle",
                        BackContent = string.Empty,
                        BackBackgroundImage = new Uri("Background.png", UriKind.Relative),
                        BackTitle = "Toggle"
                    };

                    tile.Update(stdata);
                }
            }
            RemoveAgent(periodicTaskName);
            


            if (DeviceNetworkInformation.IsCellularDataEnabled == false)
            {
                updateSecTiles("Data", "(Off)", "Data", "/Images/BBlank.png", "Toggle");
            }
            else
            {
                updateSecTiles("Data", "(On)", "Data", "/Images/B3G.png", "Toggle");
            }

            if (DeviceNetworkInformation.IsWiFiEnabled == false)
            {
                updateSecTiles("Wi-Fi", "(Off)", "Wi-Fi", "/Images/BBlank.png", "Toggle");
            }
            else
            {
                updateSecTiles("Wi-Fi", "(On)", "Wi-Fi", "/Images/BWiFi.png", "Toggle");
            }

        }

        /// <summary>
        /// Removal errors, such as no action with that name, are swallowed, so callers can remove
        /// without checking first.
        /// </summary>
        private void RemoveAgent(string name)
        {
            try
            {
                ScheduledActionService.Remove(name);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Turning the agent on resets the Start tile when an agent was already known and status
        /// updates are on. It then restarts the agent and offers to add the weekly reminder if that
        /// reminder is not already scheduled.
        /// </summary>
        private void checkBox1_Checked(object sender, RoutedEventArgs e)
        {
            if (periodicTask != null && updateStatus)
            {
                ShellTile tile = ShellTile.ActiveTiles.First(); //assuming there is a First()
                if (tile != null)
                {
                    ShellTileData stdata = new StandardTileData
                    {
                        Title = "Toggle",
                        BackgroundImage = new Uri("Background.png", UriKind.Relative),
                        BackContent = string.Empty,
                        BackBackgroundImage = new Uri("/Images/BBlank.png", UriKind.Relative),
                        BackTitle = "Toggle"
                    };

                    tile.Update(stdata);
                }
            }

            StartPeriodicAgent();

            Boolean bSchedulerOn;

            // Find yields null when no "Run Toggle" action exists. The resulting exception, like
            // any other here, is treated as not scheduled.
            try
            {
                if (ScheduledActionService.Find("Run Toggle").IsScheduled)
                {
                    bSchedulerOn = true;
                }
                else
                {
                    bSchedulerOn = false;
                }
            }
            catch
            {
                bSchedulerOn = false;
            }

            if (bSchedulerOn != true)
            {
                // The reminder is added only when the user confirms with OK; Cancel leaves the
                // agent running without it.
                MessageBoxResult res = MessageBox.Show(AppResources.BTWARNING, "Background agent", MessageBoxButton.OKCancel);
                if (res == MessageBoxResult.OK)
                {
                    addRunToggle();
                }
            }
        }

        /// <summary>
        /// Runs when the app is opened from the reminder. The old reminder is removed first so that
        /// its name is free for addRunToggle.
        /// </summary>
        private void rescheduleRunToggle()
        {
            Microsoft.Phone.Scheduler.ScheduledActionService.Remove("Run Toggle");
            addRunToggle();
        }

        /// <summary>
        /// Returns without scheduling when no agent is registered, because the reminder's start
        /// time is derived from the agent's expiry.
        /// </summary>
        private void addRunToggle()
        { 
            periodicTask = ScheduledActionService.Find(periodicTaskName) as PeriodicTask;
            if (periodicTask == null)
                return;
            Uri notificationUri = new Uri("/MainPage.xaml?DefaultTitle=Bi-Week", UriKind.Relative);

            Reminder reminder = new Reminder("Run Toggle");
            reminder.Title = "Run Toggle";
            reminder.Content = AppResources.RUNTOGGLEDESC;
            // Example: if the agent expires at 18:00 on some day, the reminder first fires at
            // 16:00 that day and then weekly, and it stays registered for two years from now.
            reminder.BeginTime = periodicTask.ExpirationTime.Subtract(TimeSpan.FromHours(2));
            reminder.ExpirationTime = DateTime.Now.AddYears(2);
            reminder.RecurrenceType = RecurrenceInterval.Weekly;
            // Tapping the reminder opens the page with DefaultTitle=Bi-Week, which OnNavigatedTo
            // routes to rescheduleRunToggle.
            reminder.NavigationUri = notificationUri;

            ScheduledActionService.Add(reminder);
 
        }

        /// <summary>
        /// Pins a Wi-Fi tile only if none exists. Its navigation URI carries DefaultTitle=Wi-Fi,
        /// which both OnNavigatedTo and updateSecTiles match on; the Data, Bluetooth and Airplane
        /// pairs below follow the same pattern.
        /// </summary>
        private void WiFiOn_Checked(object sender, RoutedEventArgs e)
        {
            ShellTile TileToFind = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("DefaultTitle=Wi-Fi"));
            if (TileToFind == null)
            {
                StandardTileData NewTileData = new StandardTileData
                {
                    Title = "Wi-Fi",
                    BackgroundImage = new Uri("/Images/BWiFi.png", UriKind.Relative),
                    BackTitle = "Toggle",
                    BackContent = "Wi-Fi"
                };

                ShellTile.Create(new Uri("/MainPage.xaml?DefaultTitle=Wi-Fi", UriKind.Relative), NewTileData);
            }
        }

        /// <summary>
        /// Unpins the Wi-Fi tile if one is pinned; unchecking when no tile is pinned does nothing.
        /// </summary>
        private void WiFiOn_Unchecked(object sender, RoutedEventArgs e)
        {
            ShellTile TileToFind = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("DefaultTitle=Wi-Fi"));
            if (TileToFind != null)
            {
                TileToFind.Delete();
            }
        }

        private void DataOn_Checked(object sender, RoutedEventArgs e)
        {
            ShellTile TileToFind = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("DefaultTitle=Data"));
            if (TileToFind == null)
            {
                StandardTileData NewTileData = new StandardTileData
                {
                    Title = "Data",
                    BackgroundImage = new Uri("/Images/B3G.png", UriKind.Relative),
                    BackTitle = "Toggle",
                    BackContent = "Data"
                };

                ShellTile.Create(new Uri("/MainPage.xaml?DefaultTitle=Data", UriKind.Relative), NewTileData);
            }
        }

        private void DataOn_Unchecked(object sender, RoutedEventArgs e)
        {
            ShellTile TileToFind = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("DefaultTitle=Data"));
            if (TileToFind != null)
            {
                TileToFind.Delete();
            }
        }

        private void BTOn_Checked(object sender, RoutedEventArgs e)
        {
            ShellTile TileToFind = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("DefaultTitle=Bluetooth"));
            if (TileToFind == null)
            {
                StandardTileData NewTileData = new StandardTileData
                {
                    Title = "Bluetooth",
                    BackgroundImage = new Uri("/Images/BBluetooth.png", UriKind.Relative),
                    BackTitle = "Toggle",
                    BackContent = "Bluetooth"
                };

                ShellTile.Create(new Uri("/MainPage.xaml?DefaultTitle=Bluetooth", UriKind.Relative), NewTileData);
            }
        }

        private void BTOn_Unchecked(object sender, RoutedEventArgs e)
        {
            ShellTile TileToFind = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("DefaultTitle=Bluetooth"));
            if (TileToFind != null)
            {
                TileToFind.Delete();
            }
        }

        private void APOn_Checked(object sender, RoutedEventArgs e)
        {
            ShellTile TileToFind = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("DefaultTitle=Airplane"));
            if (TileToFind == null)
            {
                StandardTileData NewTileData = new StandardTileData
                {
                    Title = "Airplane",
                    BackgroundImage = new Uri("/Images/BAirplane.png", UriKind.Relative),
                    BackTitle = "Toggle",
                    BackContent = "Airplane mode"
                };

                ShellTile.Create(new Uri("/MainPage.xaml?DefaultTitle=Airplane", UriKind.Relative), NewTileData);
            }
        }

        private void APOn_Unchecked(object sender, RoutedEventArgs e)
        {
            ShellTile TileToFind = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("DefaultTitle=Airplane"));
            if (TileToFind != null)
            {
                TileToFind.Delete();
            }
        }
        /// <summary>
        /// Rewrites one pinned secondary tile. The front title becomes secTitle plus status, e.g.
        /// "Wi-Fi (On)", and the back gets secBackContent, the image and backTitle. When no tile
        /// with that DefaultTitle is pinned, the call does nothing, so callers can update every
        /// tile kind without checking first.
        /// </summary>
        public void updateSecTiles(string secTitle, string status, string secBackContent, string imageName, string backTitle)
        {
            string secTileTitle;
            secTileTitle = "DefaultTitle=" + secTitle;
            // Matching is a substring test on the navigation URI, so a new DefaultTitle value must
            // not contain an existing one.
            ShellTile TileToFind = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains(secTileTitle));
            if (TileToFind != null)
            {
                ShellTileData stdata = new StandardTileData
                         {
                             Title = secTitle + " " + status,
                             BackContent = secBackContent,
                             BackBackgroundImage = new Uri(imageName, UriKind.Relative),
                             BackTitle = backTitle
                         };

                TileToFind.Update(stdata);

            }
        }

        /// <summary>
        /// Buttons 4 to 7 only navigate to other pages or open the store review page; they change
        /// no state on this page.
        /// </summary>
        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/AddNotification.xaml", UriKind.Relative));
        }

        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            MarketplaceReviewTask task = new MarketplaceReviewTask();
            task.Show();
        }

        private void Button_Click_6(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Share.xaml", UriKind.Relative));
        }        
        
        private void Button_Click_7(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Help.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Turning status updates off resets the Start tile and deletes the stored option so the
        /// constructor will not restore it. It then clears updateStatus and refreshes, so
        /// initializePage takes its plain-tile branch.
        /// </summary>
        private void checkBox2_Unchecked(object sender, RoutedEventArgs e)
        {

            ShellTile tile = ShellTile.ActiveTiles.First(); //assuming there is a First()
            if (tile != null)
            {

                ShellTileData stdata = new StandardTileData
                {
                    Title = "Toggle",
                    BackgroundImage = new Uri("Background.png", UriKind.Relative),
                    BackContent = string.Empty,
                    BackBackgroundImage = new Uri("/Images/BBlank.png", UriKind.Relative),
                    BackTitle = "Toggle"
                };

                tile.Update(stdata);
            }

            IsolatedStorageSettings.ApplicationSettings.Remove("UpdateTile");
            IsolatedStorageSettings.ApplicationSettings.Save();
            updateStatus = false;
            initializePage();
        }

        private void checkBox2_Checked(object sender, RoutedEventArgs e)
        {
            // The Contains guard keeps a restored or repeated Checked event from adding the key
            // twice, since Add on an existing settings key throws.
            if (!IsolatedStorageSettings.ApplicationSettings.Contains("UpdateTile"))
            {
                IsolatedStorageSettings.ApplicationSettings.Add("UpdateTile", true);
                IsolatedStorageSettings.ApplicationSettings.Save();
                updateStatus = true;
                initializePage();
            }
        }
    }
}
