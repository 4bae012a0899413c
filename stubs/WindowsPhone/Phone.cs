// Stands in for the Windows Phone 8 SDK: launchers and choosers, the phone's radios, the marketplace licence,
// XNA's Game and Silverlight's images (decoded and encoded with SkiaSharp).
using System;
using System.IO;
using System.Linq;
using SkiaSharp;
using WindowsPhone;

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult { OK, Cancel }

    public class TaskEventArgs : EventArgs
    {
        public TaskResult TaskResult { get; internal set; }
    }

    public class PhotoResult : TaskEventArgs
    {
        public Stream ChosenPhoto { get; internal set; }
    }

    public class PhotoChooserTask
    {
        public event EventHandler<PhotoResult> Completed;

        public void Show() { PhoneHost.Launch(this); }

        internal void Complete(PhotoResult result) { Completed?.Invoke(this, result); }
    }

    public class SmsComposeTask
    {
        public string Body { get; set; }

        public void Show() { PhoneHost.Launch(this); }
    }

    public class EmailComposeTask
    {
        public string Subject { get; set; }
        public string Body { get; set; }

        public void Show() { PhoneHost.Launch(this); }
    }

    public class ShareLinkTask
    {
        public string Title { get; set; }
        public Uri LinkUri { get; set; }
        public string Message { get; set; }

        public void Show() { PhoneHost.Launch(this); }
    }

    public enum MarketplaceContentType { Applications }

    public class MarketplaceDetailTask
    {
        public MarketplaceContentType ContentType { get; set; }

        public void Show() { PhoneHost.Launch(this); }
    }

    public class MarketplaceReviewTask
    {
        public void Show() { PhoneHost.Launch(this); }
    }

    public enum ConnectionSettingsType { WiFi, Bluetooth, Cellular, AirplaneMode }

    public class ConnectionSettingsTask
    {
        public ConnectionSettingsType ConnectionSettingsType { get; set; }

        public void Show() { PhoneHost.Launch(this); }
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public enum NetworkInterfaceType { None, Ethernet, Wireless80211, MobileBroadbandGsm }

    public static class NetworkInterface
    {
        public static NetworkInterfaceType NetworkInterfaceType { get; internal set; }
    }

    public class NetworkNotificationEventArgs : EventArgs { }

    public static class DeviceNetworkInformation
    {
        public static bool IsCellularDataEnabled { get; private set; }
        public static bool IsWiFiEnabled { get; private set; }
        /// <summary>
        /// This is always null in this stub, whereas the phone gives its mobile operator's name.
        /// </summary>
        public static string CellularMobileOperator { get { return null; } }
        public static event EventHandler<NetworkNotificationEventArgs> NetworkAvailabilityChanged;

        // The phone starts as this machine is connected; there is no SIM.
        internal static void Reset()
        {
            var up = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                .Select(n => n.NetworkInterfaceType.ToString()).ToList();
            string type = up.Contains("Wireless80211") ? "Wireless80211" : up.Contains("Ethernet") ? "Ethernet" : "None";
            Set(type, type == "Wireless80211", false);
        }

        internal static void Set(string type, bool wifi, bool cellular)
        {
            NetworkInterface.NetworkInterfaceType = (NetworkInterfaceType)Enum.Parse(typeof(NetworkInterfaceType), type);
            IsWiFiEnabled = wifi;
            IsCellularDataEnabled = cellular;
        }

        internal static void Changed() { NetworkAvailabilityChanged?.Invoke(null, new NetworkNotificationEventArgs()); }

        internal static void Unsubscribe() { NetworkAvailabilityChanged = null; }
    }
}

namespace Microsoft.Devices.Radio
{
    public enum RadioPowerMode { On, Off }

    public sealed class FMRadio
    {
        public static FMRadio Instance { get; } = new FMRadio();
        /// <summary>
        /// PowerMode is fixed at Off and is read-only here; on the phone it reports the radio's
        /// state and can be set.
        /// </summary>
        public RadioPowerMode PowerMode { get { return RadioPowerMode.Off; } }
    }
}

namespace Microsoft.Phone.Marketplace
{
    public sealed class LicenseInformation
    {
        // The app is unpaid.
        public bool IsTrial() { return true; }
    }
}

namespace Microsoft.Phone.Info
{
    /// <summary>
    /// DeviceStatus is empty in this stub, whereas the phone's DeviceStatus exposes memory, power
    /// and hardware details.
    /// </summary>
    public static class DeviceStatus { }
}

namespace Microsoft.Xna.Framework
{
    public class Game
    {
        public void Exit() { PhoneHost.Close(); }
    }
}

namespace System.Windows.Media
{
    public abstract class ImageSource : DependencyObject { }
}

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        internal SKBitmap bitmap;

        public int PixelWidth { get { return bitmap == null ? 0 : bitmap.Width; } }
        public int PixelHeight { get { return bitmap == null ? 0 : bitmap.Height; } }

        public void SetSource(Stream streamSource) { bitmap = SKBitmap.Decode(streamSource); }
    }

    public sealed class BitmapImage : BitmapSource
    {
        public Uri UriSource { get; set; }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(BitmapSource source) { bitmap = source.bitmap.Copy(); }
    }

    public static class Extensions
    {
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            using (var resized = bitmap.bitmap.Resize(new SKImageInfo(targetWidth, targetHeight), new SKSamplingOptions(SKFilterMode.Linear)))
                resized.Encode(targetStream, SKEncodedImageFormat.Jpeg, quality);
        }
    }
}
