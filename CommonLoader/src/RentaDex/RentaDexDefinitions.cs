/*
 * Numbers the error and status codes and maps each one to its display text. Both enums number
 * their members by position from 0, so TIMErrorRadioLicenseFileRFBand is 37 and
 * TIMStatusRadioUpdatingSettings is 16; inserting or reordering a member renumbers every later
 * one. Each of the 38 error codes and each of the 17 status codes has exactly one entry in its
 * dictionary.
 */
using System.Collections.Generic;

namespace RentaDex
{
    /// <summary>
    /// Codes and texts of the status and result XML. TIMErrorSuccess is 0: callers test "0".
    /// </summary>
    public static class RentaDexDefinitions
    {
        /// <summary>
        /// Unknown is 0 and therefore the default of an unset field; External is 1 and Battery 2.
        /// </summary>
        public enum PowerTypeEnum
        {
            Unknown,
            External,
            Battery,
        }

        /// <summary>
        /// Members after TIMErrorSuccess take consecutive values: TIMErrorCancelled 1,
        /// TIMErrorLogFailed 2, TIMErrorCOMportIsOpen 3.
        /// </summary>
        public enum TIMErrorCodeEnum
        {
            TIMErrorSuccess = 0,
            TIMErrorCancelled,
            TIMErrorLogFailed,
            TIMErrorCOMportIsOpen,
            TIMErrorConnectionFailed,
            /// <summary>
            /// TIMErrorCommunication is 5, TIMErrorNoReceiverDetected 6 and
            /// TIMErrorUnsupportedDevice 7.
            /// </summary>
            TIMErrorCommunication,
            TIMErrorNoReceiverDetected,
            TIMErrorUnsupportedDevice,
            /// <summary>
            /// The option codes run from 8 to 11.
            /// </summary>
            TIMErrorOptionsCheck,
            TIMErrorOptionsInstallation,
            TIMErrorOptionsNotInstalled,
            TIMErrorOptionsPasscodeLength,
            /// <summary>
            /// The firmware update codes run from 12 to 16: general failure, copy, temporary
            /// folder, no answer after the update and wrong file.
            /// </summary>
            TIMErrorUpdateFirmware,
            TIMErrorUpdateFirmwareCopy,
            TIMErrorUpdateFirmwareManageTempFolder,
            TIMErrorUpdateFirmwareNoAnswer,
            TIMErrorUpdateFirmwareWrongFile,
            /// <summary>
            /// Radio codes start here at 17; the Get codes follow as 22 to 25 and the Set codes as
            /// 26 to 30.
            /// </summary>
            TIMErrorRadioCommunication,
            TIMErrorRadioReceiverNotDetected,
            TIMErrorRadioReceiverNotSupported,
            TIMErrorRadioSettingsRead,
            TIMErrorRadioNotUpdatedCorrectly,
            TIMErrorRadioGetChannelSpacing,
            TIMErrorRadioGetChannelTable,
            TIMErrorRadioGetCountryCode,
            TIMErrorRadioGetPowerLevel,
            TIMErrorRadioSetChannelSpacing,
            TIMErrorRadioSetChannelTable,
            TIMErrorRadioSetCountryCode,
            TIMErrorRadioSetCurrentChannel,
            TIMErrorRadioSetPowerLevel,
            /// <summary>
            /// TIMErrorRadioResetChannelTable is 31.
            /// </summary>
            TIMErrorRadioResetChannelTable,
            /// <summary>
            /// The licence file codes run from 32 to 37; a member appended after 37 leaves every
            /// existing number as it is.
            /// </summary>
            TIMErrorRadioLicenseFileRead,
            TIMErrorRadioLicenseFileChannelSpacing,
            TIMErrorRadioLicenseFileCountryCode,
            TIMErrorRadioLicenseFileFrequency,
            TIMErrorRadioLicenseFilePowerLevel,
            TIMErrorRadioLicenseFileRFBand,
        }

