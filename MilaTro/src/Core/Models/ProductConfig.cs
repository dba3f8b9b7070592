using System.Linq;

namespace MilaTro.Core.Models
{
    public class ProductConfig
    {
        public string PackageProductDescription;
        /// <summary>
        /// If the server does not provide a registration URL then the product can provide one here
        /// </summary>
        public string DefaultRegistrationProductName;

        public bool RemoveBuildNumbersFromDisplay;
        /// <summary>
        /// The package name in the get folders XML is the product description if this flag is set. The product description read from device is not hidden so that products can be validated 
        /// </summary>
        public bool RemovePackageNameFromInternalDisplay;
        /// <summary>
        /// Firmware that can be installed on multiple devices before being started
        /// Then a user can launch another product on the same device
        /// </summary>
        public bool ProductIsFirmware;
        /// <summary>
        /// Indicates if the product supports files downloaded from internet that are not included in the core product package
        /// </summary>
        public bool ProductSupportsInstallingAdditionalData;

        /// <summary>
        /// Indicates if product details are shown if a device is not licensed in TIM
        /// </summary>
        public bool DeviceMustBeLicensedToSeeProductDetails;
        public bool ProductRequiresAllFilesAccessPermission;
        /// <summary>
        /// If supported one can license only Access or only TopoLT or only MatrixOffice etc.
        /// </summary>
        public bool OptionalLicensesSupported;
        /// <summary>
        /// Only Siteworks has multiple device tabs but is the most significant product so set here rather than in the device info objects
        /// </summary>
        public bool AddReceiverLicenseTabSupported;
        /// <summary>
        /// Not possible to claim license via server
        /// </summary>
        public bool RelinquishLicensesSupported;

        /// <summary>
        /// Pipe delimited file type names, no spaces, see Device enum in TIM TIMUtilitiesLibrary.UserDevices.Devices
        /// </summary>
        public string SupportedPlatformsForCreatingCustomerDemos;
        /// <summary>
        /// Enables the button to create a demo license package that can be copied to the device
        /// </summary>
        public bool CreateCustomerDemoSupported;
        /// <summary>
        /// Claim demo is like "Claim Unused demos with Receivers", they work by adding support files, which does not resdult in adding any files to critical folders (since no version file)
        /// </summary>
        public bool DisableInstallTabForClaimDemo;
        // The licence tabs page leaves out the extra tabs, or only the release tab, when set; no product sets them.
        public bool AdditionalTabsHidden, RelinquishTabHidden;
        public bool IssueAPKLoadWarning;
        public bool DeviceTabSupported;
        /// <summary>
        /// The demo license that is installed by default and used to populate the IM and license manager with expiry dates
        /// </summary>
        public string ProductDemoLicenseName;
        public string ReleaseNotesURL;
        /// <summary>
        /// Registration URL
        /// </summary>
        public string RegistrationURL;
        /// <summary>
        /// Only used when building registration URL
        /// </summary>
        public string RegistrationSystemVersionString;
        /// <summary>
        /// Only used when building registration URL
        /// </summary>
        public string RegistrationProductNameString;
        public System.Collections.Generic.List<string> RegistrationModuleList = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Enables the button to download the latest product files of this product from TMs
        /// </summary>
        public bool ProductHasDownloadButton;
        public string ProductDownloadURL;
        /// <summary>
        /// Enables an auxiliary tab to access a IMSetting form as well as the License tab
        /// </summary>
        public bool ProductHasIMSettingsForm;
        /// <summary>
        /// Indicates if the current device is licensed for this product
        /// </summary>
        public bool IsLicensedForProduct;
        /// <summary>
        /// Determines if we show a warning about not having Language packs for supported languages
        /// </summary>
        public bool DoLanguagePackCheck;
        /// <summary>
        /// For all devices that are not a Brimeto product
        /// This is a string that contains the licenses that should be checked to generically license s device for a product
        /// This is like the development license which allows all products to be installed
        /// </summary>
        public string LicensesToCheckForGenericAndroidHardwareOverride;
        /// <summary>
        /// For all devices that are not a Brimeto product
        /// This is a string for the license name to check for android BYOD devices
        /// This overrides the selective android hardware device license used for Brimeto devices
        /// </summary>
        public string LicensesToCheckForAndroidBYODDeviceOverride;
        /// <summary>
        /// For GMs, only the first license found is applied and not all
        /// </summary>
        public System.Collections.Generic.List<string> LicenseNamesToCheckForDemoSystem = new System.Collections.Generic.List<string>();
        /// <summary>
        /// For GMs, only the first license found is applied and not all
        /// </summary>
        public System.Collections.Generic.List<string> LicenseNamesToCheckForSubscriptions = new System.Collections.Generic.List<string>();
        public System.Collections.Generic.List<string> LicenseNamesToCheckForRequiringPreInstallCompleteLicensingMessage = new System.Collections.Generic.List<string>();

