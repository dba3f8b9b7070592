// Stand-in of Android's Manifest.Permission, Resource.Id, Graphics (Color, Drawable), Net (Uri, ConnectivityManager), Preferences and Text (spans).
using Android.App;
using Android.Content;

namespace Android
{
    /// <summary>
    /// Imitates small Android types: constant ids and permission names, a packed ARGB color, named
    /// drawables, Uris kept as their raw text, connectivity read from DeviceScreen, the default
    /// preferences, and spannable text.
    /// </summary>
    public sealed class Manifest
    {
        public sealed class Permission
        {
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
        }
    }

    public sealed class Resource
    {
        public sealed class Id
        {
            public const int Content = 16908290;
            public const int Home = 16908332;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb) { this.argb = argb; }
        public Color(int r, int g, int b) : this(unchecked((int)0xff000000) | r << 16 | g << 8 | b) { }

        public static Color Red => new Color(255, 0, 0);
        public int ToArgb() => argb;
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal readonly string Name;
        internal Drawable(string name) { Name = name; }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public string Scheme => text.IndexOf(':') is var i && i > 0 ? text.Substring(0, i) : null;
        public override string ToString() => text;

        // The file behind a file:// Uri or a FileProvider content:// Uri.
        internal string FilePath => Scheme == "file" ? text.Substring(7) : Scheme == "content" && text.IndexOf("/root/", 10) is var i && i > 0 ? text.Substring(i + 5) : null;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

        internal ConnectivityManager() { }

        public NetworkInfo ActiveNetworkInfo => DeviceScreen.Connected ? new NetworkInfo() : null;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo() { }

        public bool IsConnected => true;
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => SharedPreferences.Default;
    }
}

namespace Android.Text
{
    public enum SpanTypes { }

    public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        readonly string text;

        public SpannableString(string source) { text = source ?? ""; }

        public int Length() => text.Length;
        /// <summary>
        /// Spans are dropped in this stub, unlike Android, which keeps them to style the text.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
        public override string ToString() => text;
    }
}

namespace Android.Text.Style
{
    public class RelativeSizeSpan : Java.Lang.Object
    {
        public RelativeSizeSpan(float proportion) { }
    }

    public class ForegroundColorSpan : Java.Lang.Object
    {
        public ForegroundColorSpan(Android.Graphics.Color color) { }
    }
}
