/*
 * Models the XML reply to an entitlement activation request. XmlSerializer fills the raw success
 * and message text, and Success turns that text into a bool.
 */
using System;
using System.Xml.Serialization;

namespace MilaTro.Core.Models
{
    [XmlRoot(ElementName = "activateentitlements")]
    public class ActivateEntitlementsResult
    {
        private string _tempSuccess;
        private string _message;

        [XmlElement("success")]
        public string TempSuccess
        {
            get { return _tempSuccess; }
            set { _tempSuccess = value; }
        }

        [XmlIgnore]
        public bool Success
        {
            // Only the text "true", in any letter case, gives true. A missing success element
            // leaves TempSuccess null, so this getter throws instead of returning false.
            get { return TempSuccess.Equals("true", StringComparison.CurrentCultureIgnoreCase); }
        }

        [XmlElement("message")]
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
}
