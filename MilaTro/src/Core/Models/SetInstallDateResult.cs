using System;
using System.Xml;
using System.Xml.Serialization;

namespace MilaTro.Core.Models
{
    /// <summary>
    /// This class represents the result form the Newday API setinstalldate call.
    /// </summary>
    [XmlRoot(ElementName = "setinstalldate")]
    public class SetInstallDateResult
    {
        /// <summary>
        /// Get or sets if the installdate result succeeded or not
        /// </summary>
        private string tempSuccess;

        /// <summary>
        /// Gets or sets if the Newday installdate call succeeded
        /// </summary>
        [XmlElement("success")]
        public string TempSuccess
        {
            get
            {
                return this.tempSuccess;
            }

            set
            {
                // Holds the raw text of the success element, so a value that is not a bool still
                // deserializes instead of failing the whole document.
                this.tempSuccess = value;
            }
        }

        /// <summary>
        /// Gets if the Newday install date call succeeded
        /// </summary>
        [XmlIgnore]
        public bool Success
        {
            get
            {
                // Throws NullReferenceException when the response has no success element, because
                // TempSuccess stays null. Any value other than "true" in any letter case, such as
                // "1" or "yes", reads as false.
                return this.TempSuccess.Equals("true", StringComparison.CurrentCultureIgnoreCase);
            }

        }

        /// <summary>
        /// Gets or sets the messages of the installdate result
        /// </summary>
        private string message;

        /// <summary>
        /// Gets or sets the message of the result
        /// </summary>
        [XmlElement("message")]
        public string Message
        {
            get
            {
                // Null when the response has no message element.
                return this.message;
            }

            set
            {
                this.message = value;
            }
        }
    }
}
