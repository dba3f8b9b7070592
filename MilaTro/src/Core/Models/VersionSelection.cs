/*
 * XML model of SetVersion. XmlSerializer matches names by case, so success and Success read
 * different elements.
 */
using System.Xml.Serialization;

namespace MilaTro.Core.Models
{
	[XmlRoot(ElementName = "SetVersion")]
	public class VersionSelection
	{
		public string success;
		public string Success;
		public string error;
	}
}
