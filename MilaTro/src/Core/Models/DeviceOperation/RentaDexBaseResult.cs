/*
 * Base for device-operation XML results that carry an error code and an error string.
 */
namespace MilaTro.Core.Models.DeviceOperation
{
	public abstract class RentaDexBaseResult
	{
		public abstract string ErrorCode { get; set; }
		public abstract string ErrorString { get; set; }
	}
}
