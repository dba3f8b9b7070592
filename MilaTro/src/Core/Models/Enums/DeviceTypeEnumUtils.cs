using System;
namespace MilaTro.Core.Models.Enums
{
	/// <summary>
	/// A class for converting Device type as String to a DeviceType enum 
	/// and vice versa.
	/// </summary>
	public class DeviceTypeEnumUtils
	{
		/// <summary>
		/// Every value except DEVICE_TYPE_RECEIVER maps to "Controller".
		/// </summary>
		public static string DeviceTypeAsString (DeviceType deviceType)
		{
			if (deviceType == DeviceType.DEVICE_TYPE_RECEIVER)
				return "Receiver";
			return "Controller";
		}
		public static DeviceType DeviceTypeStringToEnum (string deviceTypeStr)
		{
			// Only the exact text "Receiver" gives the receiver type. Null, empty, other case or
			// unknown text all give the controller type.
			if (deviceTypeStr == "Controller" || deviceTypeStr != "Receiver")
				return DeviceType.DEVICE_TYPE_CONTROLLER;
			return DeviceType.DEVICE_TYPE_RECEIVER;
		}
	}
}
