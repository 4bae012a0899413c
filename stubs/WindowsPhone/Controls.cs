// Stands in for the Windows Phone 8 SDK: Silverlight's controls, the phone's pages and frame, and the Phone toolkit's controls.
// Nothing is drawn: controls keep their state and raise their events as Silverlight does; the host shows them as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;
using WindowsPhone;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement { }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class UserControl : Control
    {
        public UIElement Content { get; set; }
    }

    public class Page : UserControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }

        internal void NavigatedTo(NavigationEventArgs e) { OnNavigatedTo(e); }
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class StackPanel : Panel { }

    public class Grid : Panel { }

    public class ScrollViewer : ContentControl { }

    public class ProgressBar : Control { }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextChangedEventArgs : RoutedEventArgs { }

    public class TextBox : Control
    {
        private string text = "";

        public string Text
        {
            get { return text; }
            set
            {
                if (text == value)
                    return;
                text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }

        public event TextChangedEventHandler TextChanged;
        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;

        internal void Type(string value)
        {
            GotFocus?.Invoke(this, new RoutedEventArgs());
            Text = value;
            LostFocus?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal virtual void OnClick() { Click?.Invoke(this, new RoutedEventArgs()); }
    }

    public class Button : ButtonBase { }

    public class ToggleButton : ButtonBase
    {
        private bool? isChecked = false;

        public bool? IsChecked
        {
            get { return isChecked; }
            // Setting IsChecked to null raises Unchecked in this stub, whereas Silverlight raises
            // Indeterminate for null.
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                (value == true ? Checked : Unchecked)?.Invoke(this, new RoutedEventArgs());
            }
        }

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        /// <summary>
        /// A click flips only between true and false here, because this stub has no IsThreeState;
        /// in Silverlight, IsThreeState lets a click cycle through null as well.
        /// </summary>
        internal override void OnClick()
        {
            IsChecked = IsChecked != true;
            base.OnClick();
        }
    }

    public class CheckBox : ToggleButton { }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        public event EventHandler<GestureEventArgs> Tap;

        internal void OnTap() { Tap?.Invoke(this, new GestureEventArgs()); }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    /// <summary>
    /// These args carry no AddedItems or RemovedItems, which Silverlight's
    /// SelectionChangedEventArgs provides.
    /// </summary>
    public class SelectionChangedEventArgs : RoutedEventArgs { }

    public class ItemsControl : Control
    {
        private IEnumerable itemsSource;
        private DataTemplate itemTemplate;
        internal List<KeyValuePair<object, FrameworkElement>> built;

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set { itemsSource = value; built = null; OnItemsSourceChanged(); }
        }

        public DataTemplate ItemTemplate
        {
            get { return itemTemplate; }
            set { itemTemplate = value; built = null; }
        }

        // The data items, in order.
        internal virtual List<object> Items()
        {
            return itemsSource == null ? new List<object>() : itemsSource.Cast<object>().ToList();
        }

        // Each item built from its template; a null key marks a group header.
        internal virtual List<KeyValuePair<object, FrameworkElement>> Build()
        {
            return Items().Select(i => new KeyValuePair<object, FrameworkElement>(i, View(ItemTemplate, i))).ToList();
        }

        internal List<KeyValuePair<object, FrameworkElement>> Built() { return built ?? (built = Build()); }

        internal static FrameworkElement View(DataTemplate template, object item)
        {
            return template != null ? template.Load(item) : new TextBlock { Text = item.ToString() };
        }

        internal virtual void OnItemsSourceChanged() { }
    }

    public class Selector : ItemsControl
    {
        private object selected;

        public int SelectedIndex
        {
            get { return selected == null ? -1 : Items().IndexOf(selected); }
            set { Select(value < 0 ? null : Items()[value]); }
        }

        public object SelectedItem
        {
            get { return selected; }
            set { Select(value); }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        internal void Select(object item)
        {
            if (Equals(item, selected))
                return;
            selected = item;
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
        }

        internal override void OnItemsSourceChanged() { Select(null); }
    }

    public class ListBox : Selector
    {
        /// <summary>
        /// This is always the selected item here, whereas Silverlight's Selector applies
        /// SelectedValuePath to the item when one is set.
        /// </summary>
        public object SelectedValue { get { return SelectedItem; } }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
        public ApplicationBar ApplicationBar { get; set; }

        protected virtual void OnBackKeyPress(CancelEventArgs e) { }

        internal bool BackKeyPress()
        {
            var e = new CancelEventArgs();
            OnBackKeyPress(e);
            return !e.Cancel;
        }
    }

    public class PhoneApplicationFrame : UIElement
    {
        internal readonly List<PhoneApplicationPage> pages = new List<PhoneApplicationPage>();
        private readonly NavigationService service;

        public PhoneApplicationFrame()
        {
            service = new NavigationService(this);
            PhoneHost.frame = this;
        }

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        /// <summary>
        /// Navigation finishes inside this call, so the frame's Navigated and the page's
        /// OnNavigatedTo both run before it returns; Silverlight navigates asynchronously and
        /// raises them after Navigate has returned.
        /// </summary>
        public bool Navigate(Uri source)
        {
            string uri = source.OriginalString;
            string[] parts = uri.Split('?');
            var assembly = Application.Current.GetType().Assembly;
            Stream xaml = assembly.GetManifestResourceStream(parts[0].TrimStart('/'));
            if (xaml == null)
            {
                var ex = new InvalidOperationException("No XAML was found at the location '" + parts[0] + "'.");
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                throw ex;
            }
            string cls = (string)XDocument.Load(xaml).Root.Attribute(Xaml.X + "Class");
            var page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType(cls));
            var query = new Dictionary<string, string>();
            foreach (string pair in parts.Length > 1 ? parts[1].Split('&') : new string[0])
            {
                string[] kv = pair.Split(new[] { '=' }, 2);
                query[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
            }
            page.NavigationService = service;
            page.NavigationContext = new NavigationContext(query);
            pages.Add(page);
            var e = new NavigationEventArgs(NavigationMode.New);
            Navigated?.Invoke(this, e);
            page.NavigatedTo(e);
            page.RaiseLoaded();
            return true;
        }

        /// <summary>
        /// Going back here raises no Navigated on the frame, whereas the phone's frame raises
        /// Navigated for back navigation too.
        /// </summary>
        public void GoBack()
        {
            pages.RemoveAt(pages.Count - 1);
            Return(true);
        }

        // The page on top gets the user back: from the page above it, or from a launcher or chooser.
        internal void Return(bool loaded)
        {
            var page = pages[pages.Count - 1];
            page.NavigatedTo(new NavigationEventArgs(NavigationMode.Back));
            if (loaded)
                page.RaiseLoaded();
        }
    }

    public class LongListSelector : Selector
    {
        public DataTemplate GroupHeaderTemplate { get; set; }
        public DataTemplate GroupItemTemplate { get; set; }

        internal override List<object> Items()
        {
            return base.Items().SelectMany(g => ((IEnumerable)g).Cast<object>()).ToList();
        }

        internal override List<KeyValuePair<object, FrameworkElement>> Build()
        {
            var views = new List<KeyValuePair<object, FrameworkElement>>();
            foreach (object group in base.Items())
            {
                views.Add(new KeyValuePair<object, FrameworkElement>(null, View(GroupHeaderTemplate, group)));
                foreach (object item in (IEnumerable)group)
                    views.Add(new KeyValuePair<object, FrameworkElement>(item, View(ItemTemplate, item)));
            }
            return views;
        }
    }

    public class ListPicker : Selector
    {
        internal override void OnItemsSourceChanged()
        {
            Select(Items().FirstOrDefault());
        }
    }

    public class DateTimePickerBase : Control
    {
        /// <summary>
        /// Setting Value raises no ValueChanged event in this stub, unlike the toolkit's date and
        /// time pickers.
        /// </summary>
        public DateTime? Value { get; set; }
    }

    public class DatePicker : DateTimePickerBase
    {
        public DatePicker() { Value = DateTime.Today; }
    }

    public class TimePicker : DateTimePickerBase
    {
        public TimePicker() { Value = DateTime.Now; }
    }

    public class ToggleSwitch : ToggleButton { }
}
