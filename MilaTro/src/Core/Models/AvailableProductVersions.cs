/*
 * Maps an XML AvailableVersions root whose repeated Version elements fill Versions.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MilaTro.Core.Models;

[XmlRoot(ElementName = "AvailableVersions")]
public class AvailableProductVersions
{
    [XmlElement("Version")]
    public List<Version> Versions { get; set; }
}
