// Stand-in of Android.Content: Context (backed by the device folder), Intent, IntentFilter, BroadcastReceiver, shared preferences and the clipboard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Net;
using Android.OS;
using Android.Views;

namespace Android.Content
{
    /// <summary>
    /// Imitates Android's Context. Private files live in the device folder's files directory, and
    /// receivers go into one static list shared by every context. Default preferences are an XML
    /// map under shared_prefs, loaded on first read and rewritten whole on each Apply.
    /// </summary>
    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity", PowerService = "power", ClipboardService = "clipboard";
        internal static readonly List<(BroadcastReceiver receiver, IntentFilter filter)> Receivers = new List<(BroadcastReceiver, IntentFilter)>();
        internal LayoutInflater inflater;

        public virtual Context ApplicationContext => Application.Context;
        public Resources Resources => Resources.Instance;
        public AssetManager Assets => AssetManager.Instance;
        public PackageManager PackageManager => PackageManager.Instance;
        public string PackageName => Device.Package;

        public Java.IO.File GetExternalFilesDir(string type) => new Java.IO.File(Device.Dir("sdcard", "Android", "data", PackageName, "files", type ?? ""));

        /// <summary>
        /// A missing file, or a name with a slash, throws a plain Java.Lang.Exception carrying the
        /// Java message, where Android throws a typed FileNotFoundException or
        /// IllegalArgumentException.
        /// </summary>
        public Stream OpenFileInput(string name) => File.Exists(FilePath(name)) ? File.OpenRead(FilePath(name))
            : throw new Java.Lang.Exception("java.io.FileNotFoundException: " + FilePath(name) + " (No such file or directory)");

        public Stream OpenFileOutput(string name, FileCreationMode mode) => File.Create(FilePath(name));

        public string[] FileList() => Directory.GetFiles(Device.Dir("files")).Select(Path.GetFileName).ToArray();

        public bool DeleteFile(string name)
        {
            if (!File.Exists(FilePath(name))) return false;
            File.Delete(FilePath(name));
            return true;
        }

        static string FilePath(string name) => name.Contains('/') ? throw new Java.Lang.Exception($"java.lang.IllegalArgumentException: File {name} contains a path separator")
            : Path.Combine(Device.Dir("files"), name);

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Receivers) Receivers.Add((receiver, filter));
            // Always null in this stub, while Android returns the current sticky broadcast that
            // matches the filter.
            return null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Receivers) Receivers.RemoveAll(r => r.receiver == receiver);
        }

        public Java.Lang.Object GetSystemService(string name) => name switch
        {
            ConnectivityService => new ConnectivityManager(),
            PowerService => new PowerManager(),
            ClipboardService => new ClipboardManager(),
            _ => null
        };

        public virtual void StartActivity(Intent intent) => ActivityStack.Start(this, intent, -1);
    }

    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum ActivityFlags { GrantReadUriPermission = 1, ClearTop = 0x4000000, NewTask = 0x10000000, SingleTop = 0x20000000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN", ActionView = "android.intent.action.VIEW", ActionInstallPackage = "android.intent.action.INSTALL_PACKAGE",
            ActionSend = "android.intent.action.SEND", ExtraStream = "android.intent.extra.STREAM";
        internal System.Type ComponentType;

        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, System.Type type) { ComponentType = type; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public Bundle Extras { get; private set; }

        public Intent SetData(Android.Net.Uri data) { Data = data; Type = null; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        /// <summary>
        /// Keeps Data in this stub, unlike Android, where setting the type clears any data set
        /// before.
        /// </summary>
        public Intent SetType(string type) { Type = type; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent PutExtra(string name, string value) { (Extras ??= new Bundle()).PutString(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { (Extras ??= new Bundle()).PutParcelable(name, value); return this; }
        public string GetStringExtra(string name) => Extras?.GetString(name);

        public override string ToString() => $"Intent {{ act={Action} dat={Data} typ={Type} cmp={ComponentType?.Name} }}";
    }

    // The device's clipboard; a clip put on it is shown to the host.
    public class ClipboardManager : Java.Lang.Object
    {
        static ClipData clip;

        internal ClipboardManager() { }

        public ClipData PrimaryClip
        {
            get => clip;
            set { clip = value; DeviceScreen.Record($"clipboard: {value.Text}"); }
        }
    }

    public class ClipData : Java.Lang.Object
    {
        internal string Text;

        /// <summary>
        /// The label is dropped in this stub, while Android keeps it in the clip's description.
        /// </summary>
        public static ClipData NewPlainText(string label, string text) => new ClipData { Text = text };
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly string Action;
        public IntentFilter(string action) { Action = action; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
    }

    public class ActivityNotFoundException : Java.Lang.Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        bool GetBoolean(string key, bool defValue);
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutString(string key, string value);
        void Apply();
    }

    // Preferences kept in the device folder in Android's own XML form (shared_prefs/<package>_preferences.xml).
    internal class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        internal static readonly SharedPreferences Default = new SharedPreferences();
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        string file;

        string File => file ??= Path.Combine(Device.Dir("shared_prefs"), Device.Package + "_preferences.xml");

        Dictionary<string, object> Values
        {
            get
            {
                if (values.Count == 0 && System.IO.File.Exists(File))
                    foreach (var e in XDocument.Load(File).Root.Elements())
                        values[(string)e.Attribute("name")] = e.Name == "boolean" ? (bool)e.Attribute("value") : e.Value;
                return values;
            }
        }

        public bool GetBoolean(string key, bool defValue) { lock (values) return Values.TryGetValue(key, out var v) ? (bool)v : defValue; }
        public string GetString(string key, string defValue) { lock (values) return Values.TryGetValue(key, out var v) ? (string)v : defValue; }
        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            public Editor(SharedPreferences prefs) { this.prefs = prefs; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }

            public void Apply()
            {
                // Writes the file before returning, unlike Android's apply, which updates memory
                // at once and saves to disk in the background.
                lock (prefs.values)
                {
                    foreach (var c in changes)
                        if (c.Value == null) prefs.Values.Remove(c.Key); else prefs.Values[c.Key] = c.Value;
                    new XDocument(new XElement("map", prefs.values.Select(v => v.Value is bool b
                        ? new XElement("boolean", new XAttribute("name", v.Key), new XAttribute("value", b ? "true" : "false"))
                        : new XElement("string", new XAttribute("name", v.Key), v.Value)))).Save(prefs.File);
                }
            }
        }
    }
}
