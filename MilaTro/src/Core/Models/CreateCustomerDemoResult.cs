/*
 * Models the claimdemos XML reply to a customer demo request. Raw success and message text is
 * deserialized, and Success turns the success text into a bool.
 */
using System;
using System.Xml.Serialization;

namespace MilaTro.Core.Models
{
    [XmlRoot("claimdemos")]
    public class CreateCustomerDemoResult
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
            // True only for "true" in any letter case. If the success element is missing,
            // TempSuccess is null and this getter throws.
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
