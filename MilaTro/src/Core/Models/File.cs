/*
 * Maps an XML file element's name, action and parameters attributes onto public string fields.
 */
using System.Xml.Serialization;

namespace MilaTro.Core.Models
{
  public class File
  {
    [XmlAttribute("name")]
    public string name;
    [XmlAttribute("action")]
    public string action;
    [XmlAttribute("parameters")]
    public string parameters;
  }
}
