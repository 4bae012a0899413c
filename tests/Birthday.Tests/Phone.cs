using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.CompilerServices;
using SkiaSharp;
using WindowsPhone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Birthday.Tests
{
    // Birthday on the host, as a user runs it: from its start, with an isolated store of this test project's own.
    internal static class Phone
    {
        /// <summary>
        /// Runs before any test, so the store path is set before the first call to
        /// GetUserStoreForApplication.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(AppContext.BaseDirectory, "store"));
        }

        internal static string Start()
        {
            // Removing the whole store makes every test begin as a fresh install, with no friends
            // and no tile.txt from an earlier test.
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                store.Remove();
            return PhoneHost.Start(() => new App());
        }

        // A new run of the phone on the same store.
        internal static string Restart()
        {
            return PhoneHost.Start(() => new App());
        }

        /// <summary>
        /// Only the screen after the last command is returned. With no commands the result is null.
        /// </summary>
        internal static string Run(params string[] commands)
        {
            string screen = null;
            foreach (string command in commands)
                screen = PhoneHost.Execute(command);
            return screen;
        }

        // A photo file of the given size, as the phone's photo chooser hands it on.
        internal static string Photo(int width, int height)
        {
            // The size is in the file name, so asking for the same size again overwrites the same
            // file.
            string file = Path.Combine(AppContext.BaseDirectory, "photo" + width + "x" + height + ".png");
            using (var bitmap = new SKBitmap(width, height))
            using (var stream = File.Create(file))
            {
                bitmap.Erase(SKColors.Orange);
                bitmap.Encode(stream, SKEncodedImageFormat.Png, 100);
            }
            return file;
        }

        // Adds a friend through Page1 and goes back to MainPage.
        internal static string Add(string name, DateTime birthday)
        {
            // Run returns the screen after "back", so callers get MainPage and not Page1.
            return Run("tap 新增", "tap image", "photo " + Photo(40, 30), "type name " + name,
                "set birthday " + birthday.ToString("yyyy-MM-dd"), "tap 儲存", "back");
        }

        // A birthday k days from today, 28 years ago (a leap day stays one).
        internal static DateTime Born(int k)
        {
            // The days are added before the years are taken off, so the day and month match
            // Tile(k) in TileTests. A negative k gives a birthday already past this year.
            return DateTime.Today.AddDays(k).AddYears(-28);
        }

        internal static bool Exists(string file)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                return store.FileExists(file);
        }

        /// <summary>
        /// FileMode.Open throws when the file is missing, so check with Exists first if it may not
        /// be there.
        /// </summary>
        internal static string Read(string file)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var reader = new StreamReader(store.OpenFile(file, FileMode.Open)))
                return reader.ReadToEnd();
        }
    }
}
