// Stands in for the Windows Phone 8 phone itself: the text host that starts an app, runs the user's commands
// (tap, select, type, set, photo, back, open, agent, network, tiles) and shows the screen after each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace WindowsPhone
{
    public static class PhoneHost
    {
        internal static PhoneApplicationFrame frame;
        private static Func<Application> create;
        private static readonly object gate = new object();
        private static readonly Queue<Action> queue = new Queue<Action>();
        private static readonly List<string> log = new List<string>();
        private static PhotoChooserTask chooser;
        private static bool background;
        private static int busy;
        private static Thread ui;
        private static readonly AsyncLocal<object> work = new AsyncLocal<object>(Track);

        private static bool closed;

        public static void Main(Func<Application> app, string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            Console.Write(Start(app, args.Length > 0 ? args[0] : null));
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim() != "")
                    Console.Write(Execute(line.Trim()));
            }
        }

        // A new run of the phone: only the tiles of the app, no scheduled actions, the radios as this machine's.
        public static string Start(Func<Application> app, string uri = null)
        {
            lock (gate)
            {
                create = app;
                ShellTile.Reset();
                ScheduledActionService.Reset();
                DeviceNetworkInformation.Reset();
                Launch(uri);
                return Screen();
            }
        }

        public static string Execute(string command)
        {
            lock (gate)
            {
                string[] w = command.Split(new[] { ' ' }, 3);
                if (w[0] == "open")
                    Launch(w[1]);
                else if (w[0] == "agent")
                    RunAgent(ScheduledActionService.actions.OfType<ScheduledTask>().FirstOrDefault());
                else if (w[0] == "network")
                    Network(command.Split(' '));
                else if (w[0] == "tiles")
                {
                    foreach (var tile in ShellTile.ActiveTiles)
                        Log("tile " + tile);
                    foreach (var action in ScheduledActionService.actions)
                        Log(action.GetType().Name + Fields(action));
                }
                else if (closed)
                    Log("the app is closed");
                else if (background && w[0] != "back" && w[0] != "photo")
                    Log("the app is in the background: back returns to it");
                else
                    Run(() => Do(w, frame.pages[frame.pages.Count - 1]));
                Settle();
                return Screen();
            }
        }

        private static void Do(string[] w, PhoneApplicationPage page)
        {
            switch (w[0])
            {
                case "tap":
                    if (w.Length > 2)
                        Tap(Item((ItemsControl)page.FindName(w[1]), w[2]).OfType<ButtonBase>().First(), w[1]);
                    else
                        Tap(page.FindName(w[1]) ?? page.ApplicationBar?.Buttons.Cast<ApplicationBarMenuItem>().Concat(page.ApplicationBar.MenuItems.Cast<ApplicationBarMenuItem>())
                            .FirstOrDefault(b => b.Text == w[1]), w[1]);
                    break;
                case "select":
                    var list = (Selector)page.FindName(w[1]);
                    list.SelectedItem = list.Items()[int.Parse(w[2]) - 1];
                    break;
                case "type":
                    ((TextBox)page.FindName(w[1])).Type(w.Length > 2 ? w[2] : "");
                    break;
                case "set":
                    var picker = (DateTimePickerBase)page.FindName(w[1]);
                    picker.Value = picker is TimePicker ? DateTime.Today + TimeSpan.Parse(w[2], CultureInfo.InvariantCulture)
                        : DateTime.ParseExact(w[2], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case "photo":
                case "back":
                    if (background)
                    {
                        var task = chooser;
                        background = false;
                        chooser = null;
                        frame.Return(false);
                        string file = string.Join(" ", w.Skip(1));
                        if (task != null)
                            task.Complete(w[0] == "back" || file == "cancel" ? new PhotoResult { TaskResult = TaskResult.Cancel }
                                : new PhotoResult { TaskResult = TaskResult.OK, ChosenPhoto = new MemoryStream(File.ReadAllBytes(file)) });
                    }
                    else if (w[0] == "photo")
                        Log("no photo chooser is open");
                    else if (page.BackKeyPress())
                    {
                        if (frame.pages.Count == 1)
                            Close();
                        else
                            frame.GoBack();
                    }
                    break;
                default:
                    Log("unknown command: " + w[0]);
                    break;
            }
        }

        private static IEnumerable<UIElement> Item(ItemsControl list, string n)
        {
            return Tree(list.Built().Where(v => v.Key != null).ElementAt(int.Parse(n) - 1).Value, false);
        }

        private static void Tap(object target, string name)
        {
            var button = target as ApplicationBarMenuItem;
            if (target is ButtonBase)
                ((ButtonBase)target).OnClick();
            else if (target is Image)
                ((Image)target).OnTap();
            else if (button != null && button.IsEnabled)
                button.OnClick();
            else
                Log(name + " can't be tapped");
        }

        private static void Network(string[] w)
        {
            bool wifi = w[1] == "Wireless80211", cellular = w[1].StartsWith("MobileBroadband");
            for (int i = 2; i + 1 < w.Length; i += 2)
            {
                if (w[i] == "wifi")
                    wifi = w[i + 1] == "on";
                if (w[i] == "data")
                    cellular = w[i + 1] == "on";
            }
            DeviceNetworkInformation.Set(w[1], wifi, cellular);
            if (!closed)
                Run(DeviceNetworkInformation.Changed);
        }

        // Starts the app anew, as its tile, a pinned tile or a reminder does.
        private static void Launch(string uri)
        {
            ui = Thread.CurrentThread;
            work.Value = new object();
            closed = background = false;
            chooser = null;
            lock (queue)
                queue.Clear();
            DeviceNetworkInformation.Unsubscribe();
            PhoneApplicationService.Current = null;
            IsolatedStorageSettings.Reset();
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                store.CreateDirectory("Shared/ShellContent");
            Run(() =>
            {
                create();
                PhoneApplicationService.Current?.OnLaunching();
                frame.Navigate(new Uri(uri ?? "/" + (string)Manifest("DefaultTask").Attribute("NavigationPage"), UriKind.Relative));
            });
            Settle();
        }

        // The agent that the app's manifest declares, run for its task as the phone does.
        internal static void RunAgent(ScheduledTask task)
        {
            lock (gate)
            {
                if (task == null)
                {
                    Log("no background task is scheduled");
                    return;
                }
                var agent = Manifest("BackgroundServiceAgent");
                Log("agent runs for " + task.Name);
                // The agent is built and run in this process, where it shares static state with
                // the app; the phone runs background agents in a process of their own.
                Run(() => ((ScheduledTaskAgent)Activator.CreateInstance(Assembly.Load((string)agent.Attribute("Source"))
                    .GetType((string)agent.Attribute("Type")))).Invoke(task));
                Settle();
            }
        }

        internal static XElement Manifest(string element)
        {
            return XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"))
                .Descendants().FirstOrDefault(e => e.Name.LocalName == element);
        }

        /// <summary>
        /// Opening a launcher or chooser here raises no Deactivated, and coming back raises no
        /// Activated, whereas the phone raises both through PhoneApplicationService.
        /// </summary>
        internal static void Launch(object task)
        {
            Log("launched " + task.GetType().Name + Fields(task));
            background = true;
            chooser = task as PhotoChooserTask;
        }

        internal static void Close()
        {
            if (closed)
                return;
            closed = true;
            PhoneApplicationService.Current?.OnClosing();
            Log("app closed");
        }

        internal static void Log(string line)
        {
            lock (log)
                log.Add(line);
        }

        internal static void Post(Action action)
        {
            lock (queue)
                queue.Enqueue(action);
        }

        // An exception that escapes the app's code goes to Application.UnhandledException; unhandled, it closes the app.
        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                while (ex is TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;
                if (Application.Current == null || !Application.Current.Handle(ex))
                {
                    Log("unhandled " + ex.GetType().Name + ": " + ex.Message);
                    Close();
                }
            }
        }

        // Counts the threads that run work which the app's UI thread started.
        private static void Track(AsyncLocalValueChangedArgs<object> change)
        {
            if (!change.ThreadContextChanged || Thread.CurrentThread == ui)
                return;
            if (change.PreviousValue == null && change.CurrentValue != null)
                Interlocked.Increment(ref busy);
            else if (change.PreviousValue != null && change.CurrentValue == null)
                Interlocked.Decrement(ref busy);
        }

        // Runs what was queued for the UI thread and waits for the work that the command started.
        private static void Settle()
        {
            // Queued work and tracked threads are drained only between commands, for at most ten
            // seconds or until three quiet checks in a row; the phone's UI thread keeps running
            // queued work all the time.
            var end = DateTime.Now.AddSeconds(10);
            for (int quiet = 0; quiet < 3 && DateTime.Now < end;)
            {
                Action action = null;
                lock (queue)
                {
                    if (queue.Count > 0)
                        action = queue.Dequeue();
                }
                if (action != null)
                {
                    if (!closed)
                        Run(action);
                    quiet = 0;
                }
                else if (Volatile.Read(ref busy) > 0)
                {
                    Thread.Sleep(5);
                    quiet = 0;
                }
                else
                {
                    Thread.Sleep(25);
                    quiet++;
                }
            }
        }

        private static string Screen()
        {
            var s = new StringBuilder();
            if (closed || frame == null)
                s.AppendLine("(the app is closed)");
            else if (background)
                s.AppendLine("(the app is in the background: back returns to it)");
            else
            {
                var page = frame.pages[frame.pages.Count - 1];
                var title = page.FindName("PageTitle") as TextBlock ?? Tree(page, false).OfType<TextBlock>().FirstOrDefault();
                s.AppendLine("== " + page.GetType().FullName + (title != null ? " " + title.Text : "") + " ==");
                foreach (var e in Tree(page, false).OfType<FrameworkElement>().Where(e => e.Name != null))
                {
                    string state = State(e);
                    if (state != "" || e is ItemsControl)
                        s.AppendLine(e.Name + " " + e.GetType().Name + ": " + state);
                    var list = e as ItemsControl;
                    if (list == null || e.Visibility == Visibility.Collapsed)
                        continue;
                    int n = 0;
                    foreach (var view in list.Built())
                        s.AppendLine((view.Key == null ? "  # " : "  " + ++n + ". ") + string.Join(" | ", Tree(view.Value, true).Select(Text).Where(t => t != null)));
                }
                var bar = page.ApplicationBar;
                if (bar != null && bar.IsVisible)
                {
                    s.AppendLine("app bar: " + Items(bar.Buttons));
                    if (bar.MenuItems.Count > 0)
                        s.AppendLine("menu: " + Items(bar.MenuItems));
                }
            }
            lock (log)
            {
                foreach (string line in log)
                    s.AppendLine("> " + line);
                log.Clear();
            }
            return s.ToString();
        }

        private static string Items(IList items)
        {
            return string.Join(", ", items.Cast<ApplicationBarMenuItem>().Select(b => b.Text + (b.IsEnabled ? "" : " (disabled)")));
        }

        private static IEnumerable<UIElement> Tree(object o, bool visibleOnly)
        {
            var e = o as UIElement;
            if (e == null || (visibleOnly && e.Visibility == Visibility.Collapsed))
                yield break;
            yield return e;
            var children = o is Panel ? ((Panel)o).Children.Cast<object>()
                : o is ContentControl ? new[] { ((ContentControl)o).Content }
                : o is UserControl ? new object[] { ((UserControl)o).Content } : new object[0];
            foreach (var child in children)
            {
                foreach (var d in Tree(child, visibleOnly))
                    yield return d;
            }
        }

        private static string State(FrameworkElement e)
        {
            var s = new List<string> { Text(e) };
            if (e is ContentControl && ((ContentControl)e).Content is string)
                s.Add((string)((ContentControl)e).Content);
            if (e is DateTimePickerBase)
                s.Add(((DateTimePickerBase)e).Value.Value.ToString(e is TimePicker ? "HH:mm" : "yyyy-MM-dd"));
            if (e is ListPicker)
                s.Add("\"" + ((ListPicker)e).SelectedItem + "\"");
            if (e.Visibility == Visibility.Collapsed)
                s.Add("(collapsed)");
            return string.Join(" ", s.Where(t => !string.IsNullOrEmpty(t)));
        }

        private static string Text(UIElement e)
        {
            if (e is TextBlock)
                return "\"" + ((TextBlock)e).Text + "\"";
            if (e is TextBox)
                return "\"" + ((TextBox)e).Text + "\"";
            if (e is ToggleButton)
                return ((ToggleButton)e).IsChecked == true ? "[x]" : "[ ]";
            if (e is Image)
                return Picture(((Image)e).Source);
            return null;
        }

        private static string Picture(ImageSource source)
        {
            var image = source as BitmapImage;
            if (image != null && image.UriSource != null)
                return "[" + image.UriSource.OriginalString + "]";
            var bitmap = source as BitmapSource;
            return bitmap == null ? "[no image]" : "[photo " + bitmap.PixelWidth + "x" + bitmap.PixelHeight + "]";
        }

        internal static string Fields(object o)
        {
            return string.Concat(o.GetType().GetProperties().Select(p => new { p.Name, Value = p.GetValue(o) }).Where(f => f.Value != null)
                .Select(f => " " + f.Name + "=" + (f.Value is Uri ? ((Uri)f.Value).OriginalString
                    : f.Value is DateTime ? ((DateTime)f.Value).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) : f.Value)));
        }
    }
}
