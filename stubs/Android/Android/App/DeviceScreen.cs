// Not Android API: the stand-in's surface for the host program that plays Android's launcher and touch screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Android.App
{
    public static class DeviceScreen
    {
        internal static readonly List<Dialog> Dialogs = new List<Dialog>();
        static readonly List<string> events = new List<string>();
        static (Activity activity, string[] permissions, int code)? permissionRequest;

        // Whether the device has a network (ConnectivityManager.ActiveNetworkInfo).
        public static bool Connected { get; set; } = true;

        public static Activity TopActivity => ActivityStack.Top;
        public static Dialog Dialog { get { lock (Dialogs) return Dialogs.LastOrDefault(d => d.IsShowing); } }

        // Starts the main thread with its message queue; the app works in the device's root folder (its files named without a folder land there).
        public static void Start()
        {
            System.Environment.CurrentDirectory = Device.Root;
            _ = Looper.MainLooper;
        }

        // Runs the action on the main thread, then waits until the app is idle: nothing queued or running for quietMs. False when timeoutMs passed first.
        public static bool Run(Action action, int quietMs = 300, int timeoutMs = 30000)
        {
            Looper.MainLooper.Post(action);
            return WaitIdle(quietMs, timeoutMs);
        }

        public static bool WaitIdle(int quietMs = 300, int timeoutMs = 30000) => Looper.MainLooper.WaitIdle(quietMs, timeoutMs);

        public static bool Launch(Type activityType) => Run(() => Application.Context.StartActivity(new Intent(Application.Context, activityType) { Action = Intent.ActionMain }));

        // Sends the intent to the receivers registered for its action, and shows to how many.
        public static bool Broadcast(Intent intent) => Run(() =>
        {
            List<BroadcastReceiver> receivers;
            lock (Context.Receivers)
                receivers = Context.Receivers.Where(r => r.filter.Action == intent.Action).Select(r => r.receiver).ToList();
            Record($"broadcast {intent.Action} to {receivers.Count} receiver(s)");
            receivers.ForEach(r => r.OnReceive(Application.Context, intent));
        });

        // The host's touches. Each is done on the main thread, then the app is let run until idle; the answer is null, or why it could not be done.
        public static string Tap(string id, int index = -1) => Act(() =>
        {
            var views = Shown().Where(v => AppResources.IdName(v.Id) == id).ToList();
            if (views.Count == 0) return Missing(id);
            var view = views[0];
            if (index >= 0)
                switch (view)
                {
                    case AdapterView list:
                        var item = list.GetChildAt(index);
                        return item == null ? $"{id} has no item {index}" : Press(item, () => list.PerformItemClick(item, index, (list as ListView)?.Adapter?.GetItemId(index) ?? index));
                    case TabLayout tabs:
                        var tab = tabs.GetTabAt(index);
                        if (tab == null) return $"{id} has no tab {index}";
                        tab.Select();
                        return null;
                    default:
                        if (index >= views.Count) return $"there are only {views.Count} of {id}";
                        view = views[index];
                        break;
                }
            return Press(view, () => view.PerformClick());
        });

        public static string SelectMenuItem(string id) => Act(() =>
        {
            foreach (var nav in Shown().OfType<NavigationView>())
                foreach (var item in ((XmlMenu)nav.Menu).Items.Where(i => AppResources.IdName(i.ItemId) == id))
                {
                    if (!item.IsVisible) return $"menu item {id} is hidden";
                    nav.Select(item);
                    return null;
                }
            return Missing("menu item " + id);
        });

        public static string PressButton(string kind) => Act(() =>
        {
            if (!(Dialog is AlertDialog dialog)) return "no dialog with buttons";
            int which = kind == "positive" ? AlertDialog.Positive : kind == "negative" ? AlertDialog.Negative : kind == "neutral" ? AlertDialog.Neutral : 0;
            if (!dialog.Buttons.ContainsKey(which)) return $"the dialog has no {kind} button";
            dialog.Press(which);
            return null;
        });

        // Answers every permission asked for; with names given (e.g. READ_PHONE_STATE), only those, and the others the other way.
        public static string AnswerPermissions(bool allow, params string[] names) =>
            Act(() => Answer(p => names.Length == 0 || names.Contains(p.Substring(p.LastIndexOf('.') + 1)) ? allow : !allow));

        public static string Back() => Act(() =>
        {
            var dialog = Dialog;
            if (dialog != null)
            {
                if (!dialog.Cancelable) return "the dialog cannot be cancelled";
                dialog.Dismiss();
                return null;
            }
            if (permissionRequest != null) return Answer(_ => false);
            if (TopActivity == null) return "no activity";
            TopActivity.OnBackPressed();
            return null;
        });

        // The screen as text: activity, fragments, views (by id name), dialog, pending permission request, and what happened since the last look.
        public static string Describe()
        {
            string text = null;
            using var done = new ManualResetEventSlim();
            Looper.MainLooper.Post(() =>
            {
                try { text = Screen(); }
                finally { done.Set(); }
            });
            return done.Wait(30000) ? text : "the main thread does not answer";
        }

        internal static void Record(string line)
        {
            lock (events) events.Add(line);
        }

        internal static void Crash(Exception e)
        {
            Record($"crash: {e.GetType().Name}: {e.Message}");
            Console.Error.WriteLine(e);
        }

        internal static void RequestPermissions(Activity activity, string[] permissions, int code) => Looper.MainLooper.Post(() =>
        {
            activity.Cover();
            permissionRequest = (activity, permissions, code);
            if (permissions.All(Device.Granted)) Answer(_ => true);
        });

        static string Answer(Func<string, bool> allows)
        {
            if (!(permissionRequest is { } request)) return "no permission request";
            permissionRequest = null;
            Array.ForEach(request.permissions.Where(allows).ToArray(), Device.Grant);
            request.activity.AddPermissionsResult(request.code, request.permissions, request.permissions.Select(p => Device.Granted(p) ? Permission.Granted : Permission.Denied).ToArray());
            request.activity.Uncover();
            return null;
        }

        static string Act(Func<string> action)
        {
            string answer = "the app did not get to it";
            Run(() =>
            {
                answer = null;
                answer = action();
            });
            return answer;
        }

        static string Missing(string what) => Dialog != null ? $"{what} is not in the open dialog" : $"no {what} on the screen";

        static string Press(View view, Action click)
        {
            if (!view.Enabled) return $"{AppResources.IdName(view.Id)} is disabled";
            view.Pressed = true;
            try { click(); }
            finally { view.Pressed = false; }
            return null;
        }

        // The views a touch can reach: an open dialog's, else the top activity's.
        static IEnumerable<View> Shown()
        {
            var dialog = Dialog;
            var roots = dialog != null ? new[] { (dialog as AlertDialog)?.CustomTitle, dialog.ContentView } : new View[] { TopActivity?.Content };
            return roots.Where(r => r != null).SelectMany(Flatten);
        }

        static IEnumerable<View> Flatten(View view)
        {
            if (view.Visibility != ViewStates.Visible) return Enumerable.Empty<View>();
            var children = view is ViewPager pager ? new[] { pager.CurrentView }.Where(v => v != null) : (view as ViewGroup)?.Children ?? Enumerable.Empty<View>();
            return children.SelectMany(Flatten).Prepend(view);
        }

        static string Screen()
        {
            var s = new StringBuilder();
            var top = TopActivity;
            s.AppendLine(top == null ? "no activity" : $"activity {top.GetType().Name}{(top.state == Activity.Resumed ? "" : " (paused)")}");
            if (top is FragmentActivity host) Fragments(s, host.SupportFragmentManager, "  ");
            if (top != null) Views(s, top.Content, "  ");
            if (Dialog is Dialog dialog)
            {
                s.AppendLine(dialog.Title == null ? "dialog" : $"dialog \"{dialog.Title}\"");
                if (dialog is AlertDialog alert)
                {
                    if (alert.CustomTitle != null) Views(s, alert.CustomTitle, "  ");
                    if (!string.IsNullOrEmpty(alert.Message)) s.AppendLine($"  \"{alert.Message}\"");
                }
                if (dialog is ProgressDialog progress && progress.Style == ProgressDialogStyle.Horizontal)
                    s.AppendLine(progress.Indeterminate ? "  progress ..." : $"  progress {progress.Progress}/{progress.Max}");
                if (dialog.ContentView != null) Views(s, dialog.ContentView, "  ");
                if (dialog is AlertDialog buttons && buttons.Buttons.Count > 0)
                    s.AppendLine("  buttons: " + string.Join(", ", buttons.Buttons.Select(b => $"{(b.Key == AlertDialog.Positive ? "positive" : b.Key == AlertDialog.Negative ? "negative" : "neutral")} \"{b.Value.text}\"")));
            }
            if (permissionRequest is { } request)
                s.AppendLine($"permission request: {string.Join(", ", request.permissions.Select(p => p.Substring(p.LastIndexOf('.') + 1)))}  (allow / deny)");
            if (PowerManager.WakeLock.Held > 0) s.AppendLine("screen kept on (wake lock)");
            lock (events)
            {
                events.ForEach(e => s.AppendLine(e));
                events.Clear();
            }
            return s.ToString();
        }

        static void Fragments(StringBuilder s, Android.Support.V4.App.FragmentManager manager, string indent)
        {
            foreach (var f in manager.Fragments)
            {
                s.AppendLine($"{indent}fragment {f.GetType().Name}{(f.Id == 0 ? " (dialog)" : " in " + AppResources.IdName(f.Id))}");
                if (f.child != null) Fragments(s, f.child, indent + "  ");
            }
        }

        static void Views(StringBuilder s, View view, string indent)
        {
            if (view.Visibility != ViewStates.Visible) return;
            var line = Line(view);
            if (line != null) s.AppendLine($"{indent}{line}{(view.Enabled ? "" : "  (disabled)")}");
            if (view is NavigationView nav)
                foreach (var item in ((XmlMenu)nav.Menu).Items.Where(i => i.IsVisible))
                    s.AppendLine($"{indent}menu {AppResources.IdName(item.ItemId)} \"{item.Title}\"");
            if (view is AdapterView list)
                for (int i = 0; i < list.ChildCount; i++)
                    s.AppendLine($"{indent}  {i}: {string.Join("  ", Flatten(list.GetChildAt(i)).Select(Text).Where(t => t != null))}{(i == list.SelectedItemPosition ? "  (selected)" : "")}");
            else if (view is ViewPager pager) { if (pager.CurrentView != null) Views(s, pager.CurrentView, indent); }
            else if (view is ViewGroup group)
                foreach (var child in group.Children) Views(s, child, indent);
        }

        static string Text(View view) => view is CompoundButton c ? $"[{(c.Checked ? "x" : " ")}] {c.Text}" : view is TextView t && t.Text.Length > 0 ? t.Text : null;

        static string Line(View view)
        {
            var id = AppResources.IdName(view.Id) is string name ? name + " " : "";
            switch (view)
            {
                case CompoundButton c: return $"[{(c.Checked ? "x" : " ")}] {id}\"{c.Text}\"";
                case Button b: return $"button {id}\"{b.Text}\"";
                case TextView t: return t.Text.Length == 0 ? null : $"{id}\"{t.Text}\"";
                case ImageView i: return i.HasClick ? $"image button {id}".TrimEnd() : i.Drawable == null ? null : $"image {id}{i.Drawable.Name}";
                case WebView w: return $"web page {w.Url}";
                case ProgressBar p: return p.Indeterminate ? "progress ..." : $"progress {p.Progress}/{p.Max}";
                case TabLayout tabs: return $"tabs {id}" + string.Join(" ", Enumerable.Range(0, tabs.TabCount).Select(tabs.GetTabAt).Select(t => $"[{t.Position} {t.Text}{(t.IsSelected ? " *" : "")}]"));
                case AdapterView list: return $"list {id}({list.ChildCount} items)";
                default: return null;
            }
        }
    }
}
