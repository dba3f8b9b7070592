using System;
using System.Xml.Serialization;
namespace MilaTro.Core.Models
{
	/// <summary>
	/// Model for relinquish license web service response.. Must be serializable.
	/// </summary>
	[XmlRoot("relinquishlicenses")]
	public class RelinquishLicenseResult
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public RelinquishLicenseResult ()
		{
		}
		/// <summary>
		/// Return status code.
		/// </summary>
		[XmlElement("status")]
		public int Status {
			get;
			set;
		}
		/// <summary>
		/// Used to indicate whether the server locked any parts.
		/// True = Success, false = No part were locked.
		/// </summary>
		[XmlElement("success")]
		public string TempSuccess {
			get;
			set;
		}
		/// <summary>
		/// Boolean version of TempSuccess field.
		/// </summary>
		[XmlIgnore]
		public bool Success {
			get {
				// Compares ignoring case, so "True" or "TRUE" also count as true. Any other text
				// gives false; a missing success element leaves TempSuccess null and this line
				// then throws.
				return this.TempSuccess.Equals ("true", StringComparison.CurrentCultureIgnoreCase);
			}
		}
		/// <summary>
		/// A locked in part's display name , used for displaying output 
		/// message to user.
		/// </summary>
		[XmlElement("message")]
		public string Message {
			get;
			set;
		}
	}
}
