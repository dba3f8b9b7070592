/*
 * Restores and receives the package list's settings, either from a saved MvvmCross bundle or from
 * an Android bundle passed by the parent fragment, and reacts to the back key and the install
 * button. Both loaders copy each value only when its key is present, so a missing key leaves the
 * field unchanged. Six values depend on the single "versionKey" check. Only the fragment path then
 * calls GetPackagesForVersion. Going back rebuilds the list from an entry two levels up, or raises
 * BackPressed when there is none.
 */
using System.Linq;
using MvvmCross.ViewModels;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Utils;

namespace MilaTro.Core.ViewModels {
	public partial class PackageListViewModel : MvxViewModel {

		private void SetPendingIndex(int index) {
			pendingIndex = index;
		}

		/// <summary>
		/// With a null or empty list neither event fires, so pressing back does nothing here.
		/// </summary>
		public void OnBackPressed() {
			var packages = Packages;
			if (packages != null && packages.Count() > 0) {
				// Takes the entry two levels above the first package's install entry; a non-null
				// result means there is a higher level to show.
				var parentEntry = Packages.ElementAt(0).InstallEntry.Parent.Parent;
				if (parentEntry != null) {
					CreateEntryItems(parentEntry);
					// Listeners receive shouldTreeBeExpanded so the view can re-apply its
					// expansion after CreateEntryItems has rebuilt the items.
					PackageListReloaded?.Invoke(shouldTreeBeExpanded);
					return;
				}
				// Reached only when the list has items but no higher level exists, so back
				// navigation passes to the listener.
				BackPressed?.Invoke();
			}
		}

		public void PackageListButtonClick() {
			var buttonState = PackageInstallationButtonState;
			if (buttonState == PackageInstallationButtonState.INSTALL) {
				// When the platform needs a refresh after license changes, the install button
				// navigates back instead of showing the pre-install messages.
				if (platformSupport.RefreshRequiredAfterLicenseChanges) {
					HandleBackNavigation();
				} else {
					DisplayPreInstallMessages();
				}
			} else if (buttonState == PackageInstallationButtonState.FINISH) {
				// States other than INSTALL and FINISH leave the button without effect.
				HandleBackNavigation();
			}
		}

		#region Data population methods
		/// <summary>
		/// Reads the same keys as LoadDataFromParentFragment, so a key renamed in one method must
		/// also be renamed in the other. The one difference is that here the device type is read as
		/// the enum under "deviceType".
		/// </summary>
		private void RestoreState(MvxBundle bundle) {
			// Only "versionKey" is tested; the five values after it are read on the assumption
			// that they were saved together with it.
			if (bundle.Data.ContainsKey("versionKey")) {
				installPath = bundle.Read<string>("versionKey");
				availableVersion = bundle.Read<string>("productType");
				installedVersion = bundle.Read<string>("serial");
				productName = bundle.Read<string>("productName");
				deviceId = bundle.Read<string>("hardware");
				deviceType = bundle.Read<DeviceType>("deviceType");
			}
			if (bundle.Data.ContainsKey("productDemoLicense")) {
				organisationUrl = bundle.Read<string>("productDemoLicense");
			}
			if (bundle.Data.ContainsKey("issueAPKInstallWarningForProduct")) {
				isOrganisationLoaded = bundle.Read<bool>("issueAPKInstallWarningForProduct");
			}
			if (bundle.Data.ContainsKey("issueAPKInstallWarningToCompleteLicensingForProduct")) {
				isPackageListVisible = bundle.Read<bool>("issueAPKInstallWarningToCompleteLicensingForProduct");
			}
			if (bundle.Data.ContainsKey("expandTreeNodesByDefault")) {
				expandTreeNodesByDefault = bundle.Read<bool>("expandTreeNodesByDefault");
			}
			if (bundle.Data.ContainsKey("isLicensedForProduct")) {
				isLicensedForProduct = bundle.Read<bool>("isLicensedForProduct");
			}
			if (bundle.Data.ContainsKey("doLanguagePackCheck")) {
				doLanguagePackCheck = bundle.Read<bool>("doLanguagePackCheck");
			}
			if (bundle.Data.ContainsKey("minimumFirmwareVersionRequiredForProduct")) {
				minimumFirmwareVersionRequiredForProduct = bundle.Read<string>("minimumFirmwareVersionRequiredForProduct");
			}
			if (bundle.Data.ContainsKey("releaseNotesURL")) {
				releaseNotesUrl = bundle.Read<string>("releaseNotesURL");
			}
			if (bundle.Data.ContainsKey("licensesToCheckForGenericAndroidHardwareOverride")) {
				installPath2 = bundle.Read<string>("licensesToCheckForGenericAndroidHardwareOverride");
			}
			if (bundle.Data.ContainsKey("hardwareIsForProductAndroidBYODSubscriptionsOnly")) {
				hardwareIsForProductAndroidByodSubscriptionsOnly = bundle.Read<bool>("hardwareIsForProductAndroidBYODSubscriptionsOnly");
			}
			if (bundle.Data.ContainsKey("divisionRootUrl")) {
				divisionRootUrl2 = bundle.Read<string>("divisionRootUrl");
			}
		}

