/*
 * Describes an operation against a device that reports through assignable callbacks as well as
 * return values: progress as an integer, and status and result as caller-chosen class types. Its
 * methods check and set radio configuration, update receiver firmware, check for and set options,
 * fetch receiver info and cancel the operation; most take a log file path.
 */
namespace MilaTro.Core.DeviceManagement.Interfaces
{
    using System;
    using System.Threading.Tasks;

    public interface IDeviceOperation<TStatusInfo, TResultInfo> where TStatusInfo : class where TResultInfo : class
    {
        Action<int> ProgressCallback { get; set; }

        Action<TStatusInfo> StatusCallback { get; set; }

        Action<TResultInfo> ResultCallback { get; set; }

        bool IsRadioUpdated(string filePath, string fileName, string logFilePath);

        bool SetRadioConfig(string filePath, string fileName, string logFilePath);

        Task<bool> UpdateReceiverFirmware(string filePath, string fileName, string logFilePath);

        Task<bool> IsOptionInstalled(string passcode, string optonKeyName, string logFilePath);

        Task<bool> GetReceiverInfo(string connectionString, string logFilePath);

        bool CancelOperation();

        Task<bool> SetOption(string passcode, string logFilePath);
    }
}
