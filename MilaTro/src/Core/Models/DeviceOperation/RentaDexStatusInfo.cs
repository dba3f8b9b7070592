/*
 * XML model of a StatusInformation element, holding a numeric status code and its text.
 */
using System.Xml.Serialization;
namespace MilaTro.Core.Models.DeviceOperation
{
	[XmlRoot (ElementName = "StatusInformation")]
	public class RentaDexStatusInfo
	{
		public int StatusCode;
		public string StatusString;
	}
}
