/*
 * Backs a screen that lists installation packages as a tree and drives the install, licence and
 * back-navigation actions for them. The constructor subscribes to two messenger messages. A reload
 * message carries a bundle whose state is restored before the package list is fetched again. An
 * alert-dialog response is forwarded to whatever handler the view has put in
 * HandleResponseFromAlertDialog. Install states are set by walking the entry tree recursively, and
 * AttachChildPackages moves each required package under the entry that requires it.
 */
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Linq;
using MilaTro.Core.Models;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.Models.Messages;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.Utils;
using MvvmCross.Commands;
using System;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android;
using Android.OS;
using MilaTro.Droid.Utils;

namespace MilaTro.Core.ViewModels
{
    /// <summary>
    /// A view model implementation which is responsible for displaying all installation packages
    /// </summary>
    public partial class PackageListViewModel : MvxViewModel
    {
        #region Private Variables

        private  IMvxNavigationService navigationService;

        private IPlatformSupport platformSupport;
        private IPackageManager packageManager;
        private IMvxMessenger messenger;
        /// <summary>
        /// The messenger subscriptions stay active only while these tokens are held, so both are
        /// kept in fields for the lifetime of the view model.
        /// </summary>
        private MvxSubscriptionToken packageReloadToken;
        private MvxSubscriptionToken alertDialogToken;
        private IInstallEntry selectedInstallEntry;
        public Action BackPressed { get; set; }
        public Action<bool> PackageListReloaded { get; set; }
        public Action GetSelectedItems { get; set; }
        private IEnumerable<InstallEntryItemViewModel> packages;
        private Action invalidateAction;
        public bool shouldTreeBeExpanded = true;
        private ILanguageLocaliser languageLocaliser;
        private PackageInstallationButtonState packageInstallationButtonState;
        private int pendingIndex;
         public bool isTreeConstructionInprogress = false;
         public Action UpdateTreeViewConsructionSate;
        #endregion

        #region Public Members

        /// <summary>
        /// State of the package installation button
        /// </summary>
        public PackageInstallationButtonState PackageInstallationButtonState
        {
            get { return packageInstallationButtonState; }
            set
            {
                SetProperty(ref packageInstallationButtonState, value);
            }
        }

        /// <summary>
        /// Holds the collection of available installation packages
        /// </summary>
        public IEnumerable<InstallEntryItemViewModel> Packages
        {
            get { return packages; }
            set
            {
                SetProperty(ref packages, value);
            }
        }
        private IMvxAndroidCurrentTopActivity currentActivity;
        private string installPath;
        private string installedVersion;
        private string availableVersion;
        private string productName;
        private string deviceId;
        private DeviceType deviceType;
        private string divisionRootUrl2;
        public Action<AlertBoxReturnMessageState> HandleResponseFromAlertDialog;
        private string organisationUrl;
        private bool isOrganisationLoaded;
        private bool isPackageListVisible = true;
        private string minimumFirmwareVersionRequiredForProduct;
        private bool expandTreeNodesByDefault = true;
        private bool isLicensedForProduct;
        private string installPath2;
        private bool hardwareIsForProductAndroidByodSubscriptionsOnly;
        private bool doLanguagePackCheck;
        private MvxCommand<InstallEntryItemViewModel> selectPackageCommandBacking;
        private TIMProgressDialogFragmentViewModel progressDialog;
        private string divisionRootUrl;
        private License currentLicense;
        private PackageSection availablePackages;
        private TIMProgressDialogFragmentViewModel installProgressDialog;
        private string releaseNotesUrl;
        private static int instanceCount;
        private static bool isSessionStarted;
        #endregion

        #region Constructor
        public PackageListViewModel(IMvxAndroidCurrentTopActivity topActivity, IMvxMessenger mvxMessenger, ILanguageLocaliser languageLocaliser, IMvxNavigationService navigationService, IPlatformSupport platformSupport, IPackageManager packageManager)
        {
            currentActivity = topActivity;
            messenger = mvxMessenger;
            // Subscribing in the constructor means reload and dialog messages are handled from
            // creation onward, even before Start runs.
            packageReloadToken = messenger.Subscribe<PackageListReloadMessage>(OnPackageListReloaded);
            alertDialogToken = messenger.Subscribe<AlertDialogResponseMessage>(OnAlertDialogResponse);
            this.languageLocaliser = languageLocaliser;
            this.navigationService = navigationService;
            this.platformSupport = platformSupport;
            this.packageManager = packageManager;
            // Assigning through the property rather than the field raises a change notification,
            // so a bound button starts in the INSTALL state.
            PackageInstallationButtonState = PackageInstallationButtonState.INSTALL;
        }
        #endregion
    
