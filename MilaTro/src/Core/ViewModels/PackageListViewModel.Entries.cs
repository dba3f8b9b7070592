using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using MvvmCross.ViewModels;
using MilaTro.Core.Models;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Droid.Utils;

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
            var context = new ReloadContext { owner = this, isOverrideEnabled = LicenseUtils.LicensedForHardwareOverride(currentLicense, installPath2) };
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
                // Only target-hardware records visible on this device (its hardware, the generic
                // Android name or the licensed override) are considered. A package with no such
                // record is skipped entirely, together with its sub packages.
                var filtered = parentEntry.TargetHardwares.FindAll(context.IsVisibleTarget);
                if (filtered.Count > 0)
                {
                    bool canInclude = false;
                    bool minAndroidVersion = false;
                    foreach (TargetHardware targetHardware in filtered)
                    {
                        // A 32-bit hardware record is accepted on a 64-bit OS only if it is also
                        // marked 64-bit, and on a 32-bit OS only if it is universal. Records that
                        // are not 32-bit are always accepted here.
                        if (targetHardware.TargetProcessorTypeSpecified)
                        {
                            if (System.Environment.Is64BitOperatingSystem)
                            {
                                if (!targetHardware.TargetProcessor_x64)
                                    continue;
                            }
                            else if (!targetHardware.TargetProcessor_x32)
                            {
                                continue;
                            }
                        }
                        // Set once any matching record passes the architecture check. It is not
                        // cleared when that record later fails the SDK range.
                        canInclude = true;

                        if (targetHardware.APIVersionRestrictionSpecified)
                        {
                            int? minimumVersion = targetHardware.MinimumAPIVersion;
                            int? maximumVersion = targetHardware.MaximumAPIVersion;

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
                        if (parentEntry.Compulsory && parentEntry.CurrentInstallEntryState != InstallationState.UPTO_DATE && parentEntry.CurrentInstallEntryState != InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED)
                            InstallEntry.TotalCompulsory++;
                        else if (parentEntry.OutOfDate)
                            InstallEntry.TotalOutOfDate++;

                        if (parentEntry.DowngradeVersionDetected)
                            InstallEntry.IsDowngradeDetected = true;

                        if (parentEntry.UninstallOldApplicationVersionRequired)
                            InstallEntry.IsUninstallOldApplicationVersionRequired = true;

                        // Only the top-level package can set the base-part flag, and only when its
                        // compulsory text equals "True", ignoring case. Sub packages below set
                        // only the general subscription-parts flag.
                        if (parentEntry.EnableSubscriptionPart != null && !string.IsNullOrEmpty(parentEntry.EnableSubscriptionPart.Value))
                        {
                            InstallEntry.PackageContainsEnableSubscriptionParts = true;
                            if (!string.IsNullOrEmpty(parentEntry.EnableSubscriptionPart.compulsory))
                            {
                                if (parentEntry.EnableSubscriptionPart.compulsory.Equals(bool.TrueString, StringComparison.CurrentCultureIgnoreCase))
                                    InstallEntry.PackageContainsEnableSubscriptionBasePart = true;
                            }
                        }

                        //We need to do the same for the sub - packages
                        foreach (IInstallEntry childEntry in p.Children)
                        {
                            // Each child is pointed back at its parent before the checks run. This
                            // back-reference is later cleared for entries moved to the language
                            // and help section.
                            childEntry.Parent = p;
                            InstallEntry subPackages = childEntry as InstallEntry;
                            // Children are filtered by target hardware only. The architecture and
                            // SDK checks above do not apply to them.
                            filtered = subPackages.TargetHardwares.FindAll(context.IsVisibleTarget);
                            if (filtered.Count > 0)
                            {
                                if (subPackages.Compulsory && subPackages.CurrentInstallEntryState != InstallationState.UPTO_DATE && subPackages.CurrentInstallEntryState != InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED)
                                    InstallEntry.TotalCompulsory++;
                                else if (subPackages.OutOfDate)
                                    InstallEntry.TotalOutOfDate++;

                                if (subPackages.DowngradeVersionDetected)
                                    InstallEntry.IsDowngradeDetected = true;

                                if (subPackages.UninstallOldApplicationVersionRequired)
                                    InstallEntry.IsUninstallOldApplicationVersionRequired = true;

                                if (subPackages.EnableSubscriptionPart != null && !string.IsNullOrEmpty(subPackages.EnableSubscriptionPart.Value))
                                    InstallEntry.PackageContainsEnableSubscriptionParts = true;
                            }
                        }

                        // When EntryChecks fails for the package, AttachChildPackages receives the
                        // full pEntries, including entries that were filtered out above.
                        if (p.EntryType == 0)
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
                (availablePackages.Children as List<IInstallEntry>).Add(firmwareSection);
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

            foreach (IInstallEntry parentEntry in pSection.Children)
            {
                foreach (IInstallEntry child in parentEntry.Children)
                {
                    InstallEntry childEntry = child as InstallEntry;
                    if (childEntry == null)
                        continue;

                    if (childEntry.EnableSubscriptionPart == null || string.IsNullOrEmpty(childEntry.EnableSubscriptionPart.Value))
                        continue;

                    // Optional parts whose subscription is not supported are left out.
                    if (!childEntry.Compulsory && !childEntry.Selected)
                        continue;

                    if (childEntry.EnableSubscriptionPart.ForceRestartAfterSubscriptionPartsAdded)
                        InstallEntry.ForceRestartAfterSubscriptionPartsAdded = true;

                    // Keeps EnableSubscriptionsParts free of duplicates. The comparison uses the
                    // list's default string equality, so it is case-sensitive.
                    if (!InstallEntry.EnableSubscriptionsParts.Contains(childEntry.EnableSubscriptionPart.Value))
                        InstallEntry.EnableSubscriptionsParts.Add(childEntry.EnableSubscriptionPart.Value);
                }
            }
        }

        /// <summary>
        /// Traverses the sub packages so that selected language nodes can be flagged up for later
        /// parsing.
        /// </summary>
        private void MarkSelectedLanguageNodes(PackageSection pSection)
        {
            foreach (IInstallEntry parentEntry in pSection.Children)
            {
                foreach (IInstallEntry child in parentEntry.Children)
                {
                    InstallEntry childEntry = child as InstallEntry;
                    // Children with no parent are skipped.
                    if (childEntry == null || childEntry.Parent == null)
                        continue;

                    // A single qualifying child sets the flag; nothing here clears it again.
                    if (childEntry.Compulsory || childEntry.Selected
                        || childEntry.CurrentInstallEntryState == InstallationState.UPTO_DATE
                        || childEntry.CurrentInstallEntryState == InstallationState.OUTOF_DATE)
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
            if (pParentEntry.Children != null)
            {
                // ToList takes a snapshot because the recursive call removes entries from this
                // same collection.
                foreach (IInstallEntry childEntry in pParentEntry.Children.ToList())
                    RemoveEntryFromParent(childEntry);
            }

            if (pParentEntry.EntryType != 0)
            {
                // The entry is removed only when it has no children left and PackageUnwrapper
                // returns a container for it.
                if (pParentEntry.Children == null || pParentEntry.Children.ToList().Count == 0)
                {
                    if (pParentEntry.Parent != null)
                        (pParentEntry.Parent.Children as List<IInstallEntry>).Remove(pParentEntry);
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
            if (pEntry.Language != null)
            {
                list.Add(pEntry);
                List<InstallEntry> current = pEntry.Parent?.Children as List<InstallEntry>;
                current?.Remove(pEntry);
                pEntry.Parent = null;
            }

            if (pEntry.InstallItems == null)
                return list;

            //If there is a sub package this method will be called again and it will add those types to the list.
            foreach (InstallEntry childEntry in pEntry.InstallItems.ToList())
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

            foreach (IInstallEntry p in pEntry.Children)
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
                informational.Display = informational.Language.Value;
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