        /// <summary>
        /// For MB2 devices like the FM5
        /// </summary>
        public string MinimumMB2FirmwareVersionRequired;

        // Used for devices that need a somewhat empty 'L:\' drive to install VERSION and other files that are always in L:\
        public uint RecommendedMinimumTempFolderAvailableSpaceGB =2;

        /// <summary>
        /// Re-set to true on every initialisation, and only "Voyager" turns it off.
        /// </summary>
        public bool ExpandTreeNodesByDefault = true;

        public System.Collections.Generic.List<string> HardwareForProductSubscriptionsOnly = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Resets every field to its common default before applying product overrides. The reset is
        /// needed because the same instance may be re-initialised for another product, and the
        /// lists would otherwise keep earlier entries. PackageProductDescription and
        /// DefaultRegistrationProductName are not reset here, and DefaultRegistrationProductName is
        /// only ever set, for "hcc".
        /// </summary>
        public void InitialiseProductConfig(Product productEntry)
        {
            string productKey;

            // Common defaults that should apply to all products so we only need an override if the product requires something different to the default
            {
                RemoveBuildNumbersFromDisplay = true;
                RemovePackageNameFromInternalDisplay = false;
                ProductIsFirmware = false;
                ProductSupportsInstallingAdditionalData = false;
                DeviceMustBeLicensedToSeeProductDetails = false;
                ProductRequiresAllFilesAccessPermission = false;
                OptionalLicensesSupported = false;
                AddReceiverLicenseTabSupported = false;
                RelinquishLicensesSupported = false;
                SupportedPlatformsForCreatingCustomerDemos = null;
                CreateCustomerDemoSupported = false;
                DisableInstallTabForClaimDemo = false;
                IssueAPKLoadWarning = false;
                DeviceTabSupported = false;
                ExpandTreeNodesByDefault = true;
                ProductDemoLicenseName = null;
                ReleaseNotesURL = null;
                RegistrationURL = null;
                RegistrationSystemVersionString = null;
                RegistrationProductNameString = null;
                RegistrationModuleList.Clear();
                ProductHasDownloadButton = false;
                ProductDownloadURL = null;
                ProductHasIMSettingsForm = false;
                // This is evaluated once per initialisation, so it reflects licensing at that
                // moment. Call this method again after the device licence changes.
                IsLicensedForProduct = TIMService.CurrentDeviceFeatures.CurrentDevice.IsThisDeviceLicensedForProduct(productEntry);
                DoLanguagePackCheck = false;
                LicensesToCheckForGenericAndroidHardwareOverride = null;
                LicensesToCheckForAndroidBYODDeviceOverride = null;
                LicenseNamesToCheckForDemoSystem.Clear();
                LicenseNamesToCheckForSubscriptions.Clear();
                LicenseNamesToCheckForRequiringPreInstallCompleteLicensingMessage.Clear();
                MinimumMB2FirmwareVersionRequired = null;
                HardwareForProductSubscriptionsOnly.Clear();
            }


            // A null productEntry gives a null key and ShortName, so only the default
            // release-notes URL applies. The licensing call above still receives the null entry.
            productKey = productEntry?.Key;

            // Key and ShortName are switched independently. The ShortName switch runs second and
            // can override the ReleaseNotesURL chosen here, as the usmc cases do by clearing it.
            switch (productKey)
            {
                case "ag":
                    ReleaseNotesURL = "http://www.vendor.example/agriculture/WM-Topo.aspx";
                    break;

                case "hcc":
                    // Bracketed tokens such as [ProductKey] are left as literal placeholders in
                    // the URL, to be substituted wherever the URL is used.
                    ReleaseNotesURL = "https://documentation.service.example/?product=[ProductKey]&version=[PackageVersion]&hardware=[DeviceHardware]";
                    RegistrationURL = "http://www.vendor.example/register-hcc-software/default.aspx?pn=[ProductName]&sn=[SerialNumber]&ver=[Version]&type=[Device]&modules=[Modules]";
                    DefaultRegistrationProductName = "Brimeto SCS900 Site Controller Software";
                    break;
                case "bc":
                    ReleaseNotesURL = "https://documentation.service.example/?product=[ProductKey]&version=[PackageVersion]&hardware=[DeviceHardware]";
                    RegistrationURL = "http://www.vendor.example/register-tfl/default.aspx?serial=[SerialNumber]&version=[Version]&product=[ProductName]";
                    break;
                case "tes":
                    ReleaseNotesURL = "http://www.vendor.example/environmental-solutions/";
                    break;
                default:
                    ReleaseNotesURL = "https://documentation.service.example/?product=[ProductKey]&version=[PackageVersion]&hardware=[DeviceHardware]";
                    break;
            }

            var productShortName = productEntry?.Key;
            if (productShortName != null)
            {
                switch (productShortName)
                {
                    case "AerialImaging":
                        OptionalLicensesSupported = true;
                        break;
                    case "Groundworks":
                    case "dps900":
                        RelinquishLicensesSupported = true;
                        break;
                    case "Siteworks":
                    case "AndroidSiteworks":
                        // The demo flags are complementary. When the entry flag is set, relinquish
                        // is allowed only on a licensed device, while demo creation is allowed
                        // only on an unlicensed one. When the flag is not set, relinquish is
                        // always allowed and demo creation never is.
                        RelinquishLicensesSupported = !productEntry.IsDemoProduct || TIMService.CurrentDeviceFeatures.CurrentDevice.IsThisDeviceLicensedForProduct(productEntry);
                        // Order matters for IsDemoLicensedProduct, which takes the first name
                        // found with an expiry date.
                        LicenseNamesToCheckForDemoSystem.Add("SCS900 v3.0");
                        LicenseNamesToCheckForDemoSystem.Add("Siteworks Demo");
                        LicenseNamesToCheckForDemoSystem.Add("Siteworks SE");
                        ProductDemoLicenseName = "Siteworks Demo";
                        LicenseNamesToCheckForRequiringPreInstallCompleteLicensingMessage.Add("Siteworks TPaaS Core");
                        LicenseNamesToCheckForRequiringPreInstallCompleteLicensingMessage.Add("Siteworks Demo");
                        LicenseNamesToCheckForRequiringPreInstallCompleteLicensingMessage.Add("Siteworks Subscription Installation");
                        // A leading '!' marks an exclusion for
                        // IsLicensedRequiringPreInstallCompleteLicensingMessage. It is not part of
                        // the licence name.
                        LicenseNamesToCheckForRequiringPreInstallCompleteLicensingMessage.Add("!SCS900 v3.0");
                        LicenseNamesToCheckForRequiringPreInstallCompleteLicensingMessage.Add("!Siteworks SE");
                        SupportedPlatformsForCreatingCustomerDemos = "TSC5|RANGER 5|TCU5|TDC600|TDC600_2|TDC6|MOBILEMAPPER60|MOBILEMAPPER60_2|MOBILEMAPPER6";
                        CreateCustomerDemoSupported = productEntry.IsDemoProduct && !TIMService.CurrentDeviceFeatures.CurrentDevice.IsThisDeviceLicensedForProduct(productEntry);
                        RemoveBuildNumbersFromDisplay = false;
                        break;
                    case "siteworkssetupandroid":
                        RemovePackageNameFromInternalDisplay = true;
                        break;
                    case "SPReceiver":
                    case "Receiver":
                        ProductIsFirmware = true;
                        DeviceMustBeLicensedToSeeProductDetails = true;
                        DeviceTabSupported = true;
                        // Both receiver short names share these settings, but only "SPReceiver"
                        // gets the receiver licence tab.
                        AddReceiverLicenseTabSupported = productShortName == "SPReceiver";
                        break;
                    // Used when installing Brimeto FieldLink / Floodlight but original packages not in android package format
                    // So are not shown to users but can be defined on server
                    case "brimetofieldlink":
                    case "taim":
                        break;
                    case "epirochns":
                    case "epirochns2":
                        // Explicitly false, which is the same as the default set above.
                        RelinquishLicensesSupported = false;
                        break;
                    case "spectraorigin":
                        ProductRequiresAllFilesAccessPermission = true;
                        OptionalLicensesSupported = !productEntry.IsDemoProduct || TIMService.CurrentDeviceFeatures.CurrentDevice.IsThisDeviceLicensedForProduct(productEntry);
                        RelinquishLicensesSupported = !productEntry.IsDemoProduct || TIMService.CurrentDeviceFeatures.CurrentDevice.IsThisDeviceLicensedForProduct(productEntry);
                        CreateCustomerDemoSupported = productEntry.IsDemoProduct && !TIMService.CurrentDeviceFeatures.CurrentDevice.IsThisDeviceLicensedForProduct(productEntry);
                        LicenseNamesToCheckForDemoSystem.Add("Spectra Geospatial Origin Base");
                        LicenseNamesToCheckForDemoSystem.Add("Spectra Geospatial Origin Demo");
                        LicenseNamesToCheckForSubscriptions.Add("Spectra Geospatial Origin Subscription Installation");
                        ProductDemoLicenseName = "Spectra Geospatial Origin Demo";
                        ProductHasIMSettingsForm = true;
                        ProductSupportsInstallingAdditionalData = true;
                        DoLanguagePackCheck = true;
                        // The licence names are joined with '|', with spaces kept inside each
                        // name, so any split must use '|' alone.
                        LicensesToCheckForGenericAndroidHardwareOverride = "Development License - Geospatial" + "|" + "Review License - Geospatial" + "|" + "Beta Spectra Origin License";
                        LicensesToCheckForAndroidBYODDeviceOverride = "Android BYOD Device";
                        HardwareForProductSubscriptionsOnly.Add("SM-A53");
                        HardwareForProductSubscriptionsOnly.Add("MOTO G82");
                        HardwareForProductSubscriptionsOnly.Add("SM-A54");
                        HardwareForProductSubscriptionsOnly.Add("MOTO G84");
                        HardwareForProductSubscriptionsOnly.Add("MOTO G73");
                        HardwareForProductSubscriptionsOnly.Add("EM-T695");
                        HardwareForProductSubscriptionsOnly.Add("SM-A17");
                        MinimumMB2FirmwareVersionRequired = "4.30";
                        break;
                    case "brimetoaccess":
                    case "brimetoaccesswsp":
                    case "brimetoaccesssha":
                    case "brimetoaccesskoreantunnels":
                        ProductRequiresAllFilesAccessPermission = true;
                        OptionalLicensesSupported = !productEntry.IsDemoProduct || TIMService.CurrentDeviceFeatures.CurrentDevice.IsThisDeviceLicensedForProduct(productEntry);
                        RelinquishLicensesSupported = !productEntry.IsDemoProduct || TIMService.CurrentDeviceFeatures.CurrentDevice.IsThisDeviceLicensedForProduct(productEntry);
                        SupportedPlatformsForCreatingCustomerDemos = "TSC5|RANGER 5|TCU5|TDC600|TDC600_2|TDC6|MOBILEMAPPER60|MOBILEMAPPER60_2|MOBILEMAPPER6|TSC710|TSC510|T70";
                        CreateCustomerDemoSupported = productEntry.IsDemoProduct && !TIMService.CurrentDeviceFeatures.CurrentDevice.IsThisDeviceLicensedForProduct(productEntry);
                        LicenseNamesToCheckForDemoSystem.Add("General Survey v1.0");
                        LicenseNamesToCheckForDemoSystem.Add("Brimeto Access Demo");
                        LicenseNamesToCheckForSubscriptions.Add("Brimeto Access Subscription Installation");
                        ProductDemoLicenseName = "Brimeto Access Demo";
                        // Only the base "brimetoaccess" short name shows the download button. The
                        // variant names still get the download URL.
                        ProductHasDownloadButton = productShortName == "brimetoaccess";
                        ProductDownloadURL = "https://offline.service.example/OfflineInstallationWeb/";
                        ProductHasIMSettingsForm = true;
                        ProductSupportsInstallingAdditionalData = true;
                        DoLanguagePackCheck = true;
                        LicensesToCheckForGenericAndroidHardwareOverride = "Development License - Geospatial" + "|" + "Review License - Geospatial" + "|" + "Beta Brimeto Access License" + "|" + "Beta 2 License";
                        LicensesToCheckForAndroidBYODDeviceOverride = "Android BYOD Device";
                        HardwareForProductSubscriptionsOnly.Add("SM-A53");
                        HardwareForProductSubscriptionsOnly.Add("SM-A54");
                        HardwareForProductSubscriptionsOnly.Add("SM-X205");
                        HardwareForProductSubscriptionsOnly.Add("M2101K6P");
                        HardwareForProductSubscriptionsOnly.Add("KC-S703");
                        HardwareForProductSubscriptionsOnly.Add("SM-A066B");
                        HardwareForProductSubscriptionsOnly.Add("SM-A15");
                        HardwareForProductSubscriptionsOnly.Add("SM-A16");
                        HardwareForProductSubscriptionsOnly.Add("SM-A23");
                        HardwareForProductSubscriptionsOnly.Add("SM-A22");
                        HardwareForProductSubscriptionsOnly.Add("SM-X236B");
                        HardwareForProductSubscriptionsOnly.Add("SM-A17");
                        HardwareForProductSubscriptionsOnly.Add("SM-A05");
                        HardwareForProductSubscriptionsOnly.Add("FZ-N1");
                        HardwareForProductSubscriptionsOnly.Add("SM-G55");
                        HardwareForProductSubscriptionsOnly.Add("SM-X216B");
                        MinimumMB2FirmwareVersionRequired = "4.30";
                        break;
                    case "brimetoaccessusmc":
                    case "brimetoaccessusmctopo":
                        ProductSupportsInstallingAdditionalData = true;
                        ProductHasDownloadButton = true;
                        ProductDownloadURL = "https://offline.service.example/OfflineInstallationWeb/";
                        ProductHasIMSettingsForm = true;
                        // Clearing the URL here overrides the default release-notes URL assigned
                        // from the product key.
                        ReleaseNotesURL = null;
                        break;
                    case "Voyager":
                        IssueAPKLoadWarning = true;
                        RemovePackageNameFromInternalDisplay = true;
                        ExpandTreeNodesByDefault = false;
                        break;
                    case "quickmark":
                        RelinquishLicensesSupported = true;
                        break;
                    case "Penmap":
                    case "penmapoffice":
                        RemovePackageNameFromInternalDisplay = true;
                        break;
                    case "guidex":
                        RelinquishLicensesSupported = true;
                        break;
                    case "SX10":
                        RemovePackageNameFromInternalDisplay = true;
                        ProductHasDownloadButton = true;
                        ProductIsFirmware = true;
                        break;
                    case "vibearray":
                    case "gpseismic":
                        RelinquishLicensesSupported = true;
                        break;
                    case "Equinox":
                        RelinquishLicensesSupported = true;
                        break;
                    case "scs900":
                        RemoveBuildNumbersFromDisplay = false;
                        RelinquishLicensesSupported = true;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Never returns null. A null or empty description yields an empty string.
        /// </summary>
        public string SoftwareProductName()
        {
            if (string.IsNullOrEmpty(PackageProductDescription) == false)
                return PackageProductDescription;

            return "";
        }

        /// <summary>
        /// CreateCustomerDemoSupported must be set before the platform list is consulted. A null or
        /// empty platform list then means every hardware type qualifies. Matching is against the
        /// upper-cased hardware name and is exact per '|' token, so "tdc600" matches "TDC600" but
        /// not "TDC600_2". A null hardware value throws only when the platform list is non-empty.
        /// </summary>
        public bool CreateCustomerDemoSupportedForHardware(string hardware)
        {
            if (CreateCustomerDemoSupported == true)
            {
                if (string.IsNullOrEmpty(SupportedPlatformsForCreatingCustomerDemos) == false)
                {
                    return SupportedPlatformsForCreatingCustomerDemos.Split('|').ToList().Contains(hardware.ToUpper());
                }
                return true; // contains all types
            }
            return false;
        }

        /// <summary>
        /// True only when one of LicenseNamesToCheckForDemoSystem is on the current device licence
        /// and reports a non-empty in-use expiration date. A listed licence with no expiry date is
        /// skipped, and the search moves on to the next name. The list is checked in order and the
        /// first match with a date wins.
        /// </summary>
        public bool IsDemoLicensedProduct()
        {
            if (StaticProductStateVars.CurrentDeviceLicense != null)
            {
                foreach (var v in LicenseNamesToCheckForDemoSystem)
                {
                    var productlist = StaticProductStateVars.CurrentDeviceLicense.products.Find(productEntry => productEntry.name == v);
                    if (productlist != null)
                    {
                        if (string.IsNullOrEmpty(productlist.activation)== false)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when any name in LicenseNamesToCheckForSubscriptions appears on the current device
        /// licence, whether or not it has an expiry date. An empty list or a null device licence
        /// gives false.
        /// </summary>
        public bool IsLicensedForSubscriptions()
        {
            if (StaticProductStateVars.CurrentDeviceLicense != null)
            {
                foreach (var v in LicenseNamesToCheckForSubscriptions)
                {
                    var productlist = StaticProductStateVars.CurrentDeviceLicense.products.Find(productEntry => productEntry.name == v);
                    if (productlist != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true as soon as any listed name without a leading '!' is found on the device
        /// licence. Otherwise, if the list holds any '!' names, returns true only when none of
        /// those names is present. With the Siteworks list, a device holding "Siteworks Demo"
        /// returns true in the first loop; a device holding none of the five names returns true
        /// because neither "SCS900 v3.0" nor "Siteworks SE" was found; a device holding only
        /// "Siteworks SE" returns false.
        /// </summary>
        public bool IsLicensedRequiringPreInstallCompleteLicensingMessage()
        {
            if (StaticProductStateVars.CurrentDeviceLicense != null)
            {
                foreach (var v in LicenseNamesToCheckForRequiringPreInstallCompleteLicensingMessage)
                {
                    // Entries starting with '!' are exclusions and are handled only in the second
                    // loop. They must not be matched here as literal names.
                    if (v.StartsWith('!') == false)
                    {
                        var productlist = StaticProductStateVars.CurrentDeviceLicense.products.Find(productEntry => productEntry.name == v);
                        if (productlist != null)
                        {
                            return true;
                        }
                    }
                }
            }

            // Despite its name, foundRequiredLicense only records that at least one '!' entry
            // exists in the list. It says nothing about whether any licence was found on the
            // device.
            bool foundRequiredLicense = false;
            bool foundExcludedLicense = false;
            foreach (var v in LicenseNamesToCheckForRequiringPreInstallCompleteLicensingMessage)
            {
                if (v.StartsWith('!'))
                {
                    foundRequiredLicense = true;
                    // Substring(1) drops only the leading '!', so "!SCS900 v3.0" is looked up as
                    // "SCS900 v3.0".
                    var excludedProductName = v.Substring(1);
                    if (StaticProductStateVars.CurrentDeviceLicense != null)
                    {
                        var productlist = StaticProductStateVars.CurrentDeviceLicense.products.Find(productEntry => productEntry.name == excludedProductName);
                        if (productlist != null)
                        {
                            foundExcludedLicense = true;
                        }
                    }
                }
            }

            // An empty list, or a list with only plain names, none of which matched, falls through
            // to false. A null device licence with any '!' entry returns true, because nothing can
            // be found to exclude.
            if (foundRequiredLicense)
                return foundExcludedLicense == false;

            return false;
        }

        /// <summary>
        /// Indicates if an Android device is supported for Brimeto Access or Siteworks
        /// </summary>
        public bool HardwareIsForProductAndroidBYODSubscriptionsOnly(string hardware)
        {
            var hardwareIsAndroidBYODSubscriptionsOnly = false;
            foreach (var hardwarePattern in HardwareForProductSubscriptionsOnly)
            {
                if (string.Compare(hardwarePattern, hardware, true) == 0)
                {
                    hardwareIsAndroidBYODSubscriptionsOnly = true;
                    break;
                }
            }

            return hardwareIsAndroidBYODSubscriptionsOnly;
        }
    }
}