        private void OnPackageListReloaded(PackageListReloadMessage message)
        {
            // The reload message carries its bundle in Sender; a sender of any other type makes
            // this cast throw InvalidCastException.
            MvxBundle bundle = (MvxBundle)message.Sender;
            RestoreState(bundle);
                // The bundle state is restored first so that the package fetch uses the restored
                // values.
                GetPackagesForVersion();
            
        }
        #region Events
        private void OnAlertDialogResponse(AlertDialogResponseMessage message)
        {
            AlertBoxReturnMessageState returnState = (AlertBoxReturnMessageState)message.Sender;
            // If the view has not assigned a handler, the response is dropped silently.
            HandleResponseFromAlertDialog?.Invoke(returnState);
        }

        public override void Start()
        {
            base.Start();
            // The select command is created only here, so SelectPackageCommand returns null until
            // Start has run.
            selectPackageCommandBacking = new MvxCommand<InstallEntryItemViewModel>(OnInstallEntrySelected);
        }

        public void UpdateApp(AlertBoxReturnMessageState returnState)
        {
            // Only the download-new-version answer starts a download; every other dialog answer is
            // ignored. The URL comes from the divisionRootUrl field, not from the dialog.
            if (returnState == AlertBoxReturnMessageState.DOWNLOAD_PACKAGE_VERSION_OF_TIM)
            {
                DownloadAppUpdate(divisionRootUrl, returnState);
            }
        }

        private async void DownloadAppUpdate(string url, AlertBoxReturnMessageState returnState)
        {
            DownloadPackageList(url);
        }
        #endregion
        public IInstallEntry RootSection
        {
            // Exposes the loaded package section as the tree root; it is null until
            // availablePackages is assigned.
            get { return availablePackages; }
        }

        public bool IsLicensedForProduct()
        {
            return isLicensedForProduct;
        }

        public IMvxCommand SelectPackageCommand
        {
            get
            {
                return selectPackageCommandBacking;
            }
        }
        public IMvxCommand PackageInstallationButtonClick
        {
            get
            {
                // Each read of this property builds a new command object around
                // OnPackageButtonClicked.
                return new MvxCommand(OnPackageButtonClicked);
            }
        }

        /// <summary>
        /// Opens the progress dialog and loads the package list of the version.
        /// </summary>
        public async void GetPackagesForVersion()
        {
            // OnLoadComplete runs before DrmaPackageFound, and the method returns without awaiting
            // either call.
            OnLoadComplete();
            DrmaPackageFound();
        }

        /// <summary>
        /// The items of the list the tree view shows; cleared before each load.
        /// </summary>
        public List<InstallEntryItemViewModel> PackagesTreeViewDataSource => (List<InstallEntryItemViewModel>)(Packages ??= new List<InstallEntryItemViewModel>());

        public void DisplayPreInstallMessages(bool showDialogs) => ConfirmInstall(showDialogs);

        /// <summary>
        /// The answer to the activate-entitlements dialog: activates them, then runs the pre-install
        /// checks.
        /// </summary>
        public void ApplyEntitlementsThenInstall() => ActivateEntitlementsAndShowPreInstallMessages();

        /// <summary>
        /// Adds the subscription parts the licence lacks as optional licences, installs the new
        /// licence file, then installs the packages.
        /// </summary>
        public async void ApplyEntitlementsThenInstall(bool isFirstInstall)
        {
            // Each part string is looked up by the text before its first colon, trimmed. For
            // example, "Foo : 2" is looked up as "Foo", and a part with no colon is looked up by
            // the whole trimmed string.
            foreach (string part in InstallEntry.EnableSubscriptionsParts)
            {
                // A part is added as an optional licence only when the current licence has no
                // product record for it. Parts already licensed are skipped, which avoids adding
                // duplicates.
                if (LicenseUtils.FindProductRecordForPart(currentLicense, part.Split(':')[0].Trim()) == null)
                    await AddOptionalLicenseAsync(part);
            }
            // The install is awaited after all licence additions have finished, and the tree is
            // reloaded only after the install completes.
            await InstallNewVersionFromServer();
            ReloadMyTree();
        }

