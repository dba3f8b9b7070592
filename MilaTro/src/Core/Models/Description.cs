/*
 * Carries a description's English text, read from its en child element during XML deserialization.
 */
using System.Xml.Serialization;

namespace MilaTro.Core.Models
{
	public class Description
  	{
		[XmlElement("en")]
		public string English;
	}
}