        /// <summary>
        /// Status codes also count from 0: TIMStatusConnecting 0, TIMStatusFirmwareValidating 8,
        /// TIMStatusRadioUpdatingSettings 16.
        /// </summary>
        public enum TIMStatusCodeEnum
        {
            TIMStatusConnecting,
            TIMStatusRetrievingSysInfo,
            TIMStatusStockProduct,
            TIMStatusCancellingOperation,
            TIMStatusCancelIsNotAllowed,
            TIMStatusOptionsCheckingFormat,
            TIMStatusOptionsChecking,
            TIMStatusOptionsInstalling,
            TIMStatusFirmwareValidating,
            TIMStatusFirmwareBetaDetected,
            TIMStatusFirmwareCopying,
            TIMStatusFirmwareUpdating,
            TIMStatusFirmwareChecking,
            TIMStatusRadioLicenseFileReading,
            TIMStatusRadioSettingsReading,
            TIMStatusRadioCheckingSettings,
            TIMStatusRadioUpdatingSettings,
        }

        /// <summary>
        /// The collection initializer calls Add for each entry, so a repeated key throws
        /// ArgumentException while the class initializes, surfacing as TypeInitializationException
        /// on first use. An enum member without an entry makes TIMErrorString[code] throw
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<TIMErrorCodeEnum, string> TIMErrorString = new Dictionary<TIMErrorCodeEnum, string>
        {
            { TIMErrorCodeEnum.TIMErrorSuccess, "Success." },
            { TIMErrorCodeEnum.TIMErrorCancelled, "Operation cancelled." },
            { TIMErrorCodeEnum.TIMErrorLogFailed, "Fail to open the log file." },
            { TIMErrorCodeEnum.TIMErrorCOMportIsOpen, "The serial port is already open." },
            { TIMErrorCodeEnum.TIMErrorConnectionFailed, "Fail to connect to the receiver." },
            { TIMErrorCodeEnum.TIMErrorCommunication, "Communication with the receiver failed." },
            { TIMErrorCodeEnum.TIMErrorNoReceiverDetected, "No receiver detected." },
            { TIMErrorCodeEnum.TIMErrorUnsupportedDevice, "This receiver is not supported." },
            { TIMErrorCodeEnum.TIMErrorOptionsCheck, "Fail to check the option." },
            { TIMErrorCodeEnum.TIMErrorOptionsInstallation, "Fail to install the option." },
            { TIMErrorCodeEnum.TIMErrorOptionsNotInstalled, "The option is not installed." },
            { TIMErrorCodeEnum.TIMErrorOptionsPasscodeLength, "Wrong passcode length." },
            { TIMErrorCodeEnum.TIMErrorUpdateFirmware, "Fail to update the firmware." },
            { TIMErrorCodeEnum.TIMErrorUpdateFirmwareCopy, "Fail to copy the firmware to the receiver." },
            { TIMErrorCodeEnum.TIMErrorUpdateFirmwareManageTempFolder, "Fail to prepare the temporary folder." },
            { TIMErrorCodeEnum.TIMErrorUpdateFirmwareNoAnswer, "The receiver does not answer after the update." },
            { TIMErrorCodeEnum.TIMErrorUpdateFirmwareWrongFile, "Wrong firmware file." },
            { TIMErrorCodeEnum.TIMErrorRadioCommunication, "Communication with the radio failed." },
            { TIMErrorCodeEnum.TIMErrorRadioReceiverNotDetected, "No radio detected." },
            { TIMErrorCodeEnum.TIMErrorRadioReceiverNotSupported, "This radio is not supported." },
            { TIMErrorCodeEnum.TIMErrorRadioSettingsRead, "Fail to read the radio settings." },
            { TIMErrorCodeEnum.TIMErrorRadioNotUpdatedCorrectly, "The radio settings differ from the licence file." },
            { TIMErrorCodeEnum.TIMErrorRadioGetChannelSpacing, "Fail to read the channel spacing." },
            { TIMErrorCodeEnum.TIMErrorRadioGetChannelTable, "Fail to read the channel table." },
            { TIMErrorCodeEnum.TIMErrorRadioGetCountryCode, "Fail to read the country code." },
            { TIMErrorCodeEnum.TIMErrorRadioGetPowerLevel, "Fail to read the power level." },
            { TIMErrorCodeEnum.TIMErrorRadioSetChannelSpacing, "Fail to set the channel spacing." },
            { TIMErrorCodeEnum.TIMErrorRadioSetChannelTable, "Fail to set the channel table." },
            { TIMErrorCodeEnum.TIMErrorRadioSetCountryCode, "Fail to set the country code." },
            { TIMErrorCodeEnum.TIMErrorRadioSetCurrentChannel, "Fail to set the current channel." },
            { TIMErrorCodeEnum.TIMErrorRadioSetPowerLevel, "Fail to set the power level." },
            { TIMErrorCodeEnum.TIMErrorRadioResetChannelTable, "Fail to reset the channel table." },
            { TIMErrorCodeEnum.TIMErrorRadioLicenseFileRead, "Fail to read the radio licence file." },
            { TIMErrorCodeEnum.TIMErrorRadioLicenseFileChannelSpacing, "Wrong channel spacing in the radio licence file." },
            { TIMErrorCodeEnum.TIMErrorRadioLicenseFileCountryCode, "Wrong country code in the radio licence file." },
            { TIMErrorCodeEnum.TIMErrorRadioLicenseFileFrequency, "Wrong frequency in the radio licence file." },
            { TIMErrorCodeEnum.TIMErrorRadioLicenseFilePowerLevel, "Wrong power level in the radio licence file." },
            { TIMErrorCodeEnum.TIMErrorRadioLicenseFileRFBand, "Wrong RF band in the radio licence file." },
        };

