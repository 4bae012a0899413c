using Xunit;

namespace Toggle.Tests
{
    // The tiles that the app (initializePage, on a network change) and its agent make of each connection.
    public class NetworkTests
    {
        /// <summary>
        /// Where a radio is on but another connection is in use, the app shows "(On)" and the agent
        /// shows "(not in use)". Ethernet shows on the app tile as "Zune".
        /// </summary>
        private static readonly string[][] Cases =
        {
            // network command, app tile, Data tile from the app, Wi-Fi tile from the app, Data tile from the agent, Wi-Fi tile from the agent
            new[] { "network Wireless80211", "Wi-Fi", "Data (Off)", "Wi-Fi (in use)", "Data (Off)", "Wi-Fi (in use)" },
            new[] { "network Wireless80211 data on", "Wi-Fi", "Data (On)", "Wi-Fi (in use)", "Data (not in use)", "Wi-Fi (in use)" },
            new[] { "network MobileBroadbandGsm", "Data", "Data (in use)", "Wi-Fi (Off)", "Data (in use)", "Wi-Fi (Off)" },
            new[] { "network MobileBroadbandGsm wifi on", "Data", "Data (in use)", "Wi-Fi (On)", "Data (in use)", "Wi-Fi (not in use)" },
            new[] { "network Ethernet", "Zune", "Data (Off)", "Wi-Fi (Off)", "Data (Off)", "Wi-Fi (Off)" },
            new[] { "network Ethernet wifi on data on", "Zune", "Data (On)", "Wi-Fi (On)", "Data (not in use)", "Wi-Fi (not in use)" },
        };

        [Fact]
        public void AppAndAgentTellTheConnectionInUseAndTheRadios()
        {
            foreach (string[] c in Cases)
            {
                // Each case starts on a cleared store, so pins and tiles from the case before
                // cannot leak in.
                Phone.Start();
                // The pins and checkBox2 create the tiles read below. The network command goes
                // last so every tile reflects it.
                Phone.Run("tap DataOn", "tap WiFiOn", "tap checkBox2", "tap PeriodicCheckBox", c[0]);
                Assert.Equal("Toggle (on " + c[1] + ")", Phone.TileTitle("/"));
                Assert.Equal(c[2], Phone.TileTitle("/MainPage.xaml?DefaultTitle=Data"));
                Assert.Equal(c[3], Phone.TileTitle("/MainPage.xaml?DefaultTitle=Wi-Fi"));

                Phone.Run("agent");
                Assert.Equal("Toggle (on " + c[1] + ")", Phone.TileTitle("/"));
                Assert.Equal(c[4], Phone.TileTitle("/MainPage.xaml?DefaultTitle=Data"));
                Assert.Equal(c[5], Phone.TileTitle("/MainPage.xaml?DefaultTitle=Wi-Fi"));
            }
        }
    }
}
