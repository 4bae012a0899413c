using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.CompilerServices;
using WindowsPhone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Toggle.Tests
{
    // Toggle on the host, as a user runs it: from its start, with an isolated store of this test project's own.
    internal static class Phone
    {
        [ModuleInitializer]
        internal static void Init()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(AppContext.BaseDirectory, "store"));
        }

        /// <summary>
        /// A null uri starts at the default page. Any other uri starts as if launched from the tile
        /// with that uri.
        /// </summary>
        internal static string Start(string uri = null)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                store.Remove();
            return PhoneHost.Start(() => new App(), uri);
        }

        // A new run of the phone on the same store.
        internal static string Restart()
        {
            return PhoneHost.Start(() => new App());
        }

        // The title of the tile at uri, from the host's tiles list.
        internal static string TileTitle(string uri)
        {
            // The trailing space in the prefix stops "/" from also matching "/MainPage.xaml…".
            foreach (string line in Run("tiles").Split('\n'))
            {
                // The title runs to the end of the line. LastIndexOf takes the last " Title="
                // field, and 7 is the length of " Title=". A uri with no tile gives null.
                if (line.StartsWith("> tile " + uri + " "))
                    return line.Substring(line.LastIndexOf(" Title=") + 7);
            }
            return null;
        }

        internal static string Run(params string[] commands)
        {
            string screen = null;
            foreach (string command in commands)
                screen = PhoneHost.Execute(command);
            return screen;
        }
    }
}
