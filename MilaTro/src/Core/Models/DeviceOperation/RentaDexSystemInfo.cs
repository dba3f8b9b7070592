/*
 * XML model of a device's SystemInformation element. It holds the product identity, the power
 * source and nested firmware details, along with the error fields required by RentaDexBaseResult.
 */
using System.Xml.Serialization;
namespace MilaTro.Core.Models.DeviceOperation
{
	[XmlRoot (ElementName = "SystemInformation")]
	public class RentaDexSystemInfo :RentaDexBaseResult
	{
		public string ProductName;
		public string SerialNumber;
		public string ProductNumber;
		public string PowerSource;
		public System System;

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

	/// <summary>
	/// Holds the firmware details read from the System child element of SystemInformation.
	/// </summary>
	public class System
	{
		public string FirmwareVersion;
		public string FirmwareDate;
		public string FirmwareWarranty;
	}
}
