using System;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Phone.Scheduler;
using System.Diagnostics;
using Microsoft.Phone.Net.NetworkInformation;
using System.Net.NetworkInformation;
using Microsoft.Phone.Shell;
using System.Linq;

namespace ScheduledTaskAgent1
{
    public class ScheduledAgent : ScheduledTaskAgent
    {
        /// <summary>
        /// Static, so the handler below is attached once per process however many agent instances
        /// are created.
        /// </summary>
        private static volatile bool _classInitialized;

        /// <remarks>
        /// ScheduledAgent constructor, initializes the UnhandledException handler
        /// </remarks>
        public ScheduledAgent()
        {
            if (!_classInitialized)
            {
                _classInitialized = true;
                // Subscribe to the managed exception handler
                Deployment.Current.Dispatcher.BeginInvoke(delegate
                {
                    // Runs through the dispatcher, so it is attached on the UI thread.
                    Application.Current.UnhandledException += ScheduledAgent_UnhandledException;
                });
            }
        }

        /// Code to execute on Unhandled Exceptions
        private void ScheduledAgent_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        /// <summary>
        /// Agent that runs a scheduled task
        /// </summary>
        /// <param name="task">
        /// The invoked task
        /// </param>
        /// <remarks>
        /// This method is called when a periodic or resource intensive task is invoked
        /// </remarks>
        protected override void OnInvoke(ScheduledTask task)
        {
            // Only used in the offline branch: it stays true only if cellular data, Wi-Fi and a
            // mobile operator are all absent.
            bool isNetworkOffline = false;
            //pre-load all tiles with default values
            //start with primary tile
            Uri backgroundImage = new Uri("Background.png", UriKind.Relative);
            // Get the main Live Tile from the application
            ShellTile TileToFind = ShellTile.ActiveTiles.First();

            if (TileToFind != null)
            {
                // Create a Tile data for the main tile and set the properties to update it
                StandardTileData NewTileData = new StandardTileData
                {
                    Title = "Toggle",
                    BackTitle = "Toggle",
                    BackBackgroundImage = backgroundImage,
                    BackContent = String.Empty
                };

                // Update the main Tile with the Tile data
                TileToFind.Update(NewTileData);

            }
            //load all secondary tile with default
            updateSecTiles("Data", string.Empty, "Data", "/Images/B3G.png", String.Empty);
            updateSecTiles("Wi-Fi", String.Empty, "Wi-Fi", "/Images/BWiFi.png", String.Empty);

            //check if there's internet connectivity
            bool isNetworkAvailable = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
            if (isNetworkAvailable)
            {
                DateTime startTime = DateTime.Now;

                var networkInterfaceType = Microsoft.Phone.Net.NetworkInformation.NetworkInterface.NetworkInterfaceType;

                // Compared with enum names: "Ethernet", "Wireless80211"; every other type falls
                // through as "Data".
                string connectionType = networkInterfaceType.ToString();

                //"Ethernet" for Zune, "Wireless80211" for WiFi, "MobileBroadbandGsm" or "MobileBroadbandCdma" for 3G
                string connectionTypeString = "Data";
                backgroundImage = new Uri("/Images/B3G.png", UriKind.Relative);
                if (connectionType == "Ethernet")
                {
                    // Changing the label here keeps the "Data" branch below from running while on
                    // Ethernet.
                    connectionTypeString = "Zune";
                    backgroundImage = new Uri("/Images/BBlank.png", UriKind.Relative);

                    if (!DeviceNetworkInformation.IsCellularDataEnabled)
                    {
                        updateSecTiles("Data", "(Off)", "Data", "/Images/BBlank.png", "Toggle");
                    }
                    else
                    {
                        updateSecTiles("Data", "(not in use)", "Data", "/Images/B3G.png", "Not in use");
                    }

                    if (!DeviceNetworkInformation.IsWiFiEnabled)
                    {
                        updateSecTiles("Wi-Fi", "(Off)", "Wi-Fi", "/Images/BBlank.png", "Toggle");
                    }
                    else
                    {
                        updateSecTiles("Wi-Fi", "(not in use)", "Wi-Fi", "/Images/BWiFi.png", "Not in use");
                    }

                }
                if (connectionType == "Wireless80211")
                {
                    connectionTypeString = "Wi-Fi";
                    backgroundImage = new Uri("/Images/BWiFi.png", UriKind.Relative);

                    if (!DeviceNetworkInformation.IsCellularDataEnabled)
                    {
                        updateSecTiles("Data", "(Off)", "Data", "/Images/BBlank.png", "Toggle");
                    }
                    else
                    {
                        updateSecTiles("Data", "(not in use)", "Data", "/Images/B3G.png", "Not in use");
                    }

                    updateSecTiles("Wi-Fi", "(in use)", "Wi-Fi", "/Images/BWiFi.png", DateTime.Today.ToString("d") + " " + DateTime.Now.ToString("hh:mmtt"));

                }
                //update secondary tiles when on data
                if (connectionTypeString == "Data")
                {
                    updateSecTiles("Data", "(in use)", "Data", "/Images/B3G.png", DateTime.Today.ToString("d") + " " + DateTime.Now.ToString("hh:mmtt"));

                    if (!DeviceNetworkInformation.IsWiFiEnabled)
                    {
                        updateSecTiles("Wi-Fi", "(Off)", "Wi-Fi", "/Images/BBlank.png", "Toggle");
                    }
                    else
                    {
                        updateSecTiles("Wi-Fi", "(not in use)", "Wi-Fi", "/Images/BWiFi.png", "Not in use");
                    }
                }
                //update primary tile if connected
                if (TileToFind != null)
                {
                    // Create a Tile data for the main tile and set the properties to update it
                    StandardTileData NewTileData = new StandardTileData
                    {
                        Title = "Toggle (on " + connectionTypeString + ")",
                        BackTitle = DateTime.Today.ToString("d") + " " + DateTime.Now.ToString("hh:mmtt"),
                        BackBackgroundImage = backgroundImage,
                        BackContent = "On " + connectionTypeString
                    };

                    // Update the main Tile with the Tile data
                    TileToFind.Update(NewTileData);

                }

            }
            //run when there's no Internet connectivity
            else
            {
                isNetworkOffline = true;

                if (TileToFind != null)
                {
                    DateTime startTime = DateTime.Now;
                    
                    backgroundImage = new Uri("/Images/BBlank.png", UriKind.Relative);
                    //normal icon
                    StandardTileData NewTileData = new StandardTileData
                    {
                        Title = "Toggle",
                        BackContent = "No Internet Connectivity",
                        BackBackgroundImage = backgroundImage,
                        BackTitle = DateTime.Today.ToString("d") + " " + DateTime.Now.ToString("hh:mmtt")
                    };

                    // Update the main Tile with the Tile data
                    TileToFind.Update(NewTileData);
                    //update secondary tile
                    if (DeviceNetworkInformation.IsCellularDataEnabled == false)
                    {
                        updateSecTiles("Data", "(Off)", "Data", "/Images/BBlank.png", "Toggle");
                    }
                    else
                    {
                        // Cellular data switched on rules out airplane mode even with no
                        // connectivity; Wi-Fi and a present operator do the same below.
                        isNetworkOffline = false;
                        updateSecTiles("Data", String.Empty, "No Internet Connectivity", "/Images/BBlank.png", DateTime.Today.ToString("d") + " " + DateTime.Now.ToString("hh:mmtt"));
                    }

                    if (DeviceNetworkInformation.IsWiFiEnabled == false)
                    {
                        updateSecTiles("Wi-Fi", "(Off)", "Wi-Fi", "/Images/BBlank.png", "Toggle");
                    }
                    else
                    {
                        isNetworkOffline = false;
                        updateSecTiles("Wi-Fi", String.Empty, "No Internet Connectivity", "/Images/BBlank.png", DateTime.Today.ToString("d") + " " + DateTime.Now.ToString("hh:mmtt"));
                    }
                    //check for Airplane mode
                    if (DeviceNetworkInformation.CellularMobileOperator == null)
                    {
                        // no operator: airplane mode unless data or Wi-Fi is on
                    }
                    else
                    {
                        isNetworkOffline = false;
                    }
                    // The Airplane tile is only updated here, when there is no connectivity; the
                    // other branches leave it as it was.
                    if (isNetworkOffline == false)
                    {
                        updateSecTiles("Airplane", "(Off)", "Airplane", "/Images/BBlank.png", "Toggle");
                    }
                    else
                    {
                        updateSecTiles("Airplane", "(On)", "Airplane", "/Images/BAirplane.png", DateTime.Today.ToString("d") + " " + DateTime.Now.ToString("hh:mmtt"));
                    }

                }

            }
            // Reached on every path that does not throw, so the scheduler always learns the agent
            // finished.
            NotifyComplete();
        }

        /// <summary>
        /// Updates the pinned secondary tile whose navigation URI contains "DefaultTitle=" plus
        /// secTitle; if none is pinned, nothing happens.
        /// </summary>
        public void updateSecTiles(string secTitle, string status, string secBackContent, string imageName, string backTitle)
        {
            //update the secondary tiles
            string secTileTitle = "DefaultTitle=" + secTitle;
            ShellTile TileToFind1 = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains(secTileTitle));

            if (TileToFind1 != null)
            {
                // Create and update a Tile data for the secondary tile and set the properties to update it
                var secTileData = new StandardTileData
                {
                    Title = secTitle + " " + status,
                    BackContent = secBackContent,
                    BackBackgroundImage = new Uri(imageName, UriKind.Relative),
                    BackTitle = backTitle
                };
                // Update the secondar Tile with the Tile data
                TileToFind1.Update(secTileData);
            }
        }
    }
}
