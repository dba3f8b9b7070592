using System;
using System.Xml.Serialization;
namespace MilaTro.Core.Models
{
	/// <summary>
	/// Shares its root element name with RelinquishLicenseResult, so the same response XML can be
	/// read into either model.
	/// </summary>
	[XmlRoot (ElementName = "relinquishlicenses")]
	public class RelinquishParts
	{
		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public RelinquishParts ()
		{
		}

		#endregion
			/// <summary>
		/// Used to indicate whether the server locked any parts.
		/// True = Success, false = No part were locked.
		/// </summary>
		[XmlElement("success")]
		public string TempSuccess { get; set; }
		/// <summary>
		/// Boolean version of TempSuccess
		/// </summary>
		[XmlIgnore]
		public bool Success { 
			get{
				// Case-insensitive match on "true"; any other text is false, and a null
				// TempSuccess throws here.
				return this.TempSuccess.Equals("true",StringComparison.CurrentCultureIgnoreCase);
			}
		}
		/// <summary>
		/// Public fields are serialized like properties by XmlSerializer.
		/// </summary>
		[XmlElement("message_id")]
		public string MessageID;
		[XmlElement("parts")]
		public Parts Parts;

		[XmlElement("is_under_warranty")]
		public string TempIsUnderWarranty { get; set; }
		/// <summary>
		/// Boolean version of TempIsUnderWarranty
		/// </summary>
		[XmlIgnore]
		public bool IsUnderWarranty { 
			get{
				// Throws if is_under_warranty was absent from the response, since the string is
				// then null.
				return this.TempIsUnderWarranty.Equals("true",StringComparison.CurrentCultureIgnoreCase);
			}
		}

		/// <summary>
		/// Kept as raw text; no date parsing happens in this model.
		/// </summary>
		[XmlElement("warranty_date_utc")]
		public string WarrantyDateUTC {get;set;}

		[XmlElement("is_within_restricted_period_of_activation")]
		public string TempIsWithinRestrictedPeriodOfActivation {get;set;}
		/// <summary>
		/// Boolean version of TempIsWithinRestrictedPeriodOfActivation
		/// </summary>
		[XmlIgnore]
		public bool IsWithinRestrictedPeriodOfActivation { 
			get{
				// Same rule as the other flags: only "true" in any case gives true, and null
				// throws.
				return this.TempIsWithinRestrictedPeriodOfActivation.Equals("true",StringComparison.CurrentCultureIgnoreCase);
			}
		}

		/// <summary>
		/// A description message
		/// </summary>
		[XmlElement("message")]
		public string Message {get;set;}
	}
}
