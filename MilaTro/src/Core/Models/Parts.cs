using System.Collections.Generic;
using System.Xml.Serialization;
namespace MilaTro.Core.Models
{
	/// <summary>
	/// Wraps the part list so it can sit under a single parts element.
	/// </summary>
	public class Parts
	{

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public Parts ()
		{
		}

		#endregion
		/// <summary>
		/// List of part in the upgrade configuration.
		/// </summary>
		[XmlElement("part")]
		public List<Part> PartList{get;set;}
	}
}
