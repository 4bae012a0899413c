using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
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
            foreach (string line in Run("tiles").Split('\n'))
            {
                if (line.StartsWith("> tile " + uri + " "))
                    return line.Substring(line.LastIndexOf(" Title=") + 7);
            }
            return null;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int unshare(int flags);

        // Runs body on a thread of its own in a new network namespace with no interface up, as a phone with no network
        // (GetIsNetworkAvailable false); the threads that the app starts from there share it.
        internal static void Offline(Action body)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    Assert.Equal(0, unshare(0x40000000));
                    body();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            });
            thread.Start();
            thread.Join();
            if (failure != null)
                throw failure;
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
