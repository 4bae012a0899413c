// Stands in for the Windows Phone 8 SDK: Silverlight's System.Windows core types, only the members the apps use.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xml.Linq;
using WindowsPhone;

namespace System.Windows
{
    public class DependencyObject
    {
        public Dispatcher Dispatcher { get { return Dispatcher.Current; } }
    }

    public enum Visibility { Visible, Collapsed }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs { }

    public class ResourceDictionary : Dictionary<object, object> { }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public string Name { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            object found;
            names.TryGetValue(name, out found);
            return found;
        }

        internal void RaiseLoaded() { Loaded?.Invoke(this, new RoutedEventArgs()); }
    }

    public class DataTemplate
    {
        internal XElement content;
        internal object root;

        internal FrameworkElement Load(object item)
        {
            return (FrameworkElement)Xaml.Build(content, root, item, new Dictionary<string, object>());
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application() { Current = this; }

        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Xaml.Load(component, resourceLocator);
        }

        internal bool Handle(Exception ex)
        {
            var e = new ApplicationUnhandledExceptionEventArgs();
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }
    }

    public class Deployment : DependencyObject
    {
        public static Deployment Current { get; } = new Deployment();
    }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2 }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        /// <summary>
        /// Show logs the text and returns OK at once, unlike the SDK, which blocks until the user
        /// dismisses the box and can return Cancel for OKCancel.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            PhoneHost.Log("message " + (caption == "" ? "" : "[" + caption + "] ") + messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Interop
{
    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        internal static readonly Dispatcher Current = new Dispatcher();

        /// <summary>
        /// BeginInvoke returns nothing here, whereas the SDK returns a DispatcherOperation.
        /// </summary>
        public void BeginInvoke(Action a) { PhoneHost.Post(a); }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, Globalization.CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, Globalization.CultureInfo culture);
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs { }
}

namespace System.Windows.Navigation
{
    public enum NavigationMode { New, Back }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(NavigationMode mode) { NavigationMode = mode; }
        public NavigationMode NavigationMode { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs { }

    public sealed class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> query) { QueryString = query; }
        public IDictionary<string, string> QueryString { get; private set; }
    }

    public sealed class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { this.frame = frame; }

        public bool Navigate(Uri source) { return frame.Navigate(source); }

        public void GoBack() { frame.GoBack(); }
    }
}

// Namespaces that the apps only name in a using: one small type each, as the SDK has there.
namespace System.Windows.Documents { public sealed class LineBreak { } }
namespace System.Windows.Ink { public sealed class Stroke { } }
namespace System.Windows.Media.Animation { public sealed class Storyboard { } }
namespace System.Windows.Resources { public class StreamResourceInfo { } }
