// Stand-in of Java.Lang.ICharSequence and String, Java.IO.File, the Java.Net and Javax.Net.Ssl exceptions the app tests for, and Java.Text.NumberFormat.
namespace Java.Lang
{
    /// <summary>
    /// Only Length is declared, unlike Java's CharSequence, which also has charAt, subSequence and
    /// toString.
    /// </summary>
    public interface ICharSequence
    {
        int Length();
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string text;

        public String(string text) { this.text = text ?? ""; }

        public int Length() => text.Length;
        public override string ToString() => text;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string pathname) { Path = pathname; }

        public string Path { get; }
        /// <summary>
        /// GetFullPath folds ".." segments, which Java's getAbsolutePath keeps.
        /// </summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
    }
}

namespace Java.Net
{
    public class UnknownHostException : Java.Lang.Exception
    {
        public UnknownHostException(string message) : base(message) { }
    }

    public class ConnectException : Java.Lang.Exception
    {
        public ConnectException(string message) : base(message) { }
    }

    public class SocketTimeoutException : Java.Lang.Exception
    {
        public SocketTimeoutException(string message) : base(message) { }
    }
}

namespace Javax.Net.Ssl
{
    public class SSLPeerUnverifiedException : Java.Lang.Exception
    {
        public SSLPeerUnverifiedException(string message) : base(message) { }
    }
}

namespace Java.Text
{
    public abstract class NumberFormat : Java.Lang.Object
    {
    }
}
