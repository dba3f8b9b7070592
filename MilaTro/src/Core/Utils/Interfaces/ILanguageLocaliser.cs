/*
 * Declares the contract that UI code uses to fetch user-facing text and server addresses without
 * knowing the language or platform behind them. Most members are get-only string properties, one
 * per message, title, button label or URL, so callers can read the text but cannot change it
 * through this interface. Localise gives the same kind of lookup by key for text that has no
 * property of its own. Three methods return web addresses. No member depends on another, so they
 * can be called in any order.
 */
namespace MilaTro.Core.Utils.Interfaces
{
    /// <summary>
    /// Specific DeviceUIManager interface to handle localisation of 
    /// strings.
    /// </summary>
    public interface ILanguageLocaliser
    {
        /// <summary>
        /// Each property returns a finished string and takes no parameters, so any value that must
        /// appear inside the text has to be joined on by the caller.
        /// </summary>
        string GettingListOfAvailableProducts
        {
            get;
        }

        string GettingLicenseFile
        {
            get;
        }

        string GettingListOfAvailableVersions
        {
            get;
        }

        string DownloadingFile
        {
            get;
        }

        string InstallingFile
        {
            get;
        }

        string SelectingVersion
        {
            get;
        }

        string GettingServerInformation
        {
            get;
        }

        string AddLicense
        {
            get;
        }

        /// <summary>
        /// Failure texts are only strings and carry no error code, so the caller decides which one
        /// matches the failure it saw.
        /// </summary>
        string DownloadFailed
        {
            get;
        }

        string XmlParserError
        {
            get;
        }

        string InternetError
        {
            get;
        }

        string ThereWasAProblemDownloading
        {
            get;
        }

        string ThereWasAProblemEstablishingTrustedConnection
        {
            get;
        }

        string YourDeviceIsUpToDate
        {
            get;
        }

        string InstallUpdates
        {
            get;
        }

        string UpdateOfYourDeviceFailed
        {
            get;
        }

        string FileCorrupted
        {
            get;
        }

        string UserValidationFailed
        {
            get;
        }

        /// <summary>
        /// The sign-in texts are split into separate properties for starting, failing and
        /// cancelling, so each outcome can show its own message.
        /// </summary>
        string TIDSignIn
        {
            get;
        }

        string TIDSignInFailed
        {
            get;
        }

        string LoginToListLicensesToRelinquish
        {
            get;
        }

        string NoLicensesSelected
        {
            get;
        }

        string NoLicensesAreAbleToBeRelinquishedViaTIM
        {
            get;
        }

        string SoftwareLicensesHaveBeenRelinquished
        {
            get;
        }

        string SigningIn
        {
            get;
        }

        string GettingListOfLicenses
        {
            get;
        }

        string RelinquishLicenses
        {
            get;
        }

        string RelinquishingLicenses
        {
            get;
        }

        /// <summary>
        /// AppFlavour and EulaVersion are get-only strings like the messages, so a caller reads
        /// them here and parses them if it needs anything other than text.
        /// </summary>
        string AppFlavour
        {
            get;
        }

        string EulaVersion
        {
            get;
        }

        string IMNeedsUpdating
        {
            get;
        }

        string ApplicationName
        {
            get;
        }

        string Attention
        {
            get;
        }

        string EnsuringTAIMUpToDate
        {
            get;
        }

        string LicensedIMVersionAvailable
        {
            get;
        }

        string YourDeviceIsNotSupportedThisApplicationWillNowClose
        {
            get;
        }

        /// <summary>
        /// HomeURL and IMHelpURL come back as strings rather than Uri values, so callers must build
        /// or check the address themselves. No trailing '/' is promised for them, unlike the server
        /// addresses at the end.
        /// </summary>
        string HomeURL
        {
            get;
        }

        string IMHelpURL
        {
            get;
        }

        string SoftkeyCancel
        {
            get;
        }

        string ActivatingLicensesAndWarranties
        {
            get;
        }

        string ConnectingToReceiver
        {
            get;
        }

        string NotInstalled
        {
            get;
        }

        string AboutToActivateWarrantiesWarning
        {
            get;
        }

        string Warning
        {
            get;
        }

        string Error
        {
            get;
        }

        string UnableToGetValidLicenseFileForDevice
        {
            get;
        }

        string UnableToRetrieveLicenseFile
        {
            get;
        }

        string YouAreAboutToInstallAnAndroidPackage
        {
            get;
        }

        string PressOpenAfterInstallingApplicationToCompleteLicensing
        {
            get;
        }

        string MissingPermission
        {
            get;
        }

        string YouMustAllowTIMPhonePermissions
        {
            get;
        }

        string Success
        {
            get;
        }

        string LicenseValidationSuccess
        {
            get;
        }

        string ANewerVersionIsAlreadyInstalled
        {
            get;
        }

        string AnOldVersionIsInstalledAndMustBeManuallyUninstalled
        {
            get;
        }

        string DeviceIsNotLicensedForAnyProducts
        {
            get;
        }

        string CreateDemoLicenses
        {
            get;
        }

        /// <summary>
        /// The text takes no product argument, so naming the product is left to the implementation
        /// or to a caller that joins strings.
        /// </summary>
        string ThisDeviceIsNotLicensedForProduct
        {
            get;
        }

        string IfYouExpectThisDeviceToAlreadyBeLicensedForProductContactBrimetoDistributor
        {
            get;
        }

        string IfYouWantToInstallADemonstrationVersionOfProduct
        {
            get;
        }

        string OnceYouAreSignedInYouCanCreateADemoLicense
        {
            get;
        }

        string AndroidDemoLicensesAreFullyFunctional
        {
            get;
        }

        string CreatingLicenses
        {
            get;
        }

        string LicenseCreationSucceeded
        {
            get;
        }

        string AMinimumReceiverFirmwareVersionNeedsToBeInstalled
        {
            get;
        }

        string DeleteDemonstrationLicensesToEnableSubscriptions
        {
            get;
        }

        string CheckingOptions
        {
            get;
        }

        string AllFilesAccessMessage
        {
            get;
        }

        string NoLanguageSelectedWarning
        {
            get;
        }

        /// <summary>
        /// This is the last property. The members after it are methods, which take a key or produce
        /// an address on each call instead of exposing a fixed value.
        /// </summary>
        string UserCanceledLoginMsg
        {
            get;
        }

        /// <summary>
        /// Text of the string resource with this key.
        /// </summary>
        string Localise(string key);

        /// <summary>
        /// Base URLs (ending in '/') of the activation and licensing servers.
        /// </summary>
        string GetWebActivationServiceUrl();

        /// <summary>
        /// The summary above says this address ends in '/', so a path added to it should not start
        /// with another '/' or the URL would contain '//'.
        /// </summary>
        string GetLicensingServerURI();

        // The page listing the licences of the external apps the app uses.
        string GetExternalAppLicensesUrl();
    }
}
