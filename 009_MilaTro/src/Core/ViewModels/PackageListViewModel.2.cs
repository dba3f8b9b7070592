using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using MvvmCross.ViewModels;
using MilaTro.Core.Interfaces;
using MilaTro.Core.Misc;
using MilaTro.Core.Models;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Services.Interfaces;
using MilaTro.Services.Services;
using MilaTro.Services;

namespace MilaTro.Core.ViewModels
{
    public partial class PackageListViewModel : MvxViewModel
    {
        #region private methods

        /// <summary>
        /// Groups the list of entries into PackageSections (a special kind of entry that can contain many entries).
        /// The result is passed on through the PackageListReloaded Action.
        /// </summary>
        private void LoadEntries(IEnumerable<IInstallEntry> pEntries)
        {
            List<InstallEntry> firmwares = new List<InstallEntry>();
            PackageSection firmwareSection = null;
            var isOverrideEnabled = LicenseFileLocator.t(currentLicense, installPath2);
            availablePackages = new PackageSection("Available Packages", false);
            InstallEntry.PackageContainsEnableSubscriptionParts = false ;
            InstallEntry.PackageContainsEnableSubscriptionBasePart = false;
            InstallEntry.ForceRestartAfterSubscriptionPartsAdded = false;
            InstallEntry.EnableSubscriptionsParts.Clear();
            InstallEntry.IsDowngradeDetected = false;
            InstallEntry.IsUninstallOldApplicationVersionRequired = false;
            InstallEntry.PackageContainsSelectedLanguageNodes = false;
            InstallEntry.TotalSelected = 0;
            InstallEntry.TotalOutOfDate = 0;
            InstallEntry.TotalCompulsory = 0;

            //Loop through all the package entries and bucket them into categories.
            foreach (IInstallEntry p in pEntries)
            {
                InstallEntry parentEntry = p as InstallEntry;
                // Only target-hardware records whose computerName equals this device's
                // COMPUTER_NAME are considered. A package with no such record is skipped entirely,
                // together with its sub packages.
                var filtered = TargetHardwareProvider.t(parentEntry).FindAll(i => i.computerName == Devices.COMPUTER_NAME);
                if (filtered.Count > 0)
                {
                    bool canInclude = false;
                    bool minAndroidVersion = false;
                    foreach (TargetHardware targetHardware in filtered)
                    {
                        // A 32-bit hardware record is accepted on a 64-bit OS only if it is also
                        // marked 64-bit, and on a 32-bit OS only if it is universal. Records that
                        // are not 32-bit are always accepted here.
                        if (HardwareIs32Bit.t(targetHardware))
                        {
                            if (Environment.Is64BitOperatingSystem)
                            {
                                if (!HardwareIs64Bit.t(targetHardware))
                                    continue;
                            }
                            else if (!HardwareIsUniversal.t(targetHardware))
                            {
                                continue;
                            }
                        }
                        // Set once any matching record passes the architecture check. It is not
                        // cleared when that record later fails the SDK range.
                        canInclude = true;

                        if (HardwareHasMinSdk.t(targetHardware))
                        {
                            int? minimumVersion = MinimumSdkVersion.t(targetHardware);
                            int? maximumVersion = MaximumSdkVersion.t(targetHardware);

                            // Both bounds are inclusive: a package is kept when min <= SdkInt <=
                            // max. A missing bound is open, so min 26 with no max accepts SDK 26
                            // and every later level.
                            if (minimumVersion.HasValue && minimumVersion.Value > (int)Build.VERSION.SdkInt)
                                continue;

                            if (maximumVersion.HasValue && maximumVersion.Value < (int)Build.VERSION.SdkInt)
                                continue;
                        }
                        // This flag and canInclude can be set by different records. One record
                        // that passes only the architecture check and another that passes only the
                        // SDK check together still include the package.
                        minAndroidVersion = true;
                    }

                    if (canInclude &&minAndroidVersion)
                    {
                        //Gets the out of date and compulsory packages so that users can install them at the start of the wizard.
                        if (IsCompulsory.t(parentEntry) && InstallationStateOf.t(parentEntry) != InstallationState.UPTO_DATE && InstallationStateOf.t(parentEntry) != InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED)
                            InstallEntry.TotalCompulsory++;
                        else if (IsOutOfDate.t(parentEntry))
                            InstallEntry.TotalOutOfDate++;

                        if (IsDowngrade.t(parentEntry))
                            InstallEntry.IsDowngradeDetected = true;

                        if (RequiresOldVersionUninstall.t(parentEntry))
                            InstallEntry.IsUninstallOldApplicationVersionRequired = true;

                        // Only the top-level package can set the base-part flag, and only when its
                        // compulsory text equals "True", ignoring case. Sub packages below set
                        // only the general subscription-parts flag.
                        if (SubscriptionPartOf.t(parentEntry) != null && !string.IsNullOrEmpty(SubscriptionPartOf.t(parentEntry).Value))
                        {
                            InstallEntry.PackageContainsEnableSubscriptionParts = true;
                            if (!string.IsNullOrEmpty(SubscriptionPartOf.t(parentEntry).compulsory))
                            {
                                if (SubscriptionPartOf.t(parentEntry).compulsory.Equals(bool.TrueString, StringComparison.CurrentCultureIgnoreCase))
                                    InstallEntry.PackageContainsEnableSubscriptionBasePart = true;
                            }
                        }

                        //We need to do the same for the sub - packages
                        foreach (IInstallEntry childEntry in ChildEntriesOf.t(p))
                        {
                            // Each child is pointed back at its parent before the checks run. This
                            // back-reference is later cleared for entries moved to the language
                            // and help section.
                            childEntry.Parent = p;
                            InstallEntry subPackages = childEntry as InstallEntry;
                            // Children are filtered by computer name only. The architecture and
                            // SDK checks above do not apply to them.
                            filtered = TargetHardwareProvider.t(subPackages).FindAll(i => i.computerName == Devices.COMPUTER_NAME);
                            if (filtered.Count > 0)
                            {
                                if (IsCompulsory.t(subPackages) && InstallationStateOf.t(subPackages) != InstallationState.UPTO_DATE && InstallationStateOf.t(subPackages) != InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED)
                                    InstallEntry.TotalCompulsory++;
                                else if (IsOutOfDate.t(subPackages))
                                    InstallEntry.TotalOutOfDate++;

                                if (IsDowngrade.t(subPackages))
                                    InstallEntry.IsDowngradeDetected = true;

                                if (RequiresOldVersionUninstall.t(subPackages))
                                    InstallEntry.IsUninstallOldApplicationVersionRequired = true;

                                if (SubscriptionPartOf.t(subPackages) != null && !string.IsNullOrEmpty(SubscriptionPartOf.t(subPackages).Value))
                                    InstallEntry.PackageContainsEnableSubscriptionParts = true;
                            }
                        }

                        // When EntryChecks fails for the package, AttachChildPackages receives the
                        // full pEntries, including entries that were filtered out above.
                        if (!EntryChecks.t(p))
                        {
                            InstallEntry installEntry = p as InstallEntry;
                            AttachChildPackages(installEntry, pEntries);
                        }

                        //Gets all the sub packages for the flat view.
                        firmwares.AddRange(FlattenEntryTree(parentEntry));

                        availablePackages.AddEntry(p);
                    }
                }
            }

            // Item view models are built from the top-level entries before empty parents are
            // pruned and before the language section is appended. The language section therefore
            // gets no item view model here.
            CreateEntryItems(availablePackages);

            // Pruning runs after flattening, so parents whose only children were moved into the
            // language section are removed too.
            RemoveEntryFromParent(availablePackages);

            //Display all the Language packages and Informational packages in a separate section.
            if (firmwares.Count > 0)
            {
                firmwareSection = new PackageSection("Language & Help Files", true);
                AddEntriesWithDisplay(firmwareSection, firmwares);
                (SectionEntries.t(availablePackages) as List<IInstallEntry>).Add(firmwareSection);
            }

            // Raised once, after all counters and sections are final, so the screen reads
            // consistent totals.
            PackageListReloaded?.Invoke(shouldTreeBeExpanded);
        }

