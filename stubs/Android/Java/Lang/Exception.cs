// Stand-in of Mono.Android's Java.Lang.Throwable and Java.Lang.Exception.
namespace Java.Lang
{
    public partial class Throwable : System.Exception
    {
        /// <summary>
        /// No Handle or Java peer, unlike Mono.Android's.
        /// </summary>
        public Throwable() { }
        public Throwable(string message) : base(message) { }
    }

    public partial class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }
}
