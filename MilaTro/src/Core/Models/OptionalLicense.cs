/*
 * Reads an optionallicense element that reports its outcome through a success or a failure child
 * element. The element's text serves as the message.
 */
using System.Xml.Serialization;

namespace MilaTro.Core.Models
{
    public class OptionalLicense
    {
        private string _tempSuccess;
        private string _tempFailure;

        [XmlElement("success")]
        public string TempSuccess
        {
            get { return _tempSuccess; }
            set { _tempSuccess = value; }
        }

        [XmlIgnore]
        public bool Success
        {
            // Only whether TempSuccess is non-null matters here, not its text. Failure follows the
            // same rule, and neither checks the other, so both can be true or both false.
            get { return (TempSuccess != null); }
        }

        [XmlIgnore]
        public string SuccessMessage
        {
            get { return TempSuccess;  }
        }

        [XmlElement("failure")]
        public string TempFailure
        {
            get { return _tempFailure; }
            set { _tempFailure = value; }
        }

        [XmlIgnore]
        public bool Failure
        {
            get { return (TempFailure != null); }
        }

        [XmlIgnore]
        public string FailureMessage
        {
            get { return TempFailure; }
        }
    }
}
