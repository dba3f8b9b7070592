using System;
using System.Xml.Serialization;

namespace MilaTro.Core.Models;

[XmlRoot("checkupdatedinstaller")]
public class LatestAndroidLicensedVersion
{
    /// <summary>
    /// Kept as raw text; prereleaseavailable interprets it.
    /// </summary>
    [XmlElement("prereleaseavailable")]
    public string TempPrereleaseavailable { get; set; }

    /// <summary>
    /// True only for "true" in any case; throws if the element was absent and the text is null.
    /// </summary>
    [XmlIgnore]
    public bool prereleaseavailable
    {
        get { return TempPrereleaseavailable.Equals("true", StringComparison.InvariantCultureIgnoreCase) ? true : false; }
    }

    public string jproxyserver { get; set; }

    /// <summary>
    /// Where the licensed build's package list is (a server base URL); empty when none is offered.
    /// </summary>
    public string VersionNumber { get; set; }
}
