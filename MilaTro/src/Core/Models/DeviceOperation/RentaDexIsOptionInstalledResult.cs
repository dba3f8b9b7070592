using System.Xml.Serialization;
namespace MilaTro.Core.Models.DeviceOperation
{
	/// <summary>
	/// Shares its root element name with RentaDexOperationResult; the type passed to the serializer
	/// chooses the model.
	/// </summary>
	[XmlRoot (ElementName = "OperationResults")]
	public class RentaDexIsOptionInstalledResult :RentaDexBaseResult
	{
		public string OperationName;
		public string OptionUpToDate;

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
