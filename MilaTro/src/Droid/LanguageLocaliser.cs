/*
 * Serves the app's user-facing texts from Android string resources of the current application
 * context, and three service addresses from the asset settings that LicenseFolders reads. Every
 * property does a fresh lookup on each read, with nothing cached, so the text follows the
 * context's resources at that moment. Properties resolve their ids at build time through the
 * generated Resource.String class, while Localise finds a resource by its name at run time.
 */
using Android.App;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices;

namespace MilaTro.Droid
{
    // The app's texts are its string resources, one per member; the server addresses come from the assets' settings.
    public class LanguageLocaliser : ILanguageLocaliser
    {
        /// <summary>
        /// Resources.GetString throws Resources.NotFoundException for an id with no string
        /// resource; no fallback text is given.
        /// </summary>
        private static string Text(int id) => Application.Context.Resources.GetString(id);

        /// <summary>
        /// Each property reads the resource of the same name, because Resource.String members are
        /// generated from the string resources; a removed resource breaks the build at its property
        /// rather than at run time.
        /// </summary>
        public string GettingListOfAvailableProducts => Text(Resource.String.GettingListOfAvailableProducts);
        public string GettingLicenseFile => Text(Resource.String.GettingLicenseFile);
        public string GettingListOfAvailableVersions => Text(Resource.String.GettingListOfAvailableVersions);
        public string DownloadingFile => Text(Resource.String.DownloadingFile);
        public string InstallingFile => Text(Resource.String.InstallingFile);
        public string SelectingVersion => Text(Resource.String.SelectingVersion);
        public string GettingServerInformation => Text(Resource.String.GettingServerInformation);
        /// <summary>
        /// Renaming a property changes nothing in the resources, but renaming a resource means
        /// changing its Resource.String reference here too.
        /// </summary>
        public string AddLicense => Text(Resource.String.AddLicense);
        public string DownloadFailed => Text(Resource.String.DownloadFailed);
        public string XmlParserError => Text(Resource.String.XmlParserError);
        public string InternetError => Text(Resource.String.InternetError);
        public string ThereWasAProblemDownloading => Text(Resource.String.ThereWasAProblemDownloading);
        public string ThereWasAProblemEstablishingTrustedConnection => Text(Resource.String.ThereWasAProblemEstablishingTrustedConnection);
        public string YourDeviceIsUpToDate => Text(Resource.String.YourDeviceIsUpToDate);
        public string InstallUpdates => Text(Resource.String.InstallUpdates);
        public string UpdateOfYourDeviceFailed => Text(Resource.String.UpdateOfYourDeviceFailed);
        public string FileCorrupted => Text(Resource.String.FileCorrupted);
        public string UserValidationFailed => Text(Resource.String.UserValidationFailed);
        public string TIDSignIn => Text(Resource.String.TIDSignIn);
        public string TIDSignInFailed => Text(Resource.String.TIDSignInFailed);
        public string LoginToListLicensesToRelinquish => Text(Resource.String.LoginToListLicensesToRelinquish);
        public string NoLicensesSelected => Text(Resource.String.NoLicensesSelected);
        public string NoLicensesAreAbleToBeRelinquishedViaTIM => Text(Resource.String.NoLicensesAreAbleToBeRelinquishedViaTIM);
        public string SoftwareLicensesHaveBeenRelinquished => Text(Resource.String.SoftwareLicensesHaveBeenRelinquished);
        public string SigningIn => Text(Resource.String.SigningIn);
        public string GettingListOfLicenses => Text(Resource.String.GettingListOfLicenses);
        public string RelinquishLicenses => Text(Resource.String.RelinquishLicenses);
        public string RelinquishingLicenses => Text(Resource.String.RelinquishingLicenses);
        /// <summary>
        /// AppFlavour and EulaVersion are read like any other text, so their values come from the
        /// string resources and follow any per-language resource folders.
        /// </summary>
        public string AppFlavour => Text(Resource.String.AppFlavour);
        public string EulaVersion => Text(Resource.String.EulaVersion);
        public string IMNeedsUpdating => Text(Resource.String.IMNeedsUpdating);
        public string ApplicationName => Text(Resource.String.ApplicationName);
        public string Attention => Text(Resource.String.Attention);
        public string EnsuringTAIMUpToDate => Text(Resource.String.EnsuringTAIMUpToDate);
        public string LicensedIMVersionAvailable => Text(Resource.String.LicensedIMVersionAvailable);
        public string YourDeviceIsNotSupportedThisApplicationWillNowClose => Text(Resource.String.YourDeviceIsNotSupportedThisApplicationWillNowClose);
        /// <summary>
        /// HomeURL and IMHelpURL come from string resources, unlike the three server addresses at
        /// the end, which come from the servers.properties asset.
        /// </summary>
        public string HomeURL => Text(Resource.String.HomeURL);
        public string IMHelpURL => Text(Resource.String.IMHelpURL);
        public string SoftkeyCancel => Text(Resource.String.SoftkeyCancel);
        public string ActivatingLicensesAndWarranties => Text(Resource.String.ActivatingLicensesAndWarranties);
        public string ConnectingToReceiver => Text(Resource.String.ConnectingToReceiver);
        public string NotInstalled => Text(Resource.String.NotInstalled);
        public string AboutToActivateWarrantiesWarning => Text(Resource.String.AboutToActivateWarrantiesWarning);
        public string Warning => Text(Resource.String.Warning);
        public string Error => Text(Resource.String.Error);
        public string UnableToGetValidLicenseFileForDevice => Text(Resource.String.UnableToGetValidLicenseFileForDevice);
        public string UnableToRetrieveLicenseFile => Text(Resource.String.UnableToRetrieveLicenseFile);
        public string YouAreAboutToInstallAnAndroidPackage => Text(Resource.String.YouAreAboutToInstallAnAndroidPackage);
        public string PressOpenAfterInstallingApplicationToCompleteLicensing => Text(Resource.String.PressOpenAfterInstallingApplicationToCompleteLicensing);
        public string MissingPermission => Text(Resource.String.MissingPermission);
        public string YouMustAllowTIMPhonePermissions => Text(Resource.String.YouMustAllowTIMPhonePermissions);
        public string Success => Text(Resource.String.Success);
        public string LicenseValidationSuccess => Text(Resource.String.LicenseValidationSuccess);
        public string ANewerVersionIsAlreadyInstalled => Text(Resource.String.ANewerVersionIsAlreadyInstalled);
        public string AnOldVersionIsInstalledAndMustBeManuallyUninstalled => Text(Resource.String.AnOldVersionIsInstalledAndMustBeManuallyUninstalled);
        public string DeviceIsNotLicensedForAnyProducts => Text(Resource.String.DeviceIsNotLicensedForAnyProducts);
        public string CreateDemoLicenses => Text(Resource.String.CreateDemoLicenses);
        public string ThisDeviceIsNotLicensedForProduct => Text(Resource.String.ThisDeviceIsNotLicensedForProduct);
        /// <summary>
        /// However long the property name, the resource name must equal it exactly, case included.
        /// </summary>
        public string IfYouExpectThisDeviceToAlreadyBeLicensedForProductContactBrimetoDistributor => Text(Resource.String.IfYouExpectThisDeviceToAlreadyBeLicensedForProductContactBrimetoDistributor);
        public string IfYouWantToInstallADemonstrationVersionOfProduct => Text(Resource.String.IfYouWantToInstallADemonstrationVersionOfProduct);
        public string OnceYouAreSignedInYouCanCreateADemoLicense => Text(Resource.String.OnceYouAreSignedInYouCanCreateADemoLicense);
        public string AndroidDemoLicensesAreFullyFunctional => Text(Resource.String.AndroidDemoLicensesAreFullyFunctional);
        public string CreatingLicenses => Text(Resource.String.CreatingLicenses);
        public string LicenseCreationSucceeded => Text(Resource.String.LicenseCreationSucceeded);
        public string AMinimumReceiverFirmwareVersionNeedsToBeInstalled => Text(Resource.String.AMinimumReceiverFirmwareVersionNeedsToBeInstalled);
        public string DeleteDemonstrationLicensesToEnableSubscriptions => Text(Resource.String.DeleteDemonstrationLicensesToEnableSubscriptions);
        public string CheckingOptions => Text(Resource.String.CheckingOptions);
        public string AllFilesAccessMessage => Text(Resource.String.AllFilesAccessMessage);
        public string NoLanguageSelectedWarning => Text(Resource.String.NoLanguageSelectedWarning);
        public string UserCanceledLoginMsg => Text(Resource.String.UserCanceledLoginMsg);

        /// <summary>
        /// Finds the id by name among this package's string resources, e.g. Localise("Warning")
        /// gives the same text as Warning; an unknown key makes GetIdentifier return 0, and
        /// GetString(0) then throws Resources.NotFoundException.
        /// </summary>
        public string Localise(string key) => Text(Application.Context.Resources.GetIdentifier(key, "string", Application.Context.PackageName));

        /// <summary>
        /// These are asset settings, not resources: the first call of any of the three may read
        /// servers.properties, and a key absent from it throws KeyNotFoundException.
        /// </summary>
        public string GetWebActivationServiceUrl() => LicenseFolders.Setting("GetWebActivationServiceUrl");

        /// <summary>
        /// Same lookup under its own key, which equals the method name.
        /// </summary>
        public string GetLicensingServerURI() => LicenseFolders.Setting("GetLicensingServerURI");

        /// <summary>
        /// Same lookup again; editing the asset's key without this string makes the call throw.
        /// </summary>
        public string GetExternalAppLicensesUrl() => LicenseFolders.Setting("GetExternalAppLicensesUrl");
    }
}
