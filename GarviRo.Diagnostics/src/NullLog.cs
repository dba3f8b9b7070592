/*
 * Accepts every ITraceLog call and discards it, giving LogFile.Null a log that writes nothing.
 */
namespace GarviRo.Diagnostics
{
    /// <summary>
    /// A null log
    /// </summary>
    internal class NullLog : ITraceLog
    {
        public void WriteLine(string message)
        {
        }

        public void WriteLine(string format, params object[] args)
        {
        }

        public void WriteLine()
        {
        }
    }
}
