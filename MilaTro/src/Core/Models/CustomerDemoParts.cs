/*
 * Deserializes a listdemos XML reply. The demos element becomes a Demos list, success and
 * is_under_warranty arrive as text and are exposed as bools, and error and message pass through as
 * strings.
 */
using System;
using System.Xml.Serialization;

namespace MilaTro.Core.Models
{
    [XmlRoot(ElementName = "listdemos")]
    public class CustomerDemoParts
    {
        private string _tempSuccess;
        private string _tempIsUnderWarranty;
        private string _error;
        private string _message;

        /// <summary>
        /// A public field rather than a property. XmlSerializer still fills it, and it stays null
        /// when the reply has no demos element.
        /// </summary>
        [XmlElement("demos")]
        public Demos Demos;

        [XmlElement("success")]
        public string TempSuccess
        {
            get { return _tempSuccess; }
            set { _tempSuccess = value; }
        }

        [XmlIgnore]
        public bool Success
        {
            get { return TempSuccess.Equals("true", StringComparison.CurrentCultureIgnoreCase); }
        }

        [XmlElement("is_under_warranty")]
        public string TempIsUnderWarranty
        {
            get { return _tempIsUnderWarranty; }
            set { _tempIsUnderWarranty = value; }
        }

        [XmlIgnore]
        public bool IsUnderWarranty
        {
            // Follows the same rule as Success: only "true" in any letter case yields true. A
            // missing is_under_warranty element leaves the text null, so this getter throws.
            get { return TempIsUnderWarranty.Equals("true", StringComparison.CurrentCultureIgnoreCase); }
        }

        [XmlElement("error")]
        public string Error
        {
            get { return _error; }
            set { _error = value; }
        }

        [XmlElement("message")]
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
}
