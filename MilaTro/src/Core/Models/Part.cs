using System;
using System.Xml.Serialization;
namespace MilaTro.Core.Models
{
	/// <summary>
	/// One part entry from the licence service. Flags arrive as text and are exposed as booleans.
	/// </summary>
	public class Part
	{

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public Part ()
		{
		}

		#endregion
		/// <summary>
		/// The part's Oracle part number.
		/// </summary>
		[XmlElement("oracle_part_number")]
		public string OraclePartNumber{get;set;}

		/// <summary>
		/// The part's Oracle display name.
		/// </summary>
		[XmlElement("display_name")]
		public string DisplayName{get;set;}

		/// <summary>
		/// A boolean flag indicating whether the part is the base part 
		/// to which all other parts are dependant on.
		/// Usually only receiver's have one base part.
		/// </summary>
		[XmlElement("is_base_part")]
		public string TempIsBasePart{get;set;}
		/// <summary>
		/// Boolean version of TempIsBasePart
		/// </summary>
		[XmlIgnore]
		public bool IsBasePart { 
			get{
				// Only "true", in any case, gives true; a missing is_base_part element makes this
				// throw.
				return this.TempIsBasePart.Equals("true",StringComparison.CurrentCultureIgnoreCase);
			}
		}
		/// <summary>
		/// Zero or more Oracle part number of parts that this part is dependant on.
		/// </summary>
		[XmlElement("is_dependent_on")]
		public string IsDependentOn{get;set;}

		/// <summary>
		/// A boolean flag indicating whether the user should see this part or not.
		/// </summary>
		[XmlElement("hidden_part")]
		public string TempHiddenPart{get;set;}
		/// <summary>
		/// Boolean version of TempHiddenPart
		/// </summary>
		[XmlIgnore]
		public bool HiddenPart { 
			get{
				// A null TempHiddenPart throws here rather than counting as visible.
				return this.TempHiddenPart.Equals("true",StringComparison.CurrentCultureIgnoreCase);
			}
		}

		/// <summary>
		/// Helper field to indicate that this part has been selected.
		/// </summary>
		[XmlIgnore]
		public bool Selected{get;set;}
	}
}
