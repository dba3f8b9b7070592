using Android.Graphics.Drawables;
using MilaTro.Core.Models.Enums;
using System;

namespace MilaTro.Core.Utils.Interfaces
{
    /// <summary>
    /// Specific platform interface to handle app platform specific features. 
    /// </summary>
    public interface IPlatformSupport
    {
        #region Shared Properties

        /// <summary>
        /// In an Android app, this is a hardware dependant property
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// A serial for Android 8 and later, either read from the device or generated; callers must
        /// not assume it matches SerialNumber.
        /// </summary>
        string GetOrGenerateAndroidEightOrLaterBuildDotGetSerial { get; }
        #endregion

        /// <summary>
        /// Hardware model of the device.
        /// </summary>
        string HardwareModel { get; }

        /// <summary>
        /// Android package Id assigned by Google PlayStore.
        /// </summary>
        string PackageName { get; }

        /// <summary>
        /// Stores the firmware version to an Android Shared Preference
        /// </summary>
        /// <param name="version">Firmware version from RentaDexUtilities core (common platform assembly)</param>
        void WriteFirmwareVersionToSharedPreference(string productName, string version);

        /// <summary>
        /// Reads last known firmware version for product
        /// </summary>
        /// <param name="productName"></param>
        /// <returns></returns>
        string ReadFirmwareVersionFromSharedPreference(string productName);

        /// <summary>
        /// Saves the latest downloaded version of an app to IM.
        /// 
        /// It is used when the IM gets regenerated to check what the 
        /// last install/download was.
        /// </summary>
        void WriteLastSelectedProductVersionToSharedPreference(string productName, string packageVersion);

        /// <summary>
        /// Gets the last selected product version from TIM's preferences..
        /// 
        /// It is used when the IM gets regenerated to check what the 
        /// last install/download was.
        /// </summary>
        /// <param name="productName"></param>
        /// <returns></returns>
        string ReadLastSelectedProductVersionFromSharedPreference(string productName);

        /// <summary>
        /// Stores the serial number to an Android Shared Preference
        /// </summary>
        /// <param name="serialNumber">Serial number from device</param>
        void WriteSerialNumberToSharedPreference(string serialNumber);

        /// <summary>
        /// Gets serial (imei) number that was cached as a shared preference to sandbox
        /// </summary>
        /// <returns></returns>
        string ReadSerialNumberFromSharedPreference();

        /// <summary>
        /// Obtains the properly sized image for the supplied productName
        /// </summary>
        /// <param name="productName">product name that determines what image is return</param>
        /// <returns>
        /// reference to the image for the product or throws if unknown product
        /// </returns>
        Drawable GetDisplayImage(string productName);

        #region Android Specific Properties

        /// <summary>
        /// True if EULA has been displayed in this session of the application. This can 
        /// be used to stop accept scripts raising the EULA for each firmware download.
        /// </summary>
        bool WasEulaShown { get; set; }

        /// <summary>
        /// True if the device could have a receiver attached.
        /// </summary>
        bool DeviceCouldHaveReceiverAttached { get; }

        /// <summary>
        /// True if the device supports connections to a receiver.
        /// </summary>
        bool DeviceSupportsConnectionsToReceiver { get; }

        /// <summary>
        /// True if self update of the Installation Manager is disabled for this device.
        /// </summary>
        bool IMSelfUpdateDisabledForDevice { get; }

        /// <summary>
        /// Time at which licensing last ran.
        /// </summary>
        DateTime LastLicenseTime { get; set; }

        /// <summary>
        /// Set after licences are created, relinquished or otherwise changed, so product lists are
        /// reloaded rather than shown from stale state.
        /// </summary>
        bool RefreshRequiredAfterLicenseChanges { get; set; }

        /// <summary>
        /// True while the application is in the foreground.
        /// </summary>
        bool isApplicationInTheForeground { get; }

        /// <summary>
        /// Get, Set the the version string of this Install Manager executable 
        /// </summary>
        string CurrentPackageVersionString { get; set; }

        /// <summary>
        /// Checks whether the supplied permissions are granted.
        /// </summary>
        /// <param name="permissions">Permissions to check</param>
        /// <returns>True if the permissions are granted</returns>
        bool HasPermissions(string[] permissions);

        /// <summary>
        /// This flag determines for all Android apps if MB2 Receiver is attached 
        /// </summary>
        bool HasBuiltInMB2Receiver { get; set; }

        /// <summary>
        /// Platform specific support to work out if MB2 receiver is possible on device
        /// </summary>
        void CheckForMB2Receiver();

        /// <summary>
        /// Indicates that device running TIM has a custom serial number retriever.
        /// </summary>
        /// <returns>True if the device uses the custom serial number retriever</returns>
        bool UsesTDC600CustomSerialNumberRetriever();
        /// <summary>
        /// Settable flag alongside the TDC600 check; the two are kept apart because each device
        /// model reads its serial differently.
        /// </summary>
        bool UsesTDC650CustomSerialNumber { get; set; }

        /// <summary>
        /// Determines if the device has been certified for selling in Mainland China
        /// </summary>
        bool RequiresChineseEULA { get; }

        /// <summary>
        /// Key that is used for displaying to EULA to people of the required language. 
        /// This is not matched on 'culture' as Traditional Chinese has both zh-HK and zh-TW.
        /// </summary>
        string CultureEULAOverrideKey { get; }

        /// <summary>
        /// Get current Android brand.
        /// </summary>
        Brand CurrentIMFlavour { get; }

        /// <summary>
        /// Get/Set Update IM Brand. 
        /// </summary>
        Brand PreferredUpdateIMBrand { get; set; }

        /// <summary>
        /// Indicate if IM brand should be switched
        /// </summary>
        bool ShouldSwitchIMBrand { get; }

        /// <summary>
        /// Last product type selected in TIM
        /// </summary>
        DeviceType LastSelectedProductType { get; set; }

        /// <summary>
        /// Read &amp; Writes a shared preference to remember last settings
        /// </summary>
        /// <param name="configSetting">ShutdownDelay, PortNumber</param>
        /// <returns>Do the configuration ui options map to EstablishLocalConnection()</returns>
        bool LastConfigUISettingSelected(string configSetting);
        /// <summary>
        /// Writes the state that LastConfigUISettingSelected reads back, so both must use the same
        /// configSetting key for a value to survive a restart.
        /// </summary>
        void RecordConfigUISettingSelected(string configSetting, bool selectedState);

        /// <summary>
        /// True for the licensed build of the app: startup then reads the integrated receiver, or
        /// looks for a newer licensed build, before the product list opens.
        /// </summary>
        bool IsLicensedBuild { get; }

        /// <summary>
        /// True while the device has a network connection.
        /// </summary>
        bool IsNetworkAvailable { get; }

        // A Prisma device, which the app does not ask for the phone permission.
        bool IsPrisma();
        #endregion
    }
}