		/// <summary>
		/// Unlike RestoreState, this path ends by loading the packages.
		/// </summary>
		public void LoadDataFromParentFragment(Android.OS.Bundle parameter) {
			// Android's GetString yields null and GetBoolean false for absent keys; the guards
			// below keep existing field values instead. The five reads inside this block have no
			// guard of their own.
			if (parameter.ContainsKey("versionKey")) {
				installPath = parameter.GetString("versionKey");
				availableVersion = parameter.GetString("productType");
				installedVersion = parameter.GetString("serial");
				productName = parameter.GetString("productName");
				deviceId = parameter.GetString("hardware");
				// The device type arrives as text under "deviceTypeStr" and is mapped to the enum
				// by DeviceTypeEnumUtils.
				deviceType = DeviceTypeEnumUtils.DeviceTypeStringToEnum(parameter.GetString("deviceTypeStr"));
			}
			if (parameter.ContainsKey("productDemoLicense")) {
				organisationUrl = parameter.GetString("productDemoLicense");
			}
			if (parameter.ContainsKey("issueAPKInstallWarningForProduct")) {
				isOrganisationLoaded = parameter.GetBoolean("issueAPKInstallWarningForProduct");
			}
			if (parameter.ContainsKey("issueAPKInstallWarningToCompleteLicensingForProduct")) {
				isPackageListVisible = parameter.GetBoolean("issueAPKInstallWarningToCompleteLicensingForProduct");
			}
			if (parameter.ContainsKey("minimumFirmwareVersionRequiredForProduct")) {
				minimumFirmwareVersionRequiredForProduct = parameter.GetString("minimumFirmwareVersionRequiredForProduct");
			}
			if (parameter.ContainsKey("releaseNotesURL")) {
				releaseNotesUrl = parameter.GetString("releaseNotesURL");
			}
			if (parameter.ContainsKey("divisionRootUrl")) {
				divisionRootUrl2 = parameter.GetString("divisionRootUrl");
			}
			if (parameter.ContainsKey("expandTreeNodesByDefault")) {
				expandTreeNodesByDefault = parameter.GetBoolean("expandTreeNodesByDefault");
			}
			if (parameter.ContainsKey("isLicensedForProduct")) {
				isLicensedForProduct = parameter.GetBoolean("isLicensedForProduct");
			}
			if (parameter.ContainsKey("doLanguagePackCheck")) {
				doLanguagePackCheck = parameter.GetBoolean("doLanguagePackCheck");
			}
			if (parameter.ContainsKey("licensesToCheckForGenericAndroidHardwareOverride")) {
				installPath2 = parameter.GetString("licensesToCheckForGenericAndroidHardwareOverride");
			}
			if (parameter.ContainsKey("hardwareIsForProductAndroidBYODSubscriptionsOnly")) {
				hardwareIsForProductAndroidByodSubscriptionsOnly = parameter.GetBoolean("hardwareIsForProductAndroidBYODSubscriptionsOnly");
			}
			// Runs last, after every field above has been assigned from the bundle.
			GetPackagesForVersion();
		}
		#endregion
	}
}
