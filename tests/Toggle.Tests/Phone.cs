using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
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

        internal static string Start(string uri = null)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                store.Remove();
            return PhoneHost.Start(() => new App(), uri);
        }

        internal static string Run(params string[] commands)
        {
            return commands.Select(PhoneHost.Execute).Last();
        }
    }
}
