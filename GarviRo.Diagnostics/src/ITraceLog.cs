namespace GarviRo.Diagnostics
{
    /// <summary>
    /// An interface for logging strings
    /// </summary>
    public interface ITraceLog
    {
        /// <summary>
        /// Implementations take care of timestamping and any output failures themselves.
        /// </summary>
        void WriteLine(string message);
        void WriteLine(string format, params object[] args);
        void WriteLine();
    }
}
