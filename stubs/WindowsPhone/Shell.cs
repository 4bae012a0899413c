// Stands in for the Windows Phone 8 SDK: Microsoft.Phone.Shell (app service, app bar, tiles) and
// Microsoft.Phone.Scheduler (reminders, periodic tasks and their agents). Tiles and actions last for the host's run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using WindowsPhone;

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }

    public class LaunchingEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs { }

    public class DeactivatedEventArgs : EventArgs { }

    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }

        public static PhoneApplicationService Current { get; internal set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void OnLaunching() { Launching?.Invoke(this, new LaunchingEventArgs()); }

        internal void OnClosing() { Closing?.Invoke(this, new ClosingEventArgs()); }
    }

    public class ApplicationBar
    {
        public bool IsVisible { get; set; } = true;
        /// <summary>
        /// Buttons has no limit in this stub, unlike the SDK, which throws when a fifth button is
        /// added to an application bar.
        /// </summary>
        public IList Buttons { get; } = new List<object>();
        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event EventHandler Click;

        internal void OnClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
    }

    public abstract class ShellTileData
    {
        public string Title { get; set; }
    }

    public class StandardTileData : ShellTileData
    {
        public int? Count { get; set; }
        public Uri BackgroundImage { get; set; }
        public string BackTitle { get; set; }
        public string BackContent { get; set; }
        public Uri BackBackgroundImage { get; set; }
    }

    public sealed class ShellTile
    {
        internal static readonly List<ShellTile> tiles = new List<ShellTile>();
        internal readonly StandardTileData data = new StandardTileData();

        private ShellTile(Uri navigationUri) { NavigationUri = navigationUri; }

        public Uri NavigationUri { get; private set; }

        public static IEnumerable<ShellTile> ActiveTiles
        {
            get { lock (tiles) return tiles.ToList(); }
        }

        /// <summary>
        /// Create accepts a NavigationUri that another tile already has, unlike the SDK, which
        /// throws InvalidOperationException for a duplicate tile.
        /// </summary>
        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            var tile = new ShellTile(navigationUri);
            tile.Copy(initialData);
            lock (tiles)
                tiles.Add(tile);
            PhoneHost.Log("tile created " + tile);
        }

        public void Update(ShellTileData data)
        {
            Copy(data);
            PhoneHost.Log("tile updated " + this);
        }

        /// <summary>
        /// Delete here also removes the primary tile that Reset adds, unlike the SDK, which throws
        /// when the application tile is deleted.
        /// </summary>
        public void Delete()
        {
            lock (tiles)
                tiles.Remove(this);
            PhoneHost.Log("tile deleted " + NavigationUri.OriginalString);
        }

        private void Copy(ShellTileData source)
        {
            foreach (var p in source.GetType().GetProperties().Where(p => p.GetValue(source) != null))
                p.SetValue(data, p.GetValue(source));
        }

        internal static void Reset()
        {
            lock (tiles)
            {
                tiles.Clear();
                tiles.Add(new ShellTile(new Uri("/", UriKind.Relative)));
            }
        }

        public override string ToString() { return NavigationUri.OriginalString + PhoneHost.Fields(data); }
    }
}

namespace Microsoft.Phone.Scheduler
{
    public enum RecurrenceInterval { None, Daily, Weekly }

    public abstract class ScheduledAction
    {
        protected ScheduledAction(string name) { Name = name; }

        public string Name { get; private set; }
        public DateTime BeginTime { get; set; }
        public DateTime ExpirationTime { get; set; }
        public bool IsScheduled { get; internal set; }
    }

    public abstract class ScheduledNotification : ScheduledAction
    {
        protected ScheduledNotification(string name) : base(name) { }

        public string Title { get; set; }
        public string Content { get; set; }
        public RecurrenceInterval RecurrenceType { get; set; }
    }

    public sealed class Reminder : ScheduledNotification
    {
        public Reminder(string name) : base(name) { }

        public Uri NavigationUri { get; set; }
    }

    public abstract class ScheduledTask : ScheduledAction
    {
        protected ScheduledTask(string name) : base(name) { }

        public string Description { get; set; }
    }

    public sealed class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name) : base(name) { }
    }

    public class SchedulerServiceException : Exception { }

    public static class ScheduledActionService
    {
        internal static readonly List<ScheduledAction> actions = new List<ScheduledAction>();
        internal static readonly List<Timer> timers = new List<Timer>();

        public static ScheduledAction Find(string name)
        {
            return actions.FirstOrDefault(a => a.Name == name);
        }

        public static void Add(ScheduledAction action)
        {
            if (Find(action.Name) != null)
                throw new InvalidOperationException("BNS Error: an action named " + action.Name + " is already scheduled");
            if (action is PeriodicTask)
            {
                if (PhoneHost.Manifest("BackgroundServiceAgent") == null)
                    throw new InvalidOperationException("BNS Error: the app declares no background agent");
                action.ExpirationTime = DateTime.Now.AddDays(14);
            }
            action.IsScheduled = true;
            actions.Add(action);
            PhoneHost.Log("scheduled " + action.GetType().Name + " " + action.Name);
        }

        public static void Remove(string name)
        {
            var action = Find(name);
            if (action == null)
                return;
            actions.Remove(action);
            action.IsScheduled = false;
            PhoneHost.Log("removed " + name);
        }

        public static void LaunchForTest(string name, TimeSpan delay)
        {
            timers.Add(new Timer(_ => PhoneHost.RunAgent(Find(name) as ScheduledTask), null, delay, Timeout.InfiniteTimeSpan));
        }

        internal static void Reset()
        {
            actions.Clear();
            timers.ForEach(t => t.Dispose());
            timers.Clear();
        }
    }

    public abstract class ScheduledTaskAgent
    {
        protected abstract void OnInvoke(ScheduledTask task);

        /// <summary>
        /// NotifyComplete only logs here, while in the SDK it ends the agent's run.
        /// </summary>
        protected void NotifyComplete() { PhoneHost.Log("agent completed"); }

        internal void Invoke(ScheduledTask task) { OnInvoke(task); }
    }
}
