/*
 * Exposes one shared AppResources instance through an instance property, so every LocalizedStrings
 * object returns the same resources.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Resources;
namespace Toggle
{
    /// <summary>
    /// Provides access to string resources.
    /// </summary>
    public class LocalizedStrings
    {
        private static AppResources localizedResources = new AppResources();

        public AppResources LocalizedResources { get { return localizedResources; } }
    }
}
