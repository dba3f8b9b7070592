/*
 * Maps an XML mdtp root whose public checksum field holds a Checksum.
 */
using System.Xml.Serialization;

namespace MilaTro.Core.Models;

[XmlRoot(ElementName = "mdtp")]
public class Mdtp
{
    public Checksum checksum;
}