        /// <summary>
        /// Collects the subscription parts of the sub packages
        /// and flags a restart when an enabled subscription part is added.
        /// </summary>
        private void CollectSubscriptionParts(PackageSection pSection)
        {
            // Skips the walk when LoadEntries found no subscription part.
            if (!InstallEntry.PackageContainsEnableSubscriptionParts)
                return;

            foreach (IInstallEntry parentEntry in SectionEntries.t(pSection))
            {
                foreach (IInstallEntry child in ChildEntriesOf.t(parentEntry))
                {
                    InstallEntry childEntry = child as InstallEntry;
                    if (childEntry == null)
                        continue;

                    if (SubscriptionPartOf.t(childEntry) == null || string.IsNullOrEmpty(SubscriptionPartOf.t(childEntry).Value))
                        continue;

                    // Optional parts whose subscription is not supported are left out.
                    if (!IsCompulsory.t(childEntry) && !IsSubscriptionSupported.t(childEntry))
                        continue;

                    if (IsSubscriptionEnabled.t(SubscriptionPartOf.t(childEntry)))
                        InstallEntry.ForceRestartAfterSubscriptionPartsAdded = true;

                    // Keeps EnableSubscriptionsParts free of duplicates. The comparison uses the
                    // list's default string equality, so it is case-sensitive.
                    if (!InstallEntry.EnableSubscriptionsParts.Contains(SubscriptionPartOf.t(childEntry).Value))
                        InstallEntry.EnableSubscriptionsParts.Add(SubscriptionPartOf.t(childEntry).Value);
                }
            }
        }

