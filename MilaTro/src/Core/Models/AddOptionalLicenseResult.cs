/*
 * Maps an AddOptionalLicense XML root onto its single optionallicense child, which is read as an
 * OptionalLicense carrying success or failure text.
 */
using System.Xml.Serialization;

namespace MilaTro.Core.Models
{
    [XmlRoot(ElementName = "AddOptionalLicense")]
    public class AddOptionalLicenseResult
    {
        private OptionalLicense _optionalLicense;
        [XmlElement("optionallicense")]
        public OptionalLicense optionalLicense
        {
            get { return _optionalLicense; }
            set { _optionalLicense = value; }
        }
    }
}