        /// <summary>
        /// Same rules as TIMErrorString: one entry per status member, and a missing one throws
        /// KeyNotFoundException on lookup. Only the field is readonly; entries can still be added
        /// or replaced at run time.
        /// </summary>
        public static readonly Dictionary<TIMStatusCodeEnum, string> TIMStatusString = new Dictionary<TIMStatusCodeEnum, string>
        {
            { TIMStatusCodeEnum.TIMStatusConnecting, "Detecting receiver..." },
            { TIMStatusCodeEnum.TIMStatusRetrievingSysInfo, "Getting receiver info..." },
            { TIMStatusCodeEnum.TIMStatusStockProduct, "This is a STOCK product." },
            { TIMStatusCodeEnum.TIMStatusCancellingOperation, "Cancelling operation..." },
            { TIMStatusCodeEnum.TIMStatusCancelIsNotAllowed, "Cancel is not allowed." },
            { TIMStatusCodeEnum.TIMStatusOptionsCheckingFormat, "Checking the passcode format..." },
            { TIMStatusCodeEnum.TIMStatusOptionsChecking, "Checking the option into the receiver..." },
            { TIMStatusCodeEnum.TIMStatusOptionsInstalling, "Installing the option..." },
            { TIMStatusCodeEnum.TIMStatusFirmwareValidating, "Validating the receiver firmware..." },
            { TIMStatusCodeEnum.TIMStatusFirmwareBetaDetected, "Be careful, validity of this BETA version is 3 months." },
            { TIMStatusCodeEnum.TIMStatusFirmwareCopying, "Copying the receiver firmware..." },
            { TIMStatusCodeEnum.TIMStatusFirmwareUpdating, "Firmware updating..." },
            { TIMStatusCodeEnum.TIMStatusFirmwareChecking, "Firmware update checking..." },
            { TIMStatusCodeEnum.TIMStatusRadioLicenseFileReading, "Parsing the radio license file..." },
            { TIMStatusCodeEnum.TIMStatusRadioSettingsReading, "Reading the radio receiver settings..." },
            { TIMStatusCodeEnum.TIMStatusRadioCheckingSettings, "Checking the values..." },
            { TIMStatusCodeEnum.TIMStatusRadioUpdatingSettings, "Updating the radio configuration..." },
        };
    }
}