        /// <summary>
        /// Traverses the sub packages so that selected language nodes can be flagged up for later
        /// parsing.
        /// </summary>
        private void MarkSelectedLanguageNodes(PackageSection pSection)
        {
            foreach (IInstallEntry parentEntry in SectionEntries.t(pSection))
            {
                foreach (IInstallEntry child in ChildEntriesOf.t(parentEntry))
                {
                    InstallEntry childEntry = child as InstallEntry;
                    // Children with no parent are skipped.
                    if (childEntry == null || ParentEntryOf.t(childEntry) == null)
                        continue;

                    // A single qualifying child sets the flag; nothing here clears it again.
                    if (IsCompulsory.t(childEntry) || IsSubscriptionSupported.t(childEntry)
                        || InstallationStateOf.t(childEntry) == InstallationState.UPTO_DATE
                        || InstallationStateOf.t(childEntry) == InstallationState.OUTOF_DATE)
                    {
                        InstallEntry.PackageContainsSelectedLanguageNodes = true;
                    }
                }
            }
        }

        /// <summary>
        /// Removes entries without children from their parent so that
        /// parents are only kept when they have something to install.
        /// </summary>
        private void RemoveEntryFromParent(IInstallEntry pParentEntry)
        {
            // Children are handled before their parent, so a parent left empty after its own
            // children are removed can itself be removed in the same pass.
            if (ChildEntriesOf.t(pParentEntry) != null)
            {
                // ToList takes a snapshot because the recursive call removes entries from this
                // same collection.
                foreach (IInstallEntry childEntry in ChildEntriesOf.t(pParentEntry).ToList())
                    RemoveEntryFromParent(childEntry);
            }

            if (EntryChecks.t(pParentEntry))
            {
                // The entry is removed only when it has no children left and PackageUnwrapper
                // returns a container for it.
                if (ChildEntriesOf.t(pParentEntry) == null || ChildEntriesOf.t(pParentEntry).ToList().Count == 0)
                {
                    if (PackageUnwrapper.t(pParentEntry) != null)
                        (ChildEntriesOf.t(PackageUnwrapper.t(pParentEntry)) as List<IInstallEntry>).Remove(pParentEntry);
                }
            }
        }

        /// <summary>
        /// For each package in the list add the sub packages to the general list.
        /// </summary>
        private List<InstallEntry> FlattenEntryTree(InstallEntry pEntry)
        {
            List<InstallEntry> list = new List<InstallEntry>();

            // Entries with a display name are collected and unhooked from their parent. Their
            // children are still searched either way.
            if (EntryDisplayName.t(pEntry) != null)
            {
                list.Add(pEntry);
                List<InstallEntry> current = ChildEntriesOf.t(EntryMatches.t(pEntry)) as List<InstallEntry>;
                current?.Remove(pEntry);
                pEntry.Parent = null;
            }

            if (EntryParents.t(pEntry) == null)
                return list;

            //If there is a sub package this method will be called again and it will add those types to the list.
            foreach (InstallEntry childEntry in EntryParents.t(pEntry).ToList())
            {
                List<InstallEntry> returnList = FlattenEntryTree(childEntry);
                list.AddRange(returnList);
            }
            return list;
        }

        /// <summary>
        /// Converts the entries into item view models for the list.
        /// </summary>
        private void CreateEntryItems(IInstallEntry pEntry)
        {
            List<InstallEntryItemViewModel> viewmodels = new List<InstallEntryItemViewModel>();

            foreach (IInstallEntry p in ChildEntriesOf.t(pEntry))
            {
                viewmodels.Add(new InstallEntryItemViewModel(p));
            }
            Packages = viewmodels;
        }

        private void AddEntriesWithDisplay(PackageSection pPackageSection, IEnumerable<InstallEntry> pInstallFiles)
        {
            foreach (InstallEntry informational in pInstallFiles)
            {
                // This assumes every flattened entry has a display name. FlattenEntryTree only
                // returns entries for which EntryDisplayName is not null, so the Value access is
                // always on a non-null object.
                informational.Display = EntryDisplayName.t(informational).Value;
                pPackageSection.AddEntry(informational);
            }
        }

        private void HandleEntryChange(IInstallEntry pEntry)
        {
        }

        private void RaiseRefreshRequested()
        {
            invalidateAction?.Invoke();
        }

        #endregion
    }
}
