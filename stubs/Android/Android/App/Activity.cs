// Stand-in of Android.App: Application, Activity (lifecycle, results, permissions), ActivityAttribute, Result and ActivityManager.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public ConfigChanges ConfigurationChanges { get; set; }
        public bool MainLauncher { get; set; }
        public string Label { get; set; }
        public bool NoHistory { get; set; }
        public string Theme { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        internal const int Destroyed = -1, Created = 1, Paused = 2, Resumed = 3;
        internal int state;
        internal Activity caller;
        internal int requestCode = -1;
        internal Result resultCode = Result.Canceled;
        internal Intent resultData;
        internal bool covered;
        readonly List<Action> beforeResume = new List<Action>();
        bool stopped;
        FrameLayout content;

        internal FrameLayout Content => content ??= new FrameLayout(this) { Id = Android.Resource.Id.Content };
        internal bool NoHistory => GetType().GetCustomAttributes(typeof(ActivityAttribute), true).Cast<ActivityAttribute>().Any(a => a.NoHistory);

        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed => state == Destroyed;
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        /// <summary>
        /// These lifecycle bodies are empty, so an override that skips the base call passes in this
        /// stub. Android throws SuperNotCalledException in that case.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnRestart() { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void OnBackPressed() => Finish();

        public virtual void SetContentView(int layoutResID)
        {
            Content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Content, true);
        }

        public virtual void SetContentView(View view)
        {
            Content.RemoveAllViews();
            Content.AddView(view);
        }

        public View FindViewById(int id) => Content.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => Content.FindViewById<T>(id);

        public void RunOnUiThread(Action action)
        {
            if (Looper.MyLooper() == Looper.MainLooper) action();
            else Looper.MainLooper.Post(action);
        }

        public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);
        public void StartActivityForResult(Intent intent, int requestCode) => ActivityStack.Start(this, intent, requestCode);
        public void SetResult(Result resultCode) => SetResult(resultCode, null);
        public void SetResult(Result resultCode, Intent data) { this.resultCode = resultCode; resultData = data; }

        public void Finish()
        {
            IsFinishing = true;
            ActivityStack.Finish(this);
        }

        public void FinishActivity(int requestCode)
        {
            foreach (var a in ActivityStack.Stack.Where(a => a.caller == this && a.requestCode == requestCode).ToList()) a.Finish();
        }

        public void RequestPermissions(string[] permissions, int requestCode) => DeviceScreen.RequestPermissions(this, permissions, requestCode);

        // The simulated device has no "don't ask again": a refused permission may always be asked for again.
        public bool ShouldShowRequestPermissionRationale(string permission) => !Device.Granted(permission);

        /// <summary>
        /// Does nothing in this stub, whereas Android closes an open options menu.
        /// </summary>
        public void CloseOptionsMenu() { }

        internal void AddResult(int code, Result result, Intent data) => beforeResume.Add(() => OnActivityResult(code, result, data));
        internal void AddPermissionsResult(int code, string[] permissions, Permission[] results) => beforeResume.Add(() => OnRequestPermissionsResult(code, permissions, results));

        // A system screen (installer, permission request) over this activity pauses it until answered.
        internal void Cover()
        {
            covered = true;
            if (state == Resumed) MoveTo(Paused);
        }

        internal void Uncover()
        {
            covered = false;
            if (this == ActivityStack.Top) MoveTo(Resumed);
        }

        // Fragment managers follow their activity (FragmentActivity).
        internal virtual void Dispatch(int fragmentState) { }

        internal void MoveTo(int target)
        {
            // This stub never recreates an activity. OnCreate always gets a null bundle, and
            // OnSaveInstanceState and OnRestoreInstanceState are never called, unlike Android
            // after a configuration change or a process restart.
            if (state == 0 && target >= Created) { state = Created; OnCreate(null); Dispatch(1); }
            if (state == Created && target >= Paused) { state = Paused; if (stopped) OnRestart(); OnStart(); Dispatch(3); }
            if (state == Paused && target >= Resumed)
            {
                var results = beforeResume.ToList();
                beforeResume.Clear();
                results.ForEach(r => r());
                state = Resumed;
                OnResume();
                Dispatch(4);
            }
            if (state == Resumed && target <= Paused) { Dispatch(3); state = Paused; OnPause(); }
            if (state == Paused && target <= Created) { Dispatch(2); state = Created; stopped = true; OnStop(); }
            if (state == Created && target <= Destroyed) { Dispatch(0); state = Destroyed; OnDestroy(); }
        }
    }

    // The task's activities, bottom first. Starts and finishes are collected and applied after the current message, as on Android.
    internal static class ActivityStack
    {
        internal static readonly List<Activity> Stack = new List<Activity>();
        static readonly List<Action<List<Activity>>> ops = new List<Action<List<Activity>>>();

        internal static Activity Top => Stack.LastOrDefault();

        static void Schedule(Action<List<Activity>> op) => Looper.MainLooper.Post(() =>
        {
            ops.Add(op);
            if (ops.Count == 1) Looper.MainLooper.Post(Process);
        });

        /// <summary>
        /// Implicit intents reach no other app here. Only package installs, web or file views and
        /// file shares are handled, each recorded as text, and any other gives
        /// ActivityNotFoundException, where Android would look for any installed app that can take
        /// it.
        /// </summary>
        internal static void Start(Context from, Intent intent, int requestCode)
        {
            var caller = from as Activity;
            if (intent.ComponentType != null)
                Schedule(_ =>
                {
                    var a = (Activity)Activator.CreateInstance(intent.ComponentType, true);
                    a.Intent = intent;
                    a.caller = caller;
                    a.requestCode = requestCode;
                    Stack.Add(a);
                });
            else if (intent.Action == Intent.ActionInstallPackage || intent.Action == Intent.ActionView && intent.Type == "application/vnd.android.package-archive")
                PackageManager.Install(caller, intent.Data, requestCode);
            else if (intent.Action == Intent.ActionView && intent.Data?.Scheme is "http" or "https")
                DeviceScreen.Record("browser opens " + intent.Data);
            else if (intent.Action == Intent.ActionView && intent.Data?.FilePath is string file)
                DeviceScreen.Record($"viewer opens {file} ({intent.Type})");
            else if (intent.Action == Intent.ActionSend && (intent.Extras?.GetParcelable(Intent.ExtraStream) as Android.Net.Uri)?.FilePath is string shared)
                DeviceScreen.Record($"share sheet offers {shared} ({intent.Type})");
            else
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
        }

        internal static void Finish(Activity a) => Schedule(finished =>
        {
            if (!Stack.Remove(a)) return;
            finished.Add(a);
            if (a.caller != null && a.requestCode >= 0) a.caller.AddResult(a.requestCode, a.resultCode, a.resultData);
        });

        static void Process()
        {
            var old = Stack.LastOrDefault(a => a.state == Activity.Resumed);
            var finished = new List<Activity>();
            var batch = ops.ToList();
            ops.Clear();
            batch.ForEach(op => op(finished));
            var top = Top;
            if (old != top)
            {
                old?.MoveTo(Activity.Paused);
                if (top?.covered == false) top.MoveTo(Activity.Resumed);
                if (old != null && Stack.Contains(old) && old.NoHistory) { Stack.Remove(old); finished.Add(old); }
            }
            foreach (var a in Stack.Where(a => a != top)) a.MoveTo(Activity.Created);
            finished.ForEach(a => a.MoveTo(Activity.Destroyed));
        }
    }

    public enum Importance { Foreground = 100, Cached = 400 }

    public class ActivityManager : Java.Lang.Object
    {
        /// <summary>
        /// Only two importance levels exist here: Foreground while any activity is started, and
        /// Cached otherwise. Android also reports visible, service and other levels.
        /// </summary>
        public static void GetMyMemoryState(RunningAppProcessInfo outState) =>
            outState.Importance = ActivityStack.Stack.Any(a => a.state >= Activity.Paused) ? Importance.Foreground : Importance.Cached;

        public class RunningAppProcessInfo : Java.Lang.Object
        {
            public Importance Importance { get; set; }
        }
    }
}
