// Stands in for the Windows Phone 8 SDK's IsolatedStorageSettings: the app's settings, kept in a file of its isolated store.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings current;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return current ?? (current = Read()); }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Contains(string key) { return values.ContainsKey(key); }

        public void Add(string key, object value) { values.Add(key, value); }

        public bool Remove(string key) { return values.Remove(key); }

        /// <summary>
        /// Values are written as invariant strings and read back with Convert.ChangeType, so only
        /// types that converter handles survive a run; the phone serializes settings with a data
        /// contract serializer.
        /// </summary>
        public void Save()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var stream = store.CreateFile(FileName))
                new XElement("settings", values.Select(v => new XElement("value", new XAttribute("key", v.Key),
                    new XAttribute("type", v.Value.GetType().FullName), Convert.ToString(v.Value, CultureInfo.InvariantCulture)))).Save(stream);
        }

        // The next run reads what was saved.
        internal static void Reset() { current = null; }

        private static IsolatedStorageSettings Read()
        {
            var settings = new IsolatedStorageSettings();
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                    return settings;
                using (var stream = store.OpenFile(FileName, FileMode.Open))
                {
                    foreach (var v in XElement.Load(stream).Elements())
                        settings.values[(string)v.Attribute("key")] = Convert.ChangeType(v.Value, Type.GetType((string)v.Attribute("type")), CultureInfo.InvariantCulture);
                }
            }
            return settings;
        }
    }
}
