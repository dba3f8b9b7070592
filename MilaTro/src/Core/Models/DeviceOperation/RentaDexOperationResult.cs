using System.Xml.Serialization;
namespace MilaTro.Core.Models.DeviceOperation
{
	/// <summary>
	/// Same root element as RentaDexIsOptionInstalledResult, but this model reads OptionPassword
	/// instead.
	/// </summary>
	[XmlRoot (ElementName = "OperationResults")]
	public class RentaDexOperationResult :RentaDexBaseResult
	{
		public string OperationName;
		public string OptionPassword;

		/// <summary>
		/// Stays null unless the response sets an error code.
		/// </summary>
		private string _errorCode = null;
		public override string ErrorCode {
			get {
				return _errorCode;
			}
			set {
				_errorCode = value;
			}
		}

		private string _errorString = null;
		public override string ErrorString {
			get {
				return _errorString;
			}
			set {
				_errorString = value;
			}
		}
	}
}
