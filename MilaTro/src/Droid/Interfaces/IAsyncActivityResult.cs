using Android.App;
using Android.Content;
using Android.Runtime;

namespace MilaTro.Droid.Interfaces
{
    /// <summary>
    /// Support for a simple activity result returned as sender or data
    /// </summary>
    public interface IAsyncActivityResult
    {
        /// <summary>
        /// Convenience property that represents ResultOk or ResultCanceled 
        /// </summary>
        Result ResultCode { get; }

        /// <summary>
        /// Data result from activity result from MvvmCross
        /// </summary>
        Intent Data { get; }
    }
}