        public void ReturnToTIMScanView() => HandleBackNavigation();

        public void GoToNextSite() => HandleBackNavigation();

        private void CaptureFirstError(Error newError, ref Error error)
        {
            if (newError != null)
            {
                error = newError;
            }
        }

        public async Task<WebServiceResult<DRP>> GetOrganisationDetails(string divisionRootUrl) { 
           // Passes the division root URL through unchanged and returns the parsed result of the
           // download.
           return await DownloadDRPandParseAvailablePackage(divisionRootUrl);
        }        

        void UpdateInstallStates(IEnumerable<IInstallEntry> entries)
        {
            InstallEntry tempEntry;
            ILatestVersionChecker versionChecker;
            foreach (IInstallEntry entry in entries)
            {
                // Only entries with EntryType 0 are examined, and only their children are visited.
                // Entries of any other type are skipped together with their whole subtree. Type-0
                // entries are cast to InstallEntry.
                if (entry.EntryType == 0)
                {
                    tempEntry = (InstallEntry)entry;
                    // The checker is chosen from the entry's TargetVersionLocation. When the
                    // factory returns null, the entry's state is left unchanged, but its children
                    // are still visited.
                    versionChecker = OptionDisplayerFactory.CreateDisplayer(tempEntry.TargetVersionLocation);
                    if (versionChecker != null)
                    {
                        // If a new install is available and the entry is out of date, it becomes
                        // OUTOF_DATE. If an install is available but the entry is not out of date,
                        // its state is left unchanged. If no install is available, the entry
                        // becomes DOWNGRADE when downgrade checking is on and it is a TIM package,
                        // and UPTO_DATE otherwise.
                        if (versionChecker.IsNewInstallAvailable(tempEntry, true, out bool isOutOfDate, out bool isTIMPackage))
                        {
                            if (isOutOfDate)
                            {
                                tempEntry.CurrentInstallEntryState = InstallationState.OUTOF_DATE;
                            }
                        }
                        else if (tempEntry.CheckComponentForDowngrade && isTIMPackage)
                        {
                            tempEntry.CurrentInstallEntryState = InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED;
                        }
                        else
                        {
                            tempEntry.CurrentInstallEntryState = InstallationState.UPTO_DATE;
                        }
                        // The checker records the current version on the entry after the state has
                        // been decided, whichever branch was taken.
                        versionChecker.SetCurrentVersion(tempEntry);
                    }
                    UpdateInstallStates(entry.Children);
                }
            }
        }        

        void AttachChildPackages(InstallEntry parentEntry, IEnumerable<IInstallEntry> entries)
        {
            // A null or empty Requires list leaves the entries untouched.
            if (parentEntry.Requires != null && parentEntry.Requires.Count() > 0)
            {
                foreach (string packageId in parentEntry.Requires)
                {
                    InstallEntryMatcher matcher = new InstallEntryMatcher();
                    // Required ids are matched with an "install:" prefix, so a requirement "abc"
                    // matches the entry with id "install:abc". Only the first match in entries is
                    // used.
                    matcher.entryId = "install:" + packageId;
                    InstallEntry childEntry = (InstallEntry)entries.FirstOrDefault(matcher.MatchesEntry);
                    if (childEntry != null)
                    {
                        // The child is removed from its old parent only when that parent is not of
                        // type 0 and has a children list, which must be a List<IInstallEntry>. A
                        // child under a type-0 parent stays there and is also added below.
                        if (childEntry.Parent != null && childEntry.Parent.EntryType != 0 && childEntry.Parent.Children != null)
                        {
                            (childEntry.Parent.Children as List<IInstallEntry>).Remove(childEntry);
                        }
                        (parentEntry.InstallItems as List<InstallEntry>).Add(childEntry);
                        // Parent is reassigned after the add, so the moved entry points back to
                        // the entry that requires it.
                        childEntry.Parent = parentEntry;
                    }
                }
            }
        }
    }
}
