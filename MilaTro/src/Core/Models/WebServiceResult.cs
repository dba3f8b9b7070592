namespace MilaTro.Core.Models
{
	/// <summary>
	/// Utility class to communicate the result 
	/// of a web service in memory.
	/// </summary>
	public class WebServiceResult<T>
	{
		/// <summary>
		/// Actual result to be communicated to calling method.
		/// </summary>
		private T _result;
		/// <summary>
		/// Holds whatever the call produced; it stays at default(T) when the call failed.
		/// </summary>
		public T Result {
			get {
				return _result;
			}
			set {
				_result = value;
			}
		}

		/// <summary>
		/// Error message to be communicated to the calling method if any.
		/// This will be null if there are no errors.
		/// </summary>
		private Error _error;
		/// <summary>
		/// Callers can check this for null to tell success from failure.
		/// </summary>
		public Error Error {
			get {
				return _error;
			}
			set {
				_error = value;
			}
		}
		
	}
}
